// Stand-in of the host (IDE core) type ICustomItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A custom (vendor-specific) XML item of a device or connector.</summary>
    public interface ICustomItem
    {
        /// <summary>The name of the item (the name of its XML element).</summary>
        string Name { get; }

        /// <summary>The item as XML text (its element with what it holds).</summary>
        string Data { get; }
    }
}
