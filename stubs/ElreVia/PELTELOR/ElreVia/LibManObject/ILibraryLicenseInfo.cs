// Stand-in of the host (IDE core) type ILibraryLicenseInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The licence a library requires (implemented by parts 146/180's licence infos).</summary>
    public interface ILibraryLicenseInfo
    {
        /// <summary>Whether the licence is present.</summary>
        bool CheckLicense();

        /// <summary>What the licence is, for the user.</summary>
        string DetailsText { get; }

        /// <summary>The text shown when the licence is missing.</summary>
        string NoLicenseText { get; }
    }
}
