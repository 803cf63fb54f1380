// Stand-in of the host (IDE core) type IExtendedLibManItemAttributes3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Flags of a library reference, face 3.</summary>
    public interface IExtendedLibManItemAttributes3 : IExtendedLibManItemAttributes2
    {
        /// <summary>Whether all of the library's content is linked into the application, used or not.</summary>
        bool LinkAllContent { get; set; }
    }
}
