// Written for this build from its caller (ProjectArchiveService): the part's small helpers (not shipped).
namespace PELTELOR.ElreVia.ProjectArchive
{
    using System.Collections;

    static class Common
    {
        /// <summary>The number of elements; 0 for null. A collection gives its Count without enumerating.</summary>
        public static int EnumerableCount(IEnumerable enumerable)
        {
            if (enumerable == null)
                return 0;
            ICollection collection = enumerable as ICollection;
            if (collection != null)
                return collection.Count;
            int nCount = 0;
            foreach (object o in enumerable)
                nCount++;
            return nCount;
        }
    }
}
