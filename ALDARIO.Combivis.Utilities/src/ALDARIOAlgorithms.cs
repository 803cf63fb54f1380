// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: small text helpers.
using System;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Small text helpers of the ALDARIO plug-ins.</summary>
    public static class ALDARIOAlgorithms
    {
        /// <summary>The text with the current time in front, e.g. "14:03:59: Update finished".</summary>
        public static string ExpandStringByHeadingNowTimeStamp(string text)
        {
            return DateTime.Now.ToString("HH:mm:ss") + ": " + text;
        }
    }
}
