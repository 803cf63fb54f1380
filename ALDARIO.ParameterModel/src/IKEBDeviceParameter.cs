// Missing vendor code (ALDARIO.ParameterModel), written for parts 081, 115 and 091: one parameter of a device.
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.ParameterModel.ViewModel.Parameter;

namespace ALDARIO.ParameterModel
{
    /// <summary>
    /// One parameter of a device of the parameter model: its description, the device it belongs to, how it is
    /// addressed (set code, or sub index in CANopen mode), its last known value, and the requests that read or
    /// write it. The scope (part 081) and the PD mapping wizard (part 115) only hand it on.
    /// </summary>
    public interface IKEBDeviceParameter
    {
        IXML_ParameterBaseViewModel XML_Parameter { get; }

        int DeviceReference { get; }

        byte SubIndex { get; set; }

        int SetCode { get; set; }

        bool UseCANopenMode { get; set; }

        /// <summary>The last value read from or written to the device (device units).</summary>
        int Value { get; set; }

        /// <summary>The result code of the last request (0 = none or success).</summary>
        int CommunicationResult { get; }

        /// <summary>The text of the online column: the value, or the error of the last request.</summary>
        string CommunicationDisplayString { get; }

        /// <summary>Records the result of a request of this parameter (and the value read).</summary>
        void SetCommResult(int resultCode, int value);

        /// <summary>Records a result without a value (e.g. int.MaxValue: not read).</summary>
        void SetCommResult(int resultCode);

        string GetSetCodeDisplayString();

        string GetFullDisplayName(bool withDeviceReference, bool withSet);

        IKEBDeviceParameterCommRequest GetReadRequest();

        IKEBDeviceParameterCommRequest CreateWriteRequest(int value);
    }
}
