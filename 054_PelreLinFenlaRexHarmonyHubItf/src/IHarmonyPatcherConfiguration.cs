/*
 * A patcher entry extends a patch entry with child patches and a per-GUID disabled check.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public interface IHarmonyPatcherConfiguration : IHarmonyPatchConfiguration
    {
        bool IsDisabled(Guid patchGuid);

        IEnumerable<IHarmonyPatchConfiguration> DiaPatches { get; }
    }
}
