// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (the keys of its prompts).
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>The keys by which the prompts of the CAN bus editor are known (e.g. to answer them from a script).</summary>
    internal static class MessageKeys
    {
        public const string UpdateQueryKeepSettings = "PELTELOR.ElreVia.DeviceEditorCANbus.UpdateQueryKeepSettings";

        public const string UpdateQueryDifferentIDs = "PELTELOR.ElreVia.DeviceEditorCANbus.UpdateQueryDifferentIDs";
    }
}
