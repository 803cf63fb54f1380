// Written for this build: the forms of the family's project structure helper calls that 035 uses (the primary project, -1, by default).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.AxisGroup
{
    internal static class ProjectStructureHelperCalls
    {
        public static Guid GetRootControllerGuid(this IProjectStructureHelper helper, Guid guid)
        {
            return helper.GetRootControllerGuid(guid, -1);
        }

        public static IList<IPSNode> GetAllChildren<T>(this IProjectStructureHelper helper, Guid appGuid, int projectHandle = -1)
        {
            return helper.GetAllChildren<T>(projectHandle, appGuid);
        }
    }
}
