// Stand-in of the host (IDE core) type ILibraryPlaceholderResolution: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Resolves a placeholder library to a library (implemented by part 180's PlaceholderResolution).</summary>
    public interface ILibraryPlaceholderResolution
    {
        /// <summary>The display name the placeholder resolves to for the device's target settings (null: no device), or null.</summary>
        string ResolvePlaceholder(ITargetSettings tarset, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace);
    }
}
