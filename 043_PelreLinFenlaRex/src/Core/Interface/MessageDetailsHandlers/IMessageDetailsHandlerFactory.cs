using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;

namespace PelreLin.FenlaRex.Core.Interface.MessageDetailsHandlers
{
    /// <summary>
    /// Create or Get the message details handler, and can get all message details handlers.
    /// </summary>
    public interface IMessageDetailsHandlerFactory
    {
        /// <summary>
        /// Yields only the handlers of type T that apply to the message; the result may be empty.
        /// </summary>
        IEnumerable<IDiaMessageDetailsHandler> GetMessageDetailsHandlers<T>(IMessage message) where T : class, IDiaMessageDetailsHandler;
    }
}
