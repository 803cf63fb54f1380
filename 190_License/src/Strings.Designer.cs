// Resource class of this part (not shipped), written for this build with the names the part looks up; the .resx beside it holds them.
namespace License
{
    /// <summary>The strings of the licence command and dialog.</summary>
    internal class Strings
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("License.Strings", typeof(Strings).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string LicenseCommand_Caption
        {
            get { return ResourceManager.GetString("LicenseCommand_Caption", Culture); }
        }

        internal static string LicenseCommand_Description
        {
            get { return ResourceManager.GetString("LicenseCommand_Description", Culture); }
        }

        internal static string LicenseForm_OpenedProject
        {
            get { return ResourceManager.GetString("LicenseForm_OpenedProject", Culture); }
        }

        internal static string LicenseForm_LicenseUpdateError
        {
            get { return ResourceManager.GetString("LicenseForm_LicenseUpdateError", Culture); }
        }

        internal static string LicenseForm_InvalidLicense
        {
            get { return ResourceManager.GetString("LicenseForm_InvalidLicense", Culture); }
        }

        internal static string LicenseForm_KeyValidateNoExpiration
        {
            get { return ResourceManager.GetString("LicenseForm_KeyValidateNoExpiration", Culture); }
        }

        internal static string LicenseForm_KeyValidate
        {
            get { return ResourceManager.GetString("LicenseForm_KeyValidate", Culture); }
        }

        internal static string LicenseForm_NoLicenseToRemove
        {
            get { return ResourceManager.GetString("LicenseForm_NoLicenseToRemove", Culture); }
        }

        internal static string LicenseForm_RemoveLicenseQuestion
        {
            get { return ResourceManager.GetString("LicenseForm_RemoveLicenseQuestion", Culture); }
        }

        internal static string LicenseForm_LicenseRemovalError
        {
            get { return ResourceManager.GetString("LicenseForm_LicenseRemovalError", Culture); }
        }

        internal static string LicenseForm_SuccessfullyRemovedLicense
        {
            get { return ResourceManager.GetString("LicenseForm_SuccessfullyRemovedLicense", Culture); }
        }    }
}
