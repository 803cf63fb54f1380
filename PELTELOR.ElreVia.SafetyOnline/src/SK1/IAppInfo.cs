// The safety online plug-in's own code that was not shipped with the part, written for this build.
namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>The information texts of a safety application: its name and the CRC of its PIN.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal interface IAppInfo
    {
        /// <summary>The application's name; empty when there is no application.</summary>
        string ValueAppName { get; }

        /// <summary>The CRC of the application's PIN; empty when no PIN is set.</summary>
        string ValuePinCrc { get; }
    }
}
