// Stand-in of the host (IDE core) type IPlaceholderLibManItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library reference by placeholder, resolved by the device or the default resolution.</summary>
    public interface IPlaceholderLibManItem : ILibManItem
    {
        /// <summary>The display name of the library used unless the device resolves the placeholder otherwise.</summary>
        string DefaultResolution { get; }

        /// <summary>The library the placeholder resolves to, or null when it can't be resolved.</summary>
        IManagedLibrary EffectiveResolution { get; }
    }
}
