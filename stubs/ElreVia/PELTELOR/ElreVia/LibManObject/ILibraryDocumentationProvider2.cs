// Stand-in of the host (IDE core) type ILibraryDocumentationProvider2: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Face 2 of the library documentation provider. (Members are added as parts need them.)</summary>
    public interface ILibraryDocumentationProvider2 : ILibraryDocumentationProvider
    {
    }
}
