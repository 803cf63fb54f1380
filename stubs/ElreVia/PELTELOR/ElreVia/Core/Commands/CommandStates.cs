// Stand-in of the host (IDE core) type CommandStates: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>
    /// Whether a command is enabled and shown. Some parts (command customizations) ask any ICommand for
    /// them; ICommand has implementers in the repository without them (tests' commands), so they are
    /// extension members that ask the command as IStandardCommand (or as IListCommand). A command that is
    /// neither is enabled and shown.
    /// </summary>
    public static class CommandStates
    {
        extension(ICommand command)
        {
            public bool Enabled
            {
                get { return (command as IStandardCommand)?.Enabled ?? (command as IListCommand)?.Enabled ?? true; }
            }

            public bool IsVisible(bool bContextMenu)
            {
                return (command as IStandardCommand)?.IsVisible(bContextMenu) ?? (command as IListCommand)?.IsVisible(bContextMenu) ?? true;
            }
        }
    }
}
