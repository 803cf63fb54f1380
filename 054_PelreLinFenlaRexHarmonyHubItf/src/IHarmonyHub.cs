/*
 * Exposes the hub's MEF composition container to extensions.
 */
using System.ComponentModel.Composition.Hosting;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public interface IHarmonyHub
    {
        CompositionContainer Container { get; }
    }

}
