// Missing vendor code (Waa.Devices.DeviceData.Modules), written for this build from its callers (166's
// project-constraints verifier); not the vendor's own file. Compiled into 166_Hadron.
namespace Waa.Devices.DeviceData.Modules
{
    /// <summary>A module that extends the bus to a further rack.</summary>
    public interface IBusExpansion
    {
    }
}
