// Stand-in of the host (IDE core) type StringHelper: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Texts shown for states of the program.</summary>
    public static class StringHelper
    {
        /// <summary>The text of an online state: the instance path, or nothing when offline.</summary>
        public static string GetOnlineStateString(Guid onlineApplication, string stInstancePath)
        {
            if (onlineApplication == Guid.Empty)
                return string.Empty;
            return string.IsNullOrEmpty(stInstancePath) ? "(online)" : stInstancePath;
        }
    }
}
