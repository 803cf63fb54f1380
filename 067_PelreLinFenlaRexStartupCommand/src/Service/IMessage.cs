/*
 * Read-only message with severity, text, solution and owning command.
 */
namespace PelreLin.FenlaRex.StartupCommand.Service
{
    interface IMessage
    {
        string Index { get; set; }

        Severity Severity { get; }

        string Text { get; }

        string Solution { get; }

        string CommandName { get; }
    }
}
