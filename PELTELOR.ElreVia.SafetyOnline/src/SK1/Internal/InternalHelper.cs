// The safety online plug-in's own code that was not shipped with the part, written for this build.
using System.Linq;

namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
    /// <summary>Small helpers of the safety online plug-in.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class InternalHelper
    {
        /// <summary>Fills the branches that the coding rules require to be written out; does nothing.</summary>
        internal static void DoNothingButRespectCodingRules()
        {
        }

        /// <summary>
        /// Whether the text (a node name or device identification) holds only characters a safety device takes:
        /// ASCII letters and digits, '_', '-' and '.'.
        /// </summary>
        internal static bool CheckTextForValidCharacters(string stText)
        {
            return stText.All(c => (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_' || c == '-' || c == '.');
        }
    }
}
