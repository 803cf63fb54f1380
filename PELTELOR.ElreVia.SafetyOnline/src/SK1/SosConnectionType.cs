// The safety online plug-in's own code that was not shipped with the part, written for this build.
namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>How the user confirms the connection to a safety device.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal enum SosConnectionType
    {
        /// <summary>By entering the device's identification.</summary>
        CONFIRM_BY_ID,
        /// <summary>By an action on the device: no identification is entered.</summary>
        CONFIRM_BY_ACTION
    }
}
