// The safety online plug-in's own code that was not shipped with the part, written for this build.
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>The plug-in's strings (ResourcesSK1.resx).</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class ResourcesSK1
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.SafetyOnline.SK1.ResourcesSK1", typeof(ResourcesSK1).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string GenericCurrent
        {
            get { return ResourceManager.GetString("GenericCurrent", Culture); }
        }

        internal static string GenericDeviceType
        {
            get { return ResourceManager.GetString("GenericDeviceType", Culture); }
        }

        internal static string GenericDeviceObject
        {
            get { return ResourceManager.GetString("GenericDeviceObject", Culture); }
        }

        internal static string GenericNew
        {
            get { return ResourceManager.GetString("GenericNew", Culture); }
        }

        internal static string GenericNodeName
        {
            get { return ResourceManager.GetString("GenericNodeName", Culture); }
        }

        internal static string GenericNodeNameColon
        {
            get { return ResourceManager.GetString("GenericNodeNameColon", Culture); }
        }

        internal static string GenericPassword
        {
            get { return ResourceManager.GetString("GenericPassword", Culture); }
        }

        internal static string GenericPasswordConfirm
        {
            get { return ResourceManager.GetString("GenericPasswordConfirm", Culture); }
        }

        internal static string DialogConnectLabelDeviceIdentification
        {
            get { return ResourceManager.GetString("DialogConnectLabelDeviceIdentification", Culture); }
        }

        internal static string DialogConnectLableConfirmConnectionToPlc
        {
            get { return ResourceManager.GetString("DialogConnectLableConfirmConnectionToPlc", Culture); }
        }

        internal static string DialogConnectTitleConnectToSafetyPlc
        {
            get { return ResourceManager.GetString("DialogConnectTitleConnectToSafetyPlc", Culture); }
        }

        internal static string DialogPasswordDescription
        {
            get { return ResourceManager.GetString("DialogPasswordDescription", Culture); }
        }

        internal static string DialogPasswordTitle
        {
            get { return ResourceManager.GetString("DialogPasswordTitle", Culture); }
        }
    
        internal static string DialogPinInfoTitle
        {
            get { return ResourceManager.GetString("DialogPinInfoTitle", Culture); }
        }

        internal static string DialogPinInfoDescription
        {
            get { return ResourceManager.GetString("DialogPinInfoDescription", Culture); }
        }

        internal static string GenericApplicationColon
        {
            get { return ResourceManager.GetString("GenericApplicationColon", Culture); }
        }

        internal static string GenericPinCrcColon
        {
            get { return ResourceManager.GetString("GenericPinCrcColon", Culture); }
        }

        internal static string PromptLogIntoNew
        {
            get { return ResourceManager.GetString("PromptLogIntoNew", Culture); }
        }

        internal static string PromptLogIntoOther
        {
            get { return ResourceManager.GetString("PromptLogIntoOther", Culture); }
        }

        internal static string PromptLogIntoModified
        {
            get { return ResourceManager.GetString("PromptLogIntoModified", Culture); }
        }
    }
}
