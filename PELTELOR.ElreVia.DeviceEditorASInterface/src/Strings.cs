// Written for this build: the plug-in's string resources (not shipped); the texts, this build's wording, are in Strings.resx.
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorASInterface
{
    internal static class Strings
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceEditorASInterface.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        static string Get(string stName)
        {
            return ResourceManager.GetString(stName, Culture ?? CultureInfo.CurrentUICulture);
        }

        internal static string ASiMasterConfigPageName { get { return Get("ASiMasterConfigPageName"); } }

        internal static string ASiSlaveConfigPageName { get { return Get("ASiSlaveConfigPageName"); } }

        internal static string AddressNALabel { get { return Get("AddressNALabel"); } }

        internal static string AddressUsedLabel { get { return Get("AddressUsedLabel"); } }

        internal static string ErrorAddressingMode { get { return Get("ErrorAddressingMode"); } }

        internal static string ErrorConnectTarget { get { return Get("ErrorConnectTarget"); } }

        internal static string ErrorDeviceConnection { get { return Get("ErrorDeviceConnection"); } }

        internal static string ErrorDuplicateAddress { get { return Get("ErrorDuplicateAddress"); } }

        internal static string ErrorInvalidAddress { get { return Get("ErrorInvalidAddress"); } }

        internal static string ErrorNoFreeAddresses { get { return Get("ErrorNoFreeAddresses"); } }

        internal static string ErrorSlaveProfileNotSupported { get { return Get("ErrorSlaveProfileNotSupported"); } }

        internal static string ScanASiCommandName { get { return Get("ScanASiCommandName"); } }

        internal static string UnexpectedError { get { return Get("UnexpectedError"); } }

        internal static string UnusedBit { get { return Get("UnusedBit"); } }

        internal static string WarningScanConfigMismatch { get { return Get("WarningScanConfigMismatch"); } }

        internal static string paramBitText { get { return Get("paramBitText"); } }

        internal static string ErrorValueNotInRange { get { return Get("ErrorValueNotInRange"); } }

        internal static string DefaultASiSlaveName { get { return Get("DefaultASiSlaveName"); } }

        internal static string hex00 { get { return Get("hex00"); } }

        internal static string hex01 { get { return Get("hex01"); } }

        internal static string hex02 { get { return Get("hex02"); } }

        internal static string hex03 { get { return Get("hex03"); } }

        internal static string hex04 { get { return Get("hex04"); } }

        internal static string hex05 { get { return Get("hex05"); } }

        internal static string hex06 { get { return Get("hex06"); } }

        internal static string hex07 { get { return Get("hex07"); } }

        internal static string hex08 { get { return Get("hex08"); } }

        internal static string hex09 { get { return Get("hex09"); } }

        internal static string hex0A { get { return Get("hex0A"); } }

        internal static string hex0B { get { return Get("hex0B"); } }

        internal static string hex0C { get { return Get("hex0C"); } }

        internal static string hex0D { get { return Get("hex0D"); } }

        internal static string hex0E { get { return Get("hex0E"); } }

        internal static string hex0F { get { return Get("hex0F"); } }

        internal static string mode00 { get { return Get("mode00"); } }

        internal static string mode01 { get { return Get("mode01"); } }

        internal static string mode02 { get { return Get("mode02"); } }

        internal static string mode03 { get { return Get("mode03"); } }

        internal static string mode04 { get { return Get("mode04"); } }

        internal static string mode05 { get { return Get("mode05"); } }

        internal static string mode06 { get { return Get("mode06"); } }

        internal static string mode07 { get { return Get("mode07"); } }

        internal static string mode08 { get { return Get("mode08"); } }

        internal static string mode09 { get { return Get("mode09"); } }

        internal static string mode0A { get { return Get("mode0A"); } }

        internal static string mode0B { get { return Get("mode0B"); } }

        internal static string mode0C { get { return Get("mode0C"); } }

        internal static string mode0D { get { return Get("mode0D"); } }

        internal static string mode0E { get { return Get("mode0E"); } }

        internal static string mode0F { get { return Get("mode0F"); } }
    }
}
