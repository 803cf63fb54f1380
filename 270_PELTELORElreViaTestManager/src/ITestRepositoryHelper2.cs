using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Additional helper for facilitating handling of test script, package elements and test repository categories
    /// </summary>
    [ReleasedInterface]
    public interface ITestRepositoryHelper2 : ITestRepositoryHelper
    {
		/// <summary>
		/// Determines whether the given name contains any invalid path characters (filename must not contain them).
		/// </summary>
		/// <param name="sName">The name to validate.</param>
		/// <param name="containingChars">All occurring invalid path characters in the given <paramref name="sName"/>, may be empty, never null</param>
		/// <returns>True if there are invalid path chars in the given name.</returns>
        bool ContainsInvalidPathChars(string sName, out IEnumerable<char> containingChars);
    }
}
