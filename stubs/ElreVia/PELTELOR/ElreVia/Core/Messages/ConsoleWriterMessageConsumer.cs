// Stand-in of the host (IDE core) type ConsoleWriterMessageConsumer: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>Writes each message to the console, prefixed with its severity.</summary>
    public class ConsoleWriterMessageConsumer : IMessageConsumer
    {
        public static readonly ConsoleWriterMessageConsumer Singleton = new ConsoleWriterMessageConsumer();

        public void Consume(Severity severity, string stText)
        {
            Console.WriteLine("{0}: {1}", severity, stText);
        }
    }
}
