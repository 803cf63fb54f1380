using System;
using System.Text;
using RabbitMQ.Client;

namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// Publishes the results of script jobs to MessageQueueConstants.RESULT_EXCHANGE with this
    /// process's routing key.
    /// </summary>
    internal class MessagePublisher : MessageQueueBase, IMessagePublisher
    {
        private readonly object _syncObj = new object();

        public MessagePublisher(bool autoReconnect)
            : base(autoReconnect)
        {
        }

        protected override void InitializeMessageQueue(string hostName, string user,
            string password, string virtualHost, int port)
        {
            base.InitializeMessageQueue(hostName, user, password, virtualHost, port);
            if (_channel == null)
            {
                return;
            }

            _channel.ExchangeDeclare(MessageQueueConstants.RESULT_EXCHANGE, ExchangeType.Direct);
            _initialized = true;
        }

        public void Publish(string message)
        {
            IModel channel = _channel;
            if (channel == null || !channel.IsOpen)
            {
                throw new InvalidOperationException("The result cannot be published: no connection to the message broker.");
            }

            // A channel takes one publish at a time.
            lock (_syncObj)
            {
                channel.BasicPublish(MessageQueueConstants.RESULT_EXCHANGE, GetRoutingKey(), null, Encoding.UTF8.GetBytes(message));
            }
        }
    }
}
