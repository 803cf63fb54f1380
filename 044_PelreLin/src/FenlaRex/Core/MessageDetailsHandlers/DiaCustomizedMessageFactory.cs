/*
 * Wraps an existing message so that its fields are still read from the original, while its details
 * handler can be replaced or built from registered menu items. The factory picks the wrapper class
 * from the message's interfaces. The wrapper forwards each shown message property to the wrapped
 * object, except the details handler and its data. Callers wrap a message, then either register
 * items with AddDetailHandlerItem or set NewDetailsHandler. The handler is built on each read, so
 * items registered after one read appear on the next.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.MessageDetailsHandlers
{
    internal static class DiaCustomizedMessageFactory
    {
        /// <summary>
        /// An IMessage4 (which is also an IMessage3) is wrapped as IMessage4, so its number, prefix
        /// and icon stay; any other IMessage3 as IMessage3. Anything else returns null, which
        /// callers must handle.
        /// </summary>
        internal static DiaCustomizedMessage3 Create(IMessage msg)
        {
            IMessage3 msg3 = msg as IMessage3;
            if (msg3 != null && !(msg is IMessage4))
            {
                return new DiaCustomizedMessage3(msg3);
            }
            // Reached for an IMessage4, or for a message that is not an IMessage3 at all; in the
            // second case this cast fails too and null is returned.
            IMessage4 msg4 = msg as IMessage4;
            if (msg4 != null)
            {
                return new DiaCustomizedMessage4(msg4);
            }
            return null;
        }
    }

    internal class DiaCustomizedMessage3 : GenericObject2, IMessage3, IDiaCustomizedMessage
    {
        /// <summary>
        /// The handler data is captured once here into a get-only property, so a later change in
        /// what the wrapped message reports is not seen.
        /// </summary>
        internal DiaCustomizedMessage3(IMessage3 msg, object detailsHandlerData)
        {
            this.Message = msg;
            this.DetailsHandlerData = detailsHandlerData;
            // Each registration adds a fresh MenuItem key, so registering the same name twice
            // gives two menu entries rather than a duplicate-key error.
            this.DetailHandlerItems = new Dictionary<MenuItem, System.Func<bool>>();
        }

        internal DiaCustomizedMessage3(IMessage3 msg)
            : this(msg, msg.DetailsHandlerData)
        {
        }

        protected IMessage3 Message { get; set; }
        public int ProjectHandle
        {
            get
            {
                return this.Message.ProjectHandle;
            }
        }
        public System.Guid ObjectGuid
        {
            get
            {
                return this.Message.ObjectGuid;
            }
        }
        public short Length
        {
            get
            {
                return this.Message.Length;
            }
        }
        public string Text
        {
            get
            {
                return this.Message.Text;
            }
        }
        public Severity Severity
        {
            get
            {
                return this.Message.Severity;
            }
        }
        /// <summary>
        /// An explicitly set NewDetailsHandler wins. Otherwise no registered items means no handler
        /// (null), and any items produce a new delegate on every read.
        /// </summary>
        public MessageDetailsHandler DetailsHandler
        {
            get
            {
                if (this.NewDetailsHandler != null)
                {
                    return this.NewDetailsHandler;
                }
                if (!this.DetailHandlerItems.Any())
                {
                    return null;
                }
                return new MessageDetailsHandler(
                    (IMessage message, object data) =>
                        {
                            // The menu is built when the handler runs, so each item's Enabled
                            // state comes from calling its canExecute function at that moment; the
                            // message and data arguments are not used.
                            ContextMenu contextMenu = new ContextMenu();
                            foreach (KeyValuePair<MenuItem, System.Func<bool>> kvp in this.DetailHandlerItems)
                            {
                                kvp.Key.Enabled = kvp.Value();
                                contextMenu.MenuItems.Add(kvp.Key);
                            }
                            // If the active view is not a WinForms Control, nothing is shown;
                            // otherwise the menu opens at the mouse pointer, converted from screen
                            // to view coordinates.
                            Control activeWindow = APEnvironment.Engine.Frame.ActiveView as Control;
                            if (activeWindow != null)
                            {
                                contextMenu.Show(activeWindow, activeWindow.PointToClient(Cursor.Position));
                            }
                            return;
                        });
            }
        }
        public object DetailsHandlerData { get; }
        public System.Drawing.Color FontColor
        {
            get { return this.Message.FontColor; }
        }
        public long Position
        {
            get { return this.Message.Position; }
        }
        public short PositionOffset
        {
            get { return this.Message.PositionOffset; }
        }

        private Dictionary<MenuItem, System.Func<bool>> DetailHandlerItems { get; }
        public MessageDetailsHandler NewDetailsHandler { get; set; }

        /// <summary>
        /// Register a handler item. It'll show in context menu of this message.
        /// </summary>
        public void AddDetailHandlerItem(string itemName, System.EventHandler clickedEventHandler, System.Func<bool> canExecute)
        {
            MenuItem newItem = new MenuItem(itemName);
            newItem.Click += clickedEventHandler;
            this.DetailHandlerItems.Add(newItem, canExecute);
        }
    }
}
