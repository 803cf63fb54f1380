// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: a request to a device.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>
    /// A request of the DIN 66019 II protocol to the device with the reference: the service (-1:
    /// parameter, 0: parameter with set code, 1: parameter with individually selectable set, 14:
    /// CANopen object, 18: process data, 21: configurable parameter object, 23: text value), the
    /// parameter address, set or subindex and, to write, the value.
    /// </summary>
    public interface IKEBCommRequest
    {
        TransactionType Type { get; }

        ushort DeviceReference { get; }

        int Service { get; }

        /// <summary>True: the set is selected by the device's set pointer; false: by SetCodeOrSubIndex.</summary>
        bool IndirectSet { get; }

        byte SetCodeOrSubIndex { get; }

        ushort ParameterAddress { get; }

        int ParameterValue { get; }
    }
}
