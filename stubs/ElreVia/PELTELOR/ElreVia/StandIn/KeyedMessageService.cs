// Stand-in of the host (IDE core) type KeyedMessageService: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The message service with keys (a system instance): hands every message to the engine's
    /// current message service, with key and arguments where that service takes them.
    /// </summary>
    [TypeGuid("{9D3E6A27-41B8-4C05-B7F2-6E1A8C4D9B52}")]
    [SystemInterface("PELTELOR.ElreVia.Core.IMessageServiceWithKeys")]
    public class KeyedMessageService : IMessageServiceWithKeys
    {
        static IMessageService Inner
        {
            get { return SystemInstances.Engine.MessageService; }
        }

        public void Error(string stMessage) { Inner.Error(stMessage); }

        public void Warning(string stMessage) { Inner.Warning(stMessage); }

        public void Information(string stMessage) { Inner.Information(stMessage); }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            return Inner.Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            return Inner.Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public void ResetStoredResult(string stStoredResultKey)
        {
            var storing = Inner as IMessageService2;
            if (storing != null) storing.ResetStoredResult(stStoredResultKey);
        }

        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            var keyed = Inner as IMessageService3;
            if (keyed != null) keyed.Error(stMessage, stMessageKey, messageArguments); else Inner.Error(stMessage);
        }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            var keyed = Inner as IMessageService3;
            if (keyed != null) keyed.Warning(stMessage, stMessageKey, messageArguments); else Inner.Warning(stMessage);
        }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            var keyed = Inner as IMessageService3;
            if (keyed != null) keyed.Information(stMessage, stMessageKey, messageArguments); else Inner.Information(stMessage);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            var keyed = Inner as IMessageService3;
            return keyed != null ? keyed.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments) : Inner.Prompt(stMessage, choice, defaultResult);
        }
    }
}
