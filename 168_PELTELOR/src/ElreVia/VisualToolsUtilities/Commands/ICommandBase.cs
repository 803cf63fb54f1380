// Missing code of the VisualTools family (not shipped with this part), written for this build.
namespace PELTELOR.ElreVia.VisualToolsUtilities.Commands
{
    /// <summary>A command of a standalone editor, listed in its main window.</summary>
    public interface ICommandBase
    {
        string Name { get; }

        void Execute();
    }
}
