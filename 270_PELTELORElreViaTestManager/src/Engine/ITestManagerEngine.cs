using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestManager.Engine
{
    /// <summary>
    /// Represents the test manager engine of a process.
    /// </summary>
    [ReleasedInterface()]
    public interface ITestManagerEngine
    {
        /// <summary>
        /// Triggered before the primary test manager changes.
        /// </summary>
        [ReleasedEvent()]
        event EventHandler<TestManagerEventArgs> PrimaryTestManagerChanging;

        /// <summary>
        /// Triggered when the test manager has finished opening the repository
        /// related to a project being opened.
        /// </summary>
        [ReleasedEvent()]
        event EventHandler<TestManagerEventArgs> PrimaryTestManagerChanged;

		/// <summary>
		/// Triggered when a snapshot of the known repositories has changed.
		/// </summary>
		event EventHandler KnownRepositoriesChanged;

        /// <summary>
        /// Triggered when the list of unsaved test execution results has changed.
        /// </summary>
        event EventHandler UnsavedTestExecutionResultsChanged;

        /// <summary>
        /// Gets the primary test managers for this process
        /// </summary>
        [ReleasedAPI("2.1.0")]
        ITestManager PrimaryTestManager { get; }

        /// <summary>
        /// Gets the primary test repository definition
        /// </summary>
        [ReleasedAPI("2.1.0")]
        ITestRepositoryDefinition PrimaryTestPepositoryDefinition { get; }

        /// <summary>
        /// Sets the current primary test manager.
        /// </summary>
        /// <param name="repository">test repository definition</param>
        /// <returns>the primary test manager or null if no project is open</returns>
        [ReleasedAPI("3.5.2.0")]
        ITestManager SetPrimaryTestManager(ITestRepositoryDefinition repository);

        /// <summary>
        /// Returns the current list of results that did not yet pass verification.
		/// May never return null, empty list if the process is not an online controller or nothing has been executed.
        /// </summary>
        [ReleasedAPI("3.5.2.0")]
        ICollection<ITestExecutionResult> UnsavedTestExecutionResults { get; }

		/// <summary>
		/// Returns the list of known test repository definitions.
		/// </summary>
		[ReleasedAPI("3.5.5.0")]
		ICollection<ITestRepositoryDefinition> KnownRepositories { get; }

		/// <summary>
		/// Fills a new repository definition element with test repository information.
		/// </summary>
		/// <param name="name">name for test repository</param>
		/// <param name="location">file system location for test repository</param>
		/// <returns>test repository definition</returns>
		[ReleasedAPI("3.5.5.0")]
		ITestRepositoryDefinition CreateKnownRepositoryDefinition(string name, string location);

		/// <summary>
		/// Returns a known repository by name.
		/// </summary>
		[ReleasedAPI("3.5.5.0")]
		ITestRepositoryDefinition GetKnownRepositoryByName(string name);

		/// <summary>
		/// Returns a known repository by location.
		/// </summary>
		[ReleasedAPI("3.5.5.0")]
		ITestRepositoryDefinition GetKnownRepositoryByLocation(string location);

		/// <summary>
		/// get/set default test repository
		/// </summary>
		[ReleasedAPI("4.3.0.0")]
		ITestRepositoryDefinition DefaultRepository { get; set; }
    }
}
