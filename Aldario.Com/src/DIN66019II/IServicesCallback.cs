// Missing vendor code (Aldario.Com.DIN66019II), written for part 086: told of each finished transaction.
namespace Aldario.Com.DIN66019II
{
    /// <summary>Told by the driver, on the channel's thread, of each finished transaction of the channel.</summary>
    public interface IServicesCallback
    {
        /// <summary>The transaction finished: its result, the text and the values the device answered.</summary>
        void ServiceResponse(ReqEntry rsp, string text, params int[] data);
    }
}
