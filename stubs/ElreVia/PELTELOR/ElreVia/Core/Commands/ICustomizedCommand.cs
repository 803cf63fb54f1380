// Stand-in of the host (IDE core) type ICustomizedCommand : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A command that a vendor's customization adds to the program.</summary>
    public interface ICustomizedCommand
    {
    }
}
