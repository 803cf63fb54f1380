// Stand-in of the host (IDE core) type IIsTightCommandCustomization: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>Marks a customization of a standard command that stays bound to that command.</summary>
    public interface IIsTightCommandCustomization
    {
    }
}
