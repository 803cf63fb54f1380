// Stand-in of the host (IDE core) type ProjectLanguageModel: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ProjectLanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The project language model of the stand-in host (a system instance). The stand-in's objects have no
    /// "exclude from build" setting, so every object takes part in the build.
    /// </summary>
    [TypeGuid("{C5D1E7A3-2B94-4F68-A0D2-7E3B9C41F856}")]
    [SystemInterface("PELTELOR.ElreVia.Core.ProjectLanguageModel.IProjectLanguageModel")]
    public class ProjectLanguageModel : IProjectLanguageModel
    {
        public bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid, ref bool bExcluded)
        {
            bExcluded = false;
            return bExcluded;
        }

        /// <summary>The stand-in keeps no language model of objects between calls (it precompiles when asked): nothing to update.</summary>
        public void UpdateLanguageModel(Core.Objects.IMetaObject metaObject, bool bRecursive)
        {
        }
    }
}
