/*
 * Scopes the process-wide MvvmLight Messenger.Default to one object. Each token property joins
 * that object's Guid text to a fixed event name, and Register, Unregister and Send forward
 * unchanged to Messenger.Default. Callers pass one of these tokens, so a message reaches only
 * recipients registered with an equal token and the same message type.
 */
using GalaSoft.MvvmLight.Messaging;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    /// <summary>
    /// 事件消息管理器
    /// <remarks>
    /// 规则：Token均为"GUID（ObjectGuid） + XXXEvent"，多Token用于区分不同IHighSpeedIOConfig接口实现类，因为Messenger.Default为全局静态类，所有对象用的同一个类，不加区分Token会导致消息映射错乱。
    /// </remarks>
    /// </summary>
    public class EventMessenger : IEventMessenger
    {
        #region Const Strings
        private const string _LogicalFunctionEnabledChanging = "LogicalFunctionEnabledChanging";
        private const string _LogicalFunctionEnabledChanged = "LogicalFunctionEnabledChanged";
        private const string _LogicalFunctionBindingChanged = "LogicalFunctionBindingChanged";
        private const string _LogicalFunctionMouseOver = "LogicalFunctionMouseOver";
        private const string _ReloadEvent = "ReloadEvent";
        #endregion

        #region Fields
        /// <summary>
        /// Set once in the constructor, so every token of an instance stays the same for its
        /// lifetime. Two instances built with the same Guid produce identical tokens and receive
        /// each other's messages.
        /// </summary>
        private readonly Guid _objectGuid;
        #endregion

        #region Properties
        /// <summary>
        /// 逻辑功能启用状态正在改变Token
        /// </summary>
        public string LogicalFunctionEnabledChanging
        {
            // A new string is built on every read from Guid.ToString(), which gives the
            // 36-character hyphenated form, plus the suffix. Tokens therefore match by string
            // equality rather than by reference.
            get { return _objectGuid.ToString() + _LogicalFunctionEnabledChanging; }
        }

        /// <summary>
        /// 逻辑功能启用状态改变后Token
        /// </summary>
        public string LogicalFunctionEnabledChanged
        {
            get { return _objectGuid.ToString() + _LogicalFunctionEnabledChanged; }
        }

        /// <summary>
        /// 逻辑功能绑定关系改变Token
        /// </summary>
        public string LogicalFunctionBindingChanged
        {
            get { return _objectGuid.ToString() + _LogicalFunctionBindingChanged; }
        }

        /// <summary>
        /// 逻辑功能悬停时消息Token
        /// </summary>
        public string LogicalFunctionMouseOverChanged
        {
            // The suffix here is "LogicalFunctionMouseOver", without "Changed", even though the
            // property name ends in "Changed".
            get { return _objectGuid.ToString() + _LogicalFunctionMouseOver; }
        }

        /// <summary>
        /// 重新加载物理模块时Token
        /// </summary>
        public string ReloadEventToken
        {
            get { return _objectGuid.ToString() + _ReloadEvent; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// The constructor is internal, so instances can be created only from code inside this
        /// assembly.
        /// </summary>
        internal EventMessenger(Guid objectGuid)
        {
            _objectGuid = objectGuid;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 注册事件消息监听
        /// </summary>
        /// <param name="keepTargetAlive">如果使用弱引用，请指定为false</param>
        public void Register<TMessage>(object recipient, object token, Action<TMessage> action, bool keepTargetAlive = false)
        {
            // Messenger.Default keeps the recipient and the token together. Unregister must pass
            // the same recipient and an equal token to remove this subscription.
            Messenger.Default.Register<TMessage>(recipient, token, action, keepTargetAlive);
        }

        /// <summary>
        /// 取消事件消息订阅
        /// </summary>
        public void Unregister<TMessage>(object recipient, object token)
        {
            // Only the subscriptions of this recipient for message type TMessage under an equal
            // token are removed. Its other tokens and types stay registered.
            Messenger.Default.Unregister<TMessage>(recipient, token);
        }

        /// <summary>
        /// 消息广播
        /// </summary>
        public void Send<TMessage>(TMessage message, object token)
        {
            // Runs each matching recipient's action on the calling thread before Send returns.
            Messenger.Default.Send<TMessage>(message, token);
        }
        #endregion
    }
}
