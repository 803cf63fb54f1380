// Stand-in of the host (IDE core) type IPlaceholderLibManItem4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A reference to a library through a placeholder, face 4. Implemented by parts (180's PlaceholderLibManItem).</summary>
    public interface IPlaceholderLibManItem4 : IPlaceholderLibManItem3
    {

        /// <summary>Whether the resolution comes from a redirection.</summary>
        bool RedirectedResolution { get; }
    }
}
