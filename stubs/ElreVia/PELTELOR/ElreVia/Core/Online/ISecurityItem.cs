// Stand-in of the host (IDE core) type ISecurityItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An item of a controller's security settings.</summary>
    public interface ISecurityItem
    {
        string Name { get; }

        /// <summary>The text that explains the item.</summary>
        string Description { get; }
    }
}
