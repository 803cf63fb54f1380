// The safety online plug-in's own code that was not shipped with the part, written for this build.
namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>The online help topics of the safety online dialogs.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class SrtsOnlineHelpTopics
    {
        internal const string DIALOG_CONNECT = "elrevia_safety.chm::/_sos_dialog_connect_to_safety_plc.htm";

        internal const string DIALOG_CREATE_PASSWORD = "elrevia_safety.chm::/_sos_dialog_create_password.htm";
    }
}
