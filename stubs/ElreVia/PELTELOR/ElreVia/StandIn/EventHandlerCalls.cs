// Stand-in of the host (IDE core): how the stand-in host calls the handlers of its events.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// Calls the handlers of an event of the host one by one: a handler that throws is reported in the message store
    /// (category "Host") and the next one is called, so that one plug-in's failing handler keeps neither the other
    /// handlers nor the host's own operation from going on.
    /// </summary>
    internal static class EventHandlerCalls
    {
        internal static void Raise<THandler>(THandler handlers, string stEvent, Action<THandler> call) where THandler : Delegate
        {
            if (handlers == null)
                return;
            foreach (THandler handler in handlers.GetInvocationList())
            {
                try
                {
                    call(handler);
                }
                catch (Exception ex)
                {
                    Report(stEvent, handler, ex);
                }
            }
        }

        static void Report(string stEvent, Delegate handler, Exception ex)
        {
            ReportError(string.Format("A handler of {0} failed ({1}.{2}): {3}", stEvent, handler.Method.DeclaringType?.FullName, handler.Method.Name, ex.Message));
        }

        /// <summary>An error of the host: in the message store (category "Host"), else on the console.</summary>
        internal static void ReportError(string stText)
        {
            IMessageStorage storage = ComponentManager.Singleton.TryGetSystemInstance<IMessageStorage>();
            if (storage != null)
                storage.AddMessage(new HostMessageCategory(), new HostMessage(Severity.Error, stText));
            else
                Console.Error.WriteLine(stText);
        }
    }
}
