/*
 * Read-only view of an unexpected message, giving its request type, text, key and severity.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Represents an unexpectable message
    /// </summary>
    public interface IUnExpectedMsg
    {
        DeviceUpdateReqMsgType DeviceUpdateReqMsgType { get; }

        string Message { get; }

        string MessageKey { get; }

        Severity Severity { get; }
    }
}
