using System;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    /// <summary>
    /// message for editor
    /// </summary>
    public interface IEventMessenger
    {
        /// <summary>
        /// message tag for pop-up Comfirm dialog while changing the enabled value
        /// </summary>
        string LogicalFunctionEnabledChanging { get; }

        /// <summary>
        /// message for refresh world view while enabled has changed
        /// </summary>
        string LogicalFunctionEnabledChanged { get; }

        /// <summary>
        /// message for refresh world view while binding has changed
        /// </summary>
        string LogicalFunctionBindingChanged { get; }

        /// <summary>
        /// message (add tag)to refresh the world view while mouse is over or leave 
        /// </summary>
        string LogicalFunctionMouseOverChanged { get; }

        /// <summary>
        /// message (add tag) for refresh the whole world view while config has parsed.
        /// </summary>
        string ReloadEventToken { get; }

        /// <summary>
        /// register a action to receive a message
        /// </summary>
        void Register<TMessage>(object recipient, object token, Action<TMessage> action, bool keepTargetAlive = false);

        /// <summary>
        /// unregister a recipient from receiving a message
        /// </summary>
        void Unregister<TMessage>(object recipient, object token);

        /// <summary>
        /// send a message to register object 
        /// </summary>
        void Send<TMessage>(TMessage message, object token);
    }
}
