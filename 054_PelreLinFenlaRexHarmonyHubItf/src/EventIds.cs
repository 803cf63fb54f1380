// Written for this build: another spelling of a hub event that a patcher uses (171: UiReady for UIReady), as a static
// extension member, so that the enum keeps one name per value.
namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public static class EventIds
    {
        extension(EventId)
        {
            public static EventId UiReady => EventId.UIReady;
        }
    }
}
