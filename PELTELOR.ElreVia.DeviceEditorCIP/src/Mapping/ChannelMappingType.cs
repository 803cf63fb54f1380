// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (how a generic adapter's data is cut into channels).
namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    /// <summary>How the data of a connection without an assembly layout is cut into channels. (Members are added as callers name them.)</summary>
    public enum ChannelMappingType
    {
        /// <summary>Inputs in words where two bytes remain (unless only byte channels are asked for), outputs in bytes.</summary>
        BYTE
    }
}
