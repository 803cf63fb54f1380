using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Helper for facilitating handling of test script, package elements and test repository categories
    /// </summary>
    [ReleasedInterface]
    public interface ITestRepositoryHelper
    {
        /// <summary>
        /// Recursively getting the category element (used by <see cref="ParseFullName"/>).
        /// </summary>
		/// <param name="parts">split full names</param>
		/// <param name="repo">test repository the category resides in</param>
		/// <param name="nLength">up to which length parts should be used to search the test category</param>
		ITestCategory GetCategoryByName(ITestRepository repo, string[] parts, int nLength);

		/// <summary>
		/// Parse the given <paramref name="stFullName"/> and set the test script name as well as categories.
		/// </summary>
		/// <param name="repo">test repository the category resides in</param>
		/// <param name="stFullName">full name of the test script</param>
		/// <param name="category">test category proposed for the script</param>
        /// <param name="stName">Name of the Test script</param>
        void ParseFullName(ITestRepository repo, string stFullName, out string stName, out ITestCategory category);
    }
}
