// Missing vendor code (ALDARIO.ParameterModel), written for part 091's parameter-list editor: a read answer applied to its parameter.
using ALDARIO.Combivis.Base.Communication;

namespace ALDARIO.ParameterModel
{
    public static class DeviceParameterResponseExtensions
    {
        /// <summary>The parameter takes the value read (first datum) when the answer has no error; else only the result code.</summary>
        public static void HandleReadResponse(this IKEBDeviceParameter parameter, IKEBCommResponse response)
        {
            if (response.ResultCode == 0 && response.ReceivedData != null && response.ReceivedData.Length > 0)
                parameter.SetCommResult(0, response.ReceivedData[0]);
            else
                parameter.SetCommResult(response.ResultCode);
        }
    }
}
