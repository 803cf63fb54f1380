// Stand-in of the host (IDE core) type LibraryLoader: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The library loader of the stand-in host (a system instance): it only parses library display names. (The real
    /// one, parts 146/180, is not in the build.)
    /// </summary>
    [TypeGuid("{5A0C7E31-9B4D-4F62-8E17-2C6D3B9A4F08}")]
    [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader")]
    public class LibraryLoader : ILibraryLoader, IDisplayNameParser
    {
        /// <summary>Splits "Title, Version (Company)"; false when the title or the version is blank.</summary>
        public bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany)
        {
            stTitle = stVersion = stCompany = null;
            if (stDisplayName == null)
                return false;
            int comma = stDisplayName.IndexOf(',');
            if (comma < 0)
                return false;
            int open = stDisplayName.IndexOf('(', comma + 1);
            int close = open < 0 ? -1 : stDisplayName.IndexOf(')', open + 1);
            string title = stDisplayName.Substring(0, comma);
            string version = (open < 0 ? stDisplayName.Substring(comma + 1) : stDisplayName.Substring(comma + 1, open - comma - 1)).Trim();
            string company = open < 0 ? string.Empty : (close < 0 ? stDisplayName.Substring(open + 1) : stDisplayName.Substring(open + 1, close - open - 1));
            if (title.Trim().Length == 0 || version.Length == 0)
                return false;
            stTitle = title;
            stVersion = version;
            stCompany = company;
            return true;
        }
    }
}
