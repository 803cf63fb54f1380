// Stand-in of the host (IDE core) type IToggleCommand: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A command shown with a check mark (a radio mark when RadioCheck).</summary>
    public interface IToggleCommand : IStandardCommand
    {
        bool Checked { get; }

        /// <summary>Whether the command is one of a group of which one is checked.</summary>
        bool RadioCheck { get; }
    }
}
