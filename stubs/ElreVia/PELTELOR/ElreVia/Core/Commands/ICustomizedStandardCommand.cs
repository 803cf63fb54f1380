// Stand-in of the host (IDE core) type ICustomizedStandardCommand: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>Marks a customization of one of the host's standard commands (implemented by parts 044, 068, 107, 127, ...).</summary>
    public interface ICustomizedStandardCommand
    {
    }
}
