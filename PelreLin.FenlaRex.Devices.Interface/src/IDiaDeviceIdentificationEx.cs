// Part 043's own code that was not shipped: written for this build, compiled into 043_PelreLinFenlaRex.
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>A device identification that also names the module.</summary>
    public interface IDiaDeviceIdentificationEx : IDiaDeviceIdentification, IModuleIdentification
    {
    }
}
