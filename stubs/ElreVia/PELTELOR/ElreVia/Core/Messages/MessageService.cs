// Stand-in of the host (IDE core) type MessageService: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>
    /// Message service of the console tools: messages go to the console; a prompt has no one to
    /// ask, so it answers with its default result (and selects nothing).
    /// </summary>
    public class MessageService : IMessageService
    {
        public void Error(string stMessage)
        {
            Console.WriteLine("Error: " + stMessage);
        }

        public void Warning(string stMessage)
        {
            Console.WriteLine("Warning: " + stMessage);
        }

        public void Information(string stMessage)
        {
            Console.WriteLine(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            Console.WriteLine(stMessage);
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            Console.WriteLine(stMessage);
            selection = new bool[items == null ? 0 : items.Length];
            return defaultResult;
        }
    }
}
