/*
 * One configured patch entry: its id, class information and disabled flag.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public interface IHarmonyPatchConfiguration
    {
        string Id { get; }
        IList<string> ClassInfo { get; }
        bool Disabled { get; }
    }
}
