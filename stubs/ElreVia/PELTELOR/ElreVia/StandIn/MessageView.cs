// Stand-in of the host (IDE core) message view: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The message view: a list of the messages added to the message store while it is open.</summary>
    public class MessageView : ListBox, IView
    {
        readonly IMessageStorage _storage = ComponentManager.Singleton.TryGetSystemInstance<IMessageStorage>();

        public MessageView()
        {
            IntegralHeight = false;
            BackColor = System.Drawing.SystemColors.Window;
            if (_storage != null)
                _storage.MessageAdded += OnMessageAdded;
        }

        /// <summary>A message as the view lists it: category, severity and text.</summary>
        internal static string Text(IMessageCategory category, IMessage message)
        {
            return string.Format("{0}: {1}: {2}", MainWindow.SafeGet(() => category.Text, ""), message.Severity, message.Text);
        }

        void OnMessageAdded(IMessageCategory category, IMessage message)
        {
            if (IsDisposed)
                return;
            string text = Text(category, message);
            if (InvokeRequired)
                BeginInvoke(new Action(() => Items.Add(text)));
            else
                Items.Add(text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _storage != null)
                _storage.MessageAdded -= OnMessageAdded;
            base.Dispose(disposing);
        }
    }
}
