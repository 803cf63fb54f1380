using PELTELOR.ElreVia.Core.Components;
using System.ComponentModel.Design;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager.Validation
{
	/// <summary>
	/// Interface for validating ScriptTestCases
	/// </summary>
	[ReleasedInterface()]
	public interface ITestScriptValidator : ITestScriptVisitor
	{
		/// <summary>
		/// Validates a ITestScript
		/// </summary>
		/// <param name="script">the script to validate</param>
		void ValidateTestScript (ITestScript script);
	}
}
