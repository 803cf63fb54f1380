// Stand-in of the host (IDE core) type ILibManObject5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// The library manager object with its references by id and its placeholder redirections. Implemented by
    /// parts (180's LibManObject): members added here must be there too.
    /// </summary>
    public interface ILibManObject5 : ILibManObject
    {
        /// <summary>The reference with the id, among the references and the libraries they depend on; null when none has it.</summary>
        ILibManItem Find(long nItemId);

        IPlaceholderRedirection PlaceholderRedirection { get; }

        /// <summary>A new placeholder reference (not yet added); nItemId -1 gives it a new id.</summary>
        ILibManItem CreatePlaceholderLibManItem(string stPlaceholderName, string stDefaultResolution, long nItemId = -1);
    }
}
