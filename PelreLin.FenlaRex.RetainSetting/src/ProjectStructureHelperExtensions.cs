// Written for this build (063's own missing code): the one-argument lookup of the root controller that 063 calls.
using System;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.RetainSetting
{
    internal static class ProjectStructureHelperExtensions
    {
        /// <summary>The guid of the root controller above the object, in the current project.</summary>
        public static Guid GetRootControllerGuid(this IProjectStructureHelper helper, Guid guid)
        {
            return helper.GetRootControllerGuid(guid, helper.GetCurrentProjectHandle());
        }
    }
}
