/*
 * Declares an internal reader that returns a device description for a device identification.
 */
using PelreLin.DranoVel.Product.DDF;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.DDF
{
    internal interface IDDFReader
    {
        IDiaDeviceDescription ReadDDFfile(IDiaDeviceIdentification id);
    }
}
