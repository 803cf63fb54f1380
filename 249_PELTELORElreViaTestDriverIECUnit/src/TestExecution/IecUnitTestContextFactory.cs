/*
 * Creates IecUnitTestContext instances on request, passing the test, the script runner and the
 * execution context straight to its constructor and returning the result through the
 * IIecUnitTestContext interface.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.GenerationUtilities;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution
{
	/// <summary>
	/// A factory that creates instances of <see cref="IecUnitTestContext"/>.
	/// </summary>
	[TypeGuid("{3EBD4034-A4E7-49FE-955C-ACAFAED917D6}")]
	public class IecUnitTestContextFactory : IIecUnitTestContextFactory
	{
		/// <summary>
		/// A new context is built on every call; nothing is cached or shared between calls.
		/// </summary>
		public IIecUnitTestContext CreateIecUnitTestContext(ITestScriptIecUnitTest4 iecUnitTest, ITestScriptRunner scriptRunner, IExecutionContext context)
		{
			return new IecUnitTestContext(iecUnitTest, scriptRunner, context);
		}
	}
}
