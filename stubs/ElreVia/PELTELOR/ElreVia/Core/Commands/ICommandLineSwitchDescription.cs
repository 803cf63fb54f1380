// Stand-in of the host (IDE core) type ICommandLineSwitchDescription: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A command line switch: an argument without value (e.g. "--noUI").</summary>
    public interface ICommandLineSwitchDescription : ICommandLineDescription
    {
    }
}
