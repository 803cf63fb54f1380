// Stand-in of the host (IDE core): the state text of a watched variable, as an extension so that the implementers of IOnlineVarRef
// need no new member; used by 050.
namespace PELTELOR.ElreVia.Core.Online
{
    public static class OnlineVarRefStateMessages
    {
        /// <summary>The text the host shows for the watch's state: "???" while no value can be shown, empty when the value is current.</summary>
        public static string GetStateMessage(this IOnlineVarRef varRef)
        {
            if (varRef == null)
                return null;
            return varRef.State == VarRefState.Ok ? string.Empty : "???";
        }
    }
}
