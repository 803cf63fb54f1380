/*
 * Lets a patcher react to an EventId with a target object.
 */
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public interface IDIAPatcher
    {
        void DoPatching(EventId eventId, object targetObj);
    }
}
