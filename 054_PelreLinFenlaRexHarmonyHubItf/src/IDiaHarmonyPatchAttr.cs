/*
 * Common GUID identity shared by the patch and patcher attributes.
 */
using System;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public interface IDiaHarmonyPatchAttr
    {
        Guid Id { get; }
    }
}
