// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: the answer to a request.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>
    /// The answer to a request: the result code (0: done; a positive code is the device's error
    /// code, a negative one the communication's, e.g. -10 timeout, -100 no channel, -108 channel
    /// locked by another client) and the values or text received.
    /// </summary>
    public interface IKEBCommResponse
    {
        IKEBCommRequest Request { get; }

        int ResultCode { get; }

        int[] ReceivedData { get; }

        string ReceivedText { get; }
    }
}
