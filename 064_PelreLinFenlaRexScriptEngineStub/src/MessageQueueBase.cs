/*
 * Base for RabbitMQ queue types. It builds an AMQP URI from stored settings, opens one connection
 * and one channel, and hooks OnShutdown to both. If the broker is unreachable and auto-reconnect
 * is on, a one-shot timer retries every 1000 ms until a connection opens. An unexpected shutdown
 * tears down both objects and schedules an immediate retry. Dispose stops the timer and closes the
 * channel and connection. Derived types can override setup and teardown.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using RabbitMQ.Client.Exceptions;

namespace PelreLin.FenlaRex.ScriptEngineStub
{
    internal class MessageQueueBase : IMessageQueue, IDisposable
    {
        private bool _disposed = false;
        protected bool _initialized = false;
        protected IConnection _conn;
        protected IModel _channel;
        protected System.Threading.Timer _retryTimer;
        /// <summary>
        /// Delay in milliseconds, used as the timer's due time.
        /// </summary>
        protected const int _retryInterval = 1000;
        protected readonly bool _autoReconnect;
        protected string _hostName;
        protected string _virtualHost;
        protected int _port;
        protected string _user;
        protected string _password;

        public MessageQueueBase(bool autoReconnect = false)
        {
            _autoReconnect = autoReconnect;
        }

        public void Initialize(string hostName = "localhost", string user = "guest",
            string password = "guest", string virtualHost = "/", int port = 5672)
        {
            // Stored so that OnShutdown can reconnect with the same settings.
            _hostName = hostName;
            _user = user;
            _password = password;
            _virtualHost = virtualHost;
            _port = port;

            // Tears down any previous connection before opening a new one whenever the flag is
            // set.
            if (_initialized)
            {
                UninitializedMessageQueue();
            }
            InitializeMessageQueue(hostName, user, password, virtualHost, port);
            _disposed = false;
        }

        protected virtual void UninitializedMessageQueue()
        {
            _initialized = false;

            // Only open objects are closed. The handler is detached first so that Close does not
            // re-enter this method through OnShutdown. Both references are nulled in every case.
            if (_channel != null && _channel.IsOpen)
            {
                try
                {
                    _channel.ModelShutdown -= OnShutdown;
                    _channel?.Close();
                    _channel?.Dispose();
                }
                catch
                {
                    //IGONRE SHUTDOWN ERROR
                }
            }

            if (_conn != null && _conn.IsOpen)
            {
                try
                {
                    _conn.ConnectionShutdown -= OnShutdown;
                    _conn?.Close();
                    _conn?.Dispose();
                }
                catch
                {
                    //IGONRE SHUTDOWN ERROR
                }
            }

            _channel = null;
            _conn = null;
        }

        protected virtual void InitializeMessageQueue(string hostName, string user,
            string password, string virtualHost, int port)
        {
            if (!virtualHost.StartsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                virtualHost = virtualHost.Insert(0, "/");
            }
            ConnectionFactory factory = new ConnectionFactory();
            string url = string.Format(CultureInfo.InvariantCulture, "amqp://{0}:{1}@{2}:{3}{4}",
                user, password, hostName, port, virtualHost);
            factory.Uri = new Uri(url);
            try
            {
                _conn = factory.CreateConnection();
            }
            catch (BrokerUnreachableException)
            {
                _initialized = false;
                if (_autoReconnect)
                {
                    EnableDelayedInitialize(_retryInterval, hostName, user, password, virtualHost, port);
                }
                return;
            }

            // Handlers are attached only after the connection succeeds, so a failed attempt leaves
            // nothing subscribed.
            _conn.ConnectionShutdown += OnShutdown;
            _channel = _conn.CreateModel();
            _channel.ModelShutdown += OnShutdown;
            _disposed = false;
        }

        protected void EnableDelayedInitialize(int retryInterval, string hostName, string user, string password,
            string virtualHost, int port)
        {
            // One timer is reused. A period of Infinite makes each arm fire once, and a failing
            // retry re-arms it through the catch above.
            if (_retryTimer == null)
            {
                // The lambda captures the arguments of the call that created the timer. Later
                // re-arms through Change reuse those captured values.
                _retryTimer = new Timer(
                    (obj) => { InitializeMessageQueue(hostName, user, password, virtualHost, port); }, null,
                    retryInterval, Timeout.Infinite);
               
            }
            else
            {
                _retryTimer.Change(retryInterval, Timeout.Infinite);
            }
        }

        protected void OnShutdown(object sender, ShutdownEventArgs e)
        {
            UninitializedMessageQueue();
            // Closes started by the application, including this class's own Close calls, do not
            // trigger a reconnect.
            if (e.Initiator == ShutdownInitiator.Application)
            {
                return;
            }
            if (_autoReconnect)
            {
                // A due time of 0 runs the retry at once on a thread-pool thread.
                EnableDelayedInitialize(0, _hostName, _user, _password, _virtualHost, _port);
            }
        }

        protected void StopInitializationTimer()
        {
            if (_retryTimer != null)
            {
                // Disarms the timer before disposing it so that no further callback is scheduled.
                _retryTimer.Change(Timeout.Infinite, Timeout.Infinite);
                _retryTimer.Dispose();
                _retryTimer = null;
            }
        }

        protected string GetRoutingKey()
        {
            // For example, process id 1234 gives "dia.ax.pid.1234".
            return string.Format(CultureInfo.InvariantCulture, "dia.ax.pid.{0}", Process.GetCurrentProcess().Id);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    StopInitializationTimer();
                    UninitializedMessageQueue();
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
           Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
