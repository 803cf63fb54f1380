// Stand-in of the host (IDE core) type IRequiredPlaceholderLibrary: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A required library given by a placeholder (implemented by parts 146/180's RequiredPlaceholderLibrary).</summary>
    public interface IRequiredPlaceholderLibrary : IRequiredLibrary
    {
        string Placeholder { get; }

        /// <summary>The library the placeholder resolves to by default.</summary>
        string DefaultResolution { get; }
    }
}
