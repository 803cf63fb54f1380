// Missing vendor code (namespace ALDARIO.Combivis.Base.Communication, kept beside the parameter it belongs to), written for part 091: a request that reads or writes one device parameter.
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>A read or write request of one parameter of a device (made by the parameter itself).</summary>
    public interface IKEBDeviceParameterCommRequest : IKEBCommRequest
    {
        /// <summary>The parameter the request reads or writes.</summary>
        IKEBDeviceParameter Parameter { get; }

        new TransactionType Type { get; set; }

        /// <summary>The value to write (write requests) or the value read (after the response).</summary>
        new int ParameterValue { get; set; }
    }
}
