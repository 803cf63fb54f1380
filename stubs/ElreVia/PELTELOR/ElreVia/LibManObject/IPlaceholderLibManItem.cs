// Stand-in of the host (IDE core) type IPlaceholderLibManItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library reference by placeholder, resolved by the device or the default resolution (implemented by part 180's PlaceholderLibManItem).</summary>
    public interface IPlaceholderLibManItem : ILibManItem
    {
        string PlaceholderName { get; }

        /// <summary>The display name of the library used unless the device resolves the placeholder otherwise.</summary>
        string DefaultResolution { get; set; }

        /// <summary>The library the placeholder resolves to, or null when it can't be resolved.</summary>
        IManagedLibrary EffectiveResolution { get; }
    }
}
