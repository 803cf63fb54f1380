// Stand-in of the host (IDE core) type IDisplayNameParser: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Splits a library display name ("Title, Version (Company)") into its parts.</summary>
    public interface IDisplayNameParser
    {
        /// <summary>False when the display name has not that form.</summary>
        bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany);
    }
}
