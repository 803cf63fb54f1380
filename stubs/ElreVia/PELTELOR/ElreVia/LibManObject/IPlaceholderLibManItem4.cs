// Stand-in of the host (IDE core) type IPlaceholderLibManItem4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A reference to a library through a placeholder. Implemented by parts (180's PlaceholderLibManItem): members added here must be there too.</summary>
    public interface IPlaceholderLibManItem4 : ILibManItem
    {
        string PlaceholderName { get; }
    }
}
