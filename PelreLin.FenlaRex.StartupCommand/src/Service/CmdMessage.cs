// Written for this build: a message of the startup-command dialog (not shipped): what a command's check or run reports.
namespace PelreLin.FenlaRex.StartupCommand.Service
{
    /// <summary>A message about a command: its severity, text, suggested solution, the line of the command and its name.</summary>
    public class CmdMessage : IMessage
    {
        public CmdMessage(Severity severity, string text, string solution, string commandName)
            : this(severity, text, solution, string.Empty, commandName)
        {
        }

        public CmdMessage(Severity severity, string text, string solution, string index, string commandName)
        {
            Severity = severity;
            Text = text ?? string.Empty;
            Solution = solution ?? string.Empty;
            Index = index ?? string.Empty;
            CommandName = commandName ?? string.Empty;
        }

        public string Index { get; set; }

        public Severity Severity { get; }

        public string Text { get; }

        public string Solution { get; }

        public string CommandName { get; }
    }
}
