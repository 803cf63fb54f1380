using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System;

namespace PELTELOR.ElreVia.TestManager
{
	/// <summary>
	/// Represents access to the test repository via the public API.
	/// </summary>
    [ReleasedInterface()]
    public interface ITestManager
    {
		/// <summary>
		/// Initializes the manager with the contents of the repository at <paramref name="stRepositoryLocation"/>.
		/// </summary>
		/// <param name="stRepositoryLocation">Full path to a valid repository location</param>
		[ReleasedAPI("2.5.3.0")]
		void Initialize(string stRepositoryLocation);

		/// <summary>
		/// Creates a repository from scratch at <paramref name="stRepositoryLocation"/>.
		/// </summary>
		/// <param name="stRepositoryLocation">Full path to a valid (and unused) repository location</param>
		[ReleasedAPI("2.5.3.0")]
		void CreateRepository(string stRepositoryLocation);
		

		/// <summary>
		/// Converts the repository from <paramref name="stOriginalLocation"/> (may require upgrade). Automatically initializes with the given input.
		/// </summary>
		/// <param name="stOriginalLocation">Original repository location</param>
		/// <param name="stDestinationLocation">Destination of the converted repository</param>
		/// <param name="callback">Feedback callback accepting status messages regarding the conversion</param>
		[ReleasedAPI("5.1.0.0")]
		void ConvertRepository(string stOriginalLocation, string stDestinationLocation, RepositoryConversionCallback callback);

		/// <summary>
		/// Returns the initialized repository member.
		/// </summary>
		ITestRepository Repository { get; }

		/// <summary>
		/// Creates a test execution instance of the test script.
		/// </summary>
		/// <param name="stTestScriptName">A test script which is included in the <see cref="Repository"/></param>
		/// <param name="testScriptVersion">The version of the given script.</param>
		/// <param name="stTester">If empty, the current Windows user name is taken.</param>
		/// <seealso cref="PELTELOR.ElreVia.TestManager.Execution.ITestExecution"/>
		ITestExecution CreateTestExecution(string stTestScriptName, Version testScriptVersion, String stTester);
    }
}
