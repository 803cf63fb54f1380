// Missing code of part 264 (not shipped with it), written for this build with only the members its callers use.
namespace PELTELOR.ElreVia.TMLogMsgStorage
{
    /// <summary>Texts of the StoreMsgs page (the part's resources were not shipped).</summary>
    internal static class Strings
    {
        internal static string FileName => "File name:";
        internal static string BackendOptions => "Options:";
    }
}
