// Missing vendor code (Aldario.Com.DIN66019II), written for part 086: one channel with its request queue.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Aldario.Com.DIN66019II
{
    /// <summary>
    /// A channel to the devices on one port: its requests are queued and sent one after the other on
    /// the channel's thread, which tells the callback of each answer.
    /// </summary>
    internal class Channel
    {
        internal class Transaction
        {
            public int Id;
            public byte[] Telegram;
            public bool TextService;
            public Action<int, string, int[]> Done;
        }

        readonly IPortTransport _port;
        readonly int _timeout;
        readonly IServicesCallback _callback;
        readonly BlockingCollection<Transaction> _queue = new BlockingCollection<Transaction>();
        readonly Thread _thread;

        public Channel(IPortTransport port, int timeout, IServicesCallback callback)
        {
            _port = port;
            _timeout = timeout;
            _callback = callback;
            _thread = new Thread(run) { IsBackground = true, Name = "DIN66019II channel" };
            _thread.Start();
        }

        /// <summary>Queues the transaction; its answer goes to the callback (or to Done, when it has one).</summary>
        public void Enqueue(Transaction transaction)
        {
            _queue.Add(transaction);
        }

        /// <summary>Ends the thread; queued transactions are answered with -100 (no channel).</summary>
        public void Close()
        {
            _queue.CompleteAdding();
        }

        void run()
        {
            foreach (Transaction transaction in _queue.GetConsumingEnumerable())
            {
                if (_queue.IsAddingCompleted)
                {
                    answer(transaction, Services.RESULT_NO_CHANNEL, string.Empty, new int[0]);
                    continue;
                }
                int result;
                string text = string.Empty;
                int[] data = new int[0];
                try
                {
                    _port.Send(transaction.Telegram);
                    byte[] received = _port.Receive(_timeout);
                    result = received == null ? Services.RESULT_TIMEOUT : Telegram.ParseAnswer(received, transaction.TextService, out text, out data);
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is InvalidOperationException || e is UnauthorizedAccessException)
                {
                    result = Services.RESULT_PORT_NOT_ACCESSIBLE;
                }
                answer(transaction, result, text, data);
            }
            _port.Dispose();
        }

        void answer(Transaction transaction, int result, string text, int[] data)
        {
            if (transaction.Done != null)
                transaction.Done(result, text, data);
            else
                _callback.ServiceResponse(new ReqEntry(transaction.Id, result), text, data);
        }
    }
}
