/*
 * Holds the list of messages shown to the user and raises MessageListChanged on each change,
 * passing the internal list as the sender.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// 消息显示服务类
    /// </summary>
    internal class ParamMessageService : IParamMessageService
    {
        private readonly IList<IMessage> _messages = new List<IMessage>();

        public event NotifyCollectionChangedEventHandler MessageListChanged;

        public ParamMessageService()
        {
        }

        /// <summary>
        /// 清空消息列表
        /// </summary>
        public void Clear()
        {
            _messages.Clear();
            // Subscribers get a single Reset notification rather than one removal per message.
            MessageListChanged?.Invoke(_messages, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// 往消息列表里添加一个新消息
        /// </summary>
        public void AddMessage(IMessage msg)
        {
            _messages.Add(msg);
            MessageListChanged?.Invoke(_messages, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, msg));
        }

        /// <summary>
        /// 获取当前消息列表
        /// </summary>
        public IEnumerable<IMessage> GetMessages()
        {
            // Returns a copy, so later additions or clears do not alter a list already handed out.
            return new List<IMessage>(_messages);
        }
    }
}
