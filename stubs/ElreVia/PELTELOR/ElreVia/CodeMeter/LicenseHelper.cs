// Stand-in of the host (IDE core) type LicenseHelper: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>Helpers of the licence activation.</summary>
    public static class LicenseHelper
    {
        /// <summary>The file name in the temporary folder.</summary>
        public static string GetTemporaryAbsoluteFilename(string stFileName)
        {
            return Path.Combine(Path.GetTempPath(), stFileName);
        }
    }
}
