// Written for this build: the message list of the startup-command dialog (not shipped), which the message view shows.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.FenlaRex.StartupCommand.Service
{
    /// <summary>The messages of the last check or run, in the order they were added.</summary>
    public class MessageService
    {
        public ObservableCollection<CmdMessage> Messages { get; } = new ObservableCollection<CmdMessage>();

        public void AddMessage(CmdMessage message)
        {
            if (message != null)
                Messages.Add(message);
        }

        /// <summary>Adds the message, replacing one of the same text (so a repeated check shows it once).</summary>
        public void AddorReplaceMessage(CmdMessage message)
        {
            if (message == null)
                return;
            CmdMessage same = Messages.FirstOrDefault(m => m.Text == message.Text);
            if (same != null)
                Messages[Messages.IndexOf(same)] = message;
            else
                Messages.Add(message);
        }

        public IList<CmdMessage> GetMessages()
        {
            return Messages.ToList();
        }

        public void Clear()
        {
            Messages.Clear();
        }
    }
}
