// Stand-in of the host (IDE core) type ILibraryLoader3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Face 3 of the library loader (implemented by part 146's LibraryLoader). (Members are added as parts need them.)</summary>
    public interface ILibraryLoader3 : ILibraryLoader2
    {
        /// <summary>Splits a library display name "Title, Version (Company)"; false when it is not one (035 calls it here).</summary>
        bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany);
    }
}
