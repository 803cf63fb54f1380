using System;
using System.Diagnostics;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;

namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// Takes script jobs from the broker: a job is a JSON text {"cmd_id":"&lt;GUID&gt;",
    /// "script":"&lt;script file&gt;"} sent to MessageQueueConstants.JOB_EXCHANGE with this
    /// process's routing key. Each job is run through the script executor, one after the other;
    /// the script answers through the automation proxy, which publishes the result.
    /// </summary>
    internal class MessageConsumer : MessageQueueBase
    {
        private readonly IExecuteContext _context;

        public MessageConsumer(IExecuteContext context, bool autoReconnect)
            : base(autoReconnect)
        {
            _context = context;
        }

        protected override void InitializeMessageQueue(string hostName, string user,
            string password, string virtualHost, int port)
        {
            base.InitializeMessageQueue(hostName, user, password, virtualHost, port);
            if (_channel == null)
            {
                return;
            }

            _channel.ExchangeDeclare(MessageQueueConstants.JOB_EXCHANGE, ExchangeType.Direct);
            // A queue of this connection only, removed by the broker when the connection ends.
            string queue = _channel.QueueDeclare().QueueName;
            _channel.QueueBind(queue, MessageQueueConstants.JOB_EXCHANGE, GetRoutingKey());
            var consumer = new EventingBasicConsumer(_channel);
            consumer.Received += OnReceived;
            _channel.BasicConsume(queue, false, consumer);
            _initialized = true;
        }

        private void OnReceived(object sender, BasicDeliverEventArgs e)
        {
            IModel channel = ((EventingBasicConsumer)sender).Model;
            try
            {
                Execute(Encoding.UTF8.GetString(e.Body.ToArray()));
            }
            finally
            {
                // A job is taken once, also when it failed: it is not sent again.
                if (channel.IsOpen)
                {
                    channel.BasicAck(e.DeliveryTag, false);
                }
            }
        }

        private void Execute(string job)
        {
            Guid id;
            string script;
            try
            {
                JObject obj = JObject.Parse(job);
                id = new Guid((string)obj["cmd_id"]);
                script = (string)obj["script"];
            }
            catch (Exception ex) when (ex is JsonException || ex is FormatException || ex is ArgumentNullException || ex is InvalidCastException)
            {
                Trace.TraceError("Script job refused ({0}): {1}", ex.Message, job);
                return;
            }

            try
            {
                _context.AddCommand(new ScriptCommand(id, script));
                ScriptExecutor.Instance.Execute(script);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Script job {0} failed: {1}", id, ex.Message);
            }
            finally
            {
                // A job that the script did not answer ends here.
                IScriptCommand cmd;
                _context.TryRemoveCommand(id, out cmd);
            }
        }
    }
}
