// The part's own missing code (Hadron.Devices), written for this build from its caller (166's start-up, which hands this
// class's assembly to the device builder); not the vendor's own file. Compiled into 166_Hadron.
namespace Hadron.Devices
{
    /// <summary>The Hadron (HX) family's part of the device builder: its assembly holds the family's device classes.</summary>
    public static class DeviceBuilderHadron
    {
    }
}
