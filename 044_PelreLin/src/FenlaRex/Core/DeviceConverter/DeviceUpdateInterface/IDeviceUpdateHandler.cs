using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface
{
    /// <summary>
    /// Gives back every handler that may apply to a given parameter.
    /// </summary>
    public interface IDeviceUpdateHandlerFactory<T>
    {
        IEnumerable<IDeviceUpdateHandler<T>> GetHandlers(T param);
    }
    /// <summary>
    /// Tells how a handler matches a parameter. Extra means a match with an extra rule, Common a
    /// plain match, and Type a match on the parameter's type alone.
    /// </summary>
    public enum DeviceUpdateRequestMatchCode
    {
        Unknown,

        /// <summary>
        /// This param has matched handler with extra rule
        /// </summary>
        Extra,

        /// <summary>
        /// This param has matched handler
        /// </summary>
        Common,

        /// <summary>
        /// This handler is a type matcher.It means that this param type has matched handler.If other handlers match its name
        /// </summary>
        Type
    }
    public interface IDeviceUpdateHandler<T>
    {
        /// <summary>
        /// A caller uses this to choose between handlers. Check and Execute then act on the same
        /// parameter.
        /// </summary>
        DeviceUpdateRequestMatchCode GetMatch(T param);
        bool Check(T param);
        bool Execute(T param);
    }
}
