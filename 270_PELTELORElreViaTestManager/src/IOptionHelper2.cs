using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// This interface handles persistence of option settings.
	/// </summary>
	[ReleasedInterface()]
    public interface IOptionHelper2 : IOptionHelper
    {
        /// <summary>
        /// Save test script meta data
        /// </summary>
        /// <param name="meta">meta data to save</param>
        /// <param name="repositoryLocation">repository location which stores the test script</param>
		/// <param name="testScriptName">name of test script</param>
		[ReleasedAPI("3.5.5.0")]
		void SaveTestScriptMetaData(ITestScriptElementMetaData meta, string repositoryLocation, string testScriptName);

		/// <summary>
		/// Load the stored meta data for a test script element.
		/// </summary>
		/// <param name="forRepositoryLocation">Repository location of the script</param>
		/// <param name="forTestScriptName">Name of the script</param>
		/// <param name="ownerRef">Optional owner for the queried list.</param>
		[ReleasedAPI("3.5.5.0")]
		IEnumerable<ITestScriptElementMetaData> LoadTestScriptMetaData(string forRepositoryLocation, string forTestScriptName, string ownerRef);

		/// <summary>
		/// Remove the meta data of a test script element.
		/// </summary>
		/// <param name="scriptElementRef">The element reference</param>
		/// <param name="repositoryLocation">The repository location</param>
		/// <param name="testScriptName">The test script name</param>
		[ReleasedAPI("3.5.5.0")]
		void RemoveTestScriptMetaData(string scriptElementRef, string repositoryLocation, string testScriptName);
    }
}
