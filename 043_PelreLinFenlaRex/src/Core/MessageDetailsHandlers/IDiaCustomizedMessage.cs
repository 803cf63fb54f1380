/*
 * A message that carries a details handler and accepts named detail items, each with a click
 * handler and a can-execute check.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PelreLin.FenlaRex.Core.MessageDetailsHandlers
{
    public interface IDiaCustomizedMessage
    {
        MessageDetailsHandler NewDetailsHandler { get; set; }
        void AddDetailHandlerItem(string itemName, EventHandler clickedEventHandler, Func<bool> canExecute);

    }
}
