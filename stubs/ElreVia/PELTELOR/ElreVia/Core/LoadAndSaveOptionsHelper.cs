// Stand-in of the host (IDE core) type LoadAndSaveOptionsHelper: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The load and save options of the program.</summary>
    public static class LoadAndSaveOptionsHelper
    {
        /// <summary>Whether the language models of libraries are loaded in the background; the stand-in loads in the foreground.</summary>
        public static bool EnableBackgroundLoading
        {
            get { return false; }
        }
    }
}
