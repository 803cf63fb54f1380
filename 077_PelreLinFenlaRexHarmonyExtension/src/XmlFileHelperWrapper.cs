/*
 * Reads HasIdentificationReg134 and IdentificationAdo from the wrapped helper by reflection on
 * each access; IdentificationAdo is null when the property value is null.
 */
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatSlaveEditorPagePatch
{
    internal class XmlFileHelperWrapper
    {
        internal XmlFileHelperWrapper(object xmlHelper)
        {
            XmlHelper = xmlHelper;
        }

        private object XmlHelper { get; }

        internal bool HasIdentificationReg134 => (bool)Reflection.GetProperty(XmlHelper, "HasIdentificationReg134");

        internal string IdentificationAdo => Reflection.GetProperty(XmlHelper, "IdentificationAdo")?.ToString();
    }
}
