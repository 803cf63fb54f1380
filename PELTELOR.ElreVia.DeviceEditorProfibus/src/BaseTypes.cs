// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (elementary IEC type names).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>Elementary IEC type names (without a prefix).</summary>
    internal static class BaseTypes
    {
        public const string Byte = "BYTE";
    }
}
