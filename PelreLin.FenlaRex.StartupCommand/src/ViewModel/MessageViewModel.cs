// Written for this build: the view model of the message view of the startup-command dialog (not shipped).
using PelreLin.FenlaRex.StartupCommand.Service;

namespace PelreLin.FenlaRex.StartupCommand.ViewModel
{
    public class MessageViewModel
    {
        public MessageService MessageService { get; } = new MessageService();
    }
}
