// The piece of part 172's TokenMarker patch that the repository does not hold: the Harmony prefix of the host's
// TokenMarker.BeforeUserInput named by the class's patch attribute (the class holds the expansion it runs,
// FormatTabKeyIntelligentInput, but no patch method). Written for this build, compiled into 172.
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.HarmonyExtension.IntelligentInputPatch
{
    public static partial class TokenMarker
    {
        /// <summary>
        /// The Tab key after a key such as IF replaces the key by its formatted statement; the key is then
        /// handled (the host inserts no tab). Any other input, or a key without a template, is left to the host.
        /// </summary>
        private static bool Prefix(object __instance, SynEdControl syned, char ch, ref bool __result)
        {
            if (ch != '\t')
                return true;
            _synEdControl = syned;
            _textEditor = Reflection.GetPrivateFieldValue(__instance, "_textEditor") as IEditor;
            if (!FormatTabKeyIntelligentInput())
                return true;
            __result = true;
            return false;
        }
    }
}
