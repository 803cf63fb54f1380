/*
 * Device type for function cards; both constructors only pass the identity through to DeviceBase.
 */
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Devices
{
    class FunctionCard : DeviceBase, IFunctionCard
    {
        public FunctionCard()
        {

        }

        internal FunctionCard(IDiaDeviceIdentification id) : base(id)
        {

        }
    }
}
