using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Engine;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Responsible for storing and retrieving information to and from an OptionStorageElement per process.
    /// </summary>
    [ReleasedInterface()]
    public interface IOptionHelper
    {
        /// <summary>
        /// Loads the default test repository definition from the option storage.
        /// </summary>
        /// <returns>the default repository definition</returns>
        ITestRepositoryDefinition LoadDefaultTestRepository();

        /// <summary>
        /// Saves the default test repository definition in the option storage.
        /// </summary>
        /// <param name="defaultRepository">repository definition to save as default</param>
        void SaveDefaultTestRepository(ITestRepositoryDefinition defaultRepository);

        /// <summary>
        /// Save list of test repository definitions as a snapshot.
        /// </summary>
        /// <param name="repositories">list of test repository definitions</param>
		[ReleasedAPI("svn-r6007")]
		void SaveTestRepositories(ICollection<ITestRepositoryDefinition> repositories);
        
        /// <summary>
		/// Loads a snapshot of the repositories from the option storage.
        /// </summary>
		/// <param name="repositories">repositories to load</param>
		[ReleasedAPI("svn-r6007")]
        void LoadTestRepositories(ICollection<ITestRepositoryDefinition> repositories);
    }
}
