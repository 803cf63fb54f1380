using System.Globalization;
using System.Resources;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>The plug-in's strings and its built-in add-ons profile (Strings.resx).</summary>
    internal class Strings
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("ELREVIA.InstallerIntegration.Strings", typeof(Strings).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string AddOnMissing
        {
            get { return ResourceManager.GetString("AddOnMissing", Culture); }
        }

        internal static string Overshadowed
        {
            get { return ResourceManager.GetString("Overshadowed", Culture); }
        }

        internal static string DowngradeAddOnAction
        {
            get { return ResourceManager.GetString("DowngradeAddOnAction", Culture); }
        }

        internal static string UpdateAddOnAction
        {
            get { return ResourceManager.GetString("UpdateAddOnAction", Culture); }
        }

        internal static string UpdateAddOnActionMatching
        {
            get { return ResourceManager.GetString("UpdateAddOnActionMatching", Culture); }
        }

        internal static string InstallRequiredAddOnsCommand_Name
        {
            get { return ResourceManager.GetString("InstallRequiredAddOnsCommand_Name", Culture); }
        }

        internal static string InstallRequiredAddOnsCommand_Description
        {
            get { return ResourceManager.GetString("InstallRequiredAddOnsCommand_Description", Culture); }
        }

        internal static string InstallerIntegrationCommandCategory_Text
        {
            get { return ResourceManager.GetString("InstallerIntegrationCommandCategory_Text", Culture); }
        }

        internal static string InstallerIntegrationCommandCategory_Description
        {
            get { return ResourceManager.GetString("InstallerIntegrationCommandCategory_Description", Culture); }
        }

        internal static string ProjectInspectionResolvingPlugins
        {
            get { return ResourceManager.GetString("ProjectInspectionResolvingPlugins", Culture); }
        }

        internal static string ProjectInspectionSearchingInstallations
        {
            get { return ResourceManager.GetString("ProjectInspectionSearchingInstallations", Culture); }
        }

        internal static string Header_Installation_Too_Old_2
        {
            get { return ResourceManager.GetString("Header_Installation_Too_Old_2", Culture); }
        }

        internal static string ErrorShadowing
        {
            get { return ResourceManager.GetString("ErrorShadowing", Culture); }
        }

        internal static string SubTitleCreateInstallation
        {
            get { return ResourceManager.GetString("SubTitleCreateInstallation", Culture); }
        }

        internal static string SubTitleInstallingAddOns
        {
            get { return ResourceManager.GetString("SubTitleInstallingAddOns", Culture); }
        }

        internal static string NewInstallationNotSupported
        {
            get { return ResourceManager.GetString("NewInstallationNotSupported", Culture); }
        }

        internal static string InstallingAddOnsNotSupported
        {
            get { return ResourceManager.GetString("InstallingAddOnsNotSupported", Culture); }
        }

        internal static string Required
        {
            get { return ResourceManager.GetString("Required", Culture); }
        }

        internal static string Optional
        {
            get { return ResourceManager.GetString("Optional", Culture); }
        }

        internal static string InstallerFailed
        {
            get { return ResourceManager.GetString("InstallerFailed", Culture); }
        }

        internal static string RequiredAddOnsDialog_Text
        {
            get { return ResourceManager.GetString("RequiredAddOnsDialog_Text", Culture); }
        }

        internal static string RequiredAddOnsDialog_Hint
        {
            get { return ResourceManager.GetString("RequiredAddOnsDialog_Hint", Culture); }
        }

        internal static string RequiredAddOnsDialog_Name
        {
            get { return ResourceManager.GetString("RequiredAddOnsDialog_Name", Culture); }
        }

        internal static string RequiredAddOnsDialog_Version
        {
            get { return ResourceManager.GetString("RequiredAddOnsDialog_Version", Culture); }
        }

        internal static string PromptMissingPlugIns
        {
            get { return ResourceManager.GetString("PromptMissingPlugIns", Culture); }
        }

        internal static string PromptMissingAddOns
        {
            get { return ResourceManager.GetString("PromptMissingAddOns", Culture); }
        }

        /// <summary>The add-ons profile (JSON, see AddOnsProfile) of projects before SP17.</summary>
        internal static byte[] AddOnsProfile
        {
            get { return (byte[])ResourceManager.GetObject("AddOnsProfile", Culture); }
        }
    }
}
