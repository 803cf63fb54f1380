// Stand-in of the host (IDE core) type ILibManObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject2 : ILibManObject
    {
        /// <summary>A new reference to the managed library with the given display name (not added yet).</summary>
        ILibManItem CreateManagedLibManItem(string stName, long nItemId);
    }
}
