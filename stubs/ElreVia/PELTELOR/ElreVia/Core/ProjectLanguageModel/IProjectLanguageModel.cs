// Stand-in of the host (IDE core) type IProjectLanguageModel: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.ProjectLanguageModel
{
    /// <summary>The project's view of the code: which objects take part in the build (a system instance).</summary>
    public interface IProjectLanguageModel
    {
        /// <summary>Whether the object is excluded from the build (bExcluded is set to the same).</summary>
        bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid, ref bool bExcluded);

        /// <summary>Brings the language model of the object up to date; <paramref name="bRecursive"/>: also of the objects below it.</summary>
        void UpdateLanguageModel(Core.Objects.IMetaObject metaObject, bool bRecursive);
    }
}
