// Stand-in of the host's test manager plug-in (type TestRepositoryHelper): a plain replacement so the repository backends compile and run; not the real host.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>Finds categories by their dotted full names and checks names for characters a path may not hold.</summary>
    [TypeGuid("{55049FC1-6B9B-485A-8C6C-D75EA613CA7B}")]
    public class TestRepositoryHelper : ITestRepositoryHelper2
    {
        /// <summary>The category named by the first nLength parts, walked from the root; null when one is missing.</summary>
        public ITestCategory GetCategoryByName(ITestRepository repo, string[] parts, int nLength)
        {
            ITestCategories categories = repo.RootCategories;
            ITestCategory category = null;
            for (int i = 0; i < nLength; i++)
            {
                category = categories?[parts[i]];
                if (category == null)
                    return null;
                categories = category.ChildCategories;
            }
            return category;
        }

        /// <summary>"A.B.Name" gives the name after the last dot and the category "A.B" (null when there is no dot).</summary>
        public void ParseFullName(ITestRepository repo, string stFullName, out string stName, out ITestCategory category)
        {
            string[] parts = stFullName.Split('.');
            stName = parts[parts.Length - 1];
            category = parts.Length > 1 ? GetCategoryByName(repo, parts, parts.Length - 1) : null;
        }

        public bool ContainsInvalidPathChars(string sName, out IEnumerable<char> containingChars)
        {
            containingChars = sName.Where(c => Path.GetInvalidFileNameChars().Contains(c)).Distinct().ToList();
            return containingChars.Any();
        }
    }
}
