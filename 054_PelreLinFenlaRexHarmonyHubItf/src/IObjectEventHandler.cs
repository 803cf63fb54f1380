/*
 * Receives notice when an object is removed, with its event arguments.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public interface IObjectEventHandler
    {
        void OnRemovedObject(object sender, ObjectRemovedEventArgs e);
    }
}
