// Missing code of part 071 (Dnp3.Client: the part's strings), written for this build with only the strings that the
// part's classes in the build use; not the vendor's own file. The texts are in Strings.resx beside it.
using System.Globalization;
using System.Resources;

namespace Dnp3.Client
{
    internal static class Strings
    {
        static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                    _resourceManager = new ResourceManager("Dnp3.Client.Strings", typeof(Strings).Assembly);
                return _resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string TerminalGeneralParameters_PageName
        {
            get { return ResourceManager.GetString("TerminalGeneralParameters_PageName", Culture); }
        }
    

        internal static string Dnp3Qualifier_Range
        {
            get { return ResourceManager.GetString("Dnp3Qualifier_Range", Culture); }
        }

        internal static string Dnp3Qualifier_All
        {
            get { return ResourceManager.GetString("Dnp3Qualifier_All", Culture); }
        }

        internal static string Dnp3Qualifier_Count
        {
            get { return ResourceManager.GetString("Dnp3Qualifier_Count", Culture); }
        }

        internal static string OutstationMappingBinding_Size
        {
            get { return ResourceManager.GetString("OutstationMappingBinding_Size", Culture); }
        }

        internal static string OutstationMappingBinding_Range
        {
            get { return ResourceManager.GetString("OutstationMappingBinding_Range", Culture); }
        }

        internal static string QualifierVerifier_FullMessage
        {
            get { return ResourceManager.GetString("QualifierVerifier_FullMessage", Culture); }
        }

        internal static string QualifierVerifier_ShortMessage
        {
            get { return ResourceManager.GetString("QualifierVerifier_ShortMessage", Culture); }
        }

        internal static string RangeStopVerifier_Message
        {
            get { return ResourceManager.GetString("RangeStopVerifier_Message", Culture); }
        }

        internal static string StaticObjectVerifierAttribute_DnpIsNotFromLib
        {
            get { return ResourceManager.GetString("StaticObjectVerifierAttribute_DnpIsNotFromLib", Culture); }
        }

        internal static string StaticObjectVerifier_FullMessage
        {
            get { return ResourceManager.GetString("StaticObjectVerifier_FullMessage", Culture); }
        }

        internal static string StaticObjectVerifier_ShortMessage
        {
            get { return ResourceManager.GetString("StaticObjectVerifier_ShortMessage", Culture); }
        }
    }
}
