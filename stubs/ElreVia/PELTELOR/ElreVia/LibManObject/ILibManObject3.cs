// Stand-in of the host (IDE core) type ILibManObject3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject3 : ILibManObject2
    {
        /// <summary>A new placeholder reference with its default resolution (not added yet).</summary>
        ILibManItem CreatePlaceholderLibManItem(string stPlaceholderName, string stDefaultResolution, long nItemId);
    }
}
