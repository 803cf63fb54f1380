/*
 * Loaded extension configuration: the patcher entries and a disabled check by patch GUID.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public interface IHarmonyExtensionConfiguration
    {
        bool IsDisabled(Guid patchGuid);
        IEnumerable<IHarmonyPatcherConfiguration> DiaPatchers { get; }
    }
}
