/*
 * Declares a factory that creates a manager, which builds a device description from a device
 * identification.
 */
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Core.Interface
{
    internal interface IDDFManager
    {
        IDiaDeviceDescription CreateDDFByDeltaProductCode(PelreLin.FenlaRex.Devices.Interface.IDiaDeviceIdentification id);
    }

    internal interface IDDFManangerFactory
    {
        IDDFManager CreateDDFManager();
    }
}
