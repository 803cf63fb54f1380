/*
 * Models the code and data memory area by adding up, for every application Guid, the data segments
 * flagged Used or Code. It collects each segment's variables and then asks the service for the
 * target section's maximum size.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.ResourceMonitor.Interface;
using PelreLin.FenlaRex.ResourceMonitor.Resources;

namespace PelreLin.FenlaRex.ResourceMonitor.Memory
{
    internal class ProgramDataMemoryArea : MemoryAreaBase
    {
        internal ProgramDataMemoryArea(IList<Guid> guid) : base(guid)
        {
            MemoryName = MemoryNameTypes.CodeData;
        }

        public override void UpdateSpecificMemoryAreaInfo()
        {
            foreach (var guid in AppsGuid)
            {
                GetApplicationInfo(guid);
            }

            // Requires at least one Guid: an empty AppsGuid throws here. The maximum comes from
            // the first application only, with section index 0.
            MaxSize = MemoryAreaService.GetTargetSectionMaxSize(AppsGuid[0], 0);
        }

        private void GetApplicationInfo(Guid appGuid)
        {
            // Applications without this compile context or data manager are skipped silently and
            // add nothing to the totals.
            var cc = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid) as ICompileContext12;
            if (cc == null)
            {
                return;
            }

            var dataManager = cc.GetDataManager() as IDataManager4;
            if (dataManager == null)
            {
                return;
            }

            if (dataManager.DataSegments != null)
            {
                foreach (var seg in dataManager.DataSegments)
                {
                    if (seg.Flags.HasFlag(DataSegmentFlags.Used) || seg.Flags.HasFlag(DataSegmentFlags.Code))
                    {
                        // Sizes add up across all matching segments of all applications. AreaIndex
                        // ends up holding the last matching segment's area.
                        UsedSize += seg.SizeAllocated;
                        AreaIndex = seg.Area;
                        var curVarList = MemoryAreaService.GetSpecificAreaVariable(cc, MemoryName, AreaIndex, appGuid);
                        VariableModelList.AddRange(curVarList);
                    }
                }
            }
        }
    }
}
