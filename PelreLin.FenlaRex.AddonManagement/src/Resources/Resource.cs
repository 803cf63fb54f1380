// Resource class of part 032; its generated code was not shipped. Written for this build (the strings the commands
// and the add-on hub look up; the icons are blank placeholders in Resource.resx).
namespace PelreLin.FenlaRex.AddonManagement.Resources
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>The strings and icons of the add-on commands, and the folder of the add-ons.</summary>
    internal class Resource
    {
        static ResourceManager s_resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceMan ?? (s_resourceMan = new ResourceManager("PelreLin.FenlaRex.AddonManagement.Resources.Resource", typeof(Resource).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string COMMON_PATH => ResourceManager.GetString("COMMON_PATH", Culture);

        internal static string ADDONS_PATH => ResourceManager.GetString("ADDONS_PATH", Culture);

        internal static string DIA_TOOLBOX_NAME => ResourceManager.GetString("DIA_TOOLBOX_NAME", Culture);

        internal static string RATE_PRODUCT_COMMAND_NAME => ResourceManager.GetString("RATE_PRODUCT_COMMAND_NAME", Culture);

        internal static string USER_MANAGEMENT_CATEGORY => ResourceManager.GetString("USER_MANAGEMENT_CATEGORY", Culture);

        internal static string USER_MANAGEMENT_CATEGORY_DESCRIPTION => ResourceManager.GetString("USER_MANAGEMENT_CATEGORY_DESCRIPTION", Culture);

        internal static string ACCOUNT_STATUS_COMMAND_NAME => ResourceManager.GetString("ACCOUNT_STATUS_COMMAND_NAME", Culture);

        internal static string ACCOUNT_LOGOUT_MENU_ITEM => ResourceManager.GetString("ACCOUNT_LOGOUT_MENU_ITEM", Culture);

        internal static string ACCOUNT_STATUS_COMMAND_TOOLTIP => ResourceManager.GetString("ACCOUNT_STATUS_COMMAND_TOOLTIP", Culture);

        internal static string ACCOUNT_LOGIN_COMMAND_NAME => ResourceManager.GetString("ACCOUNT_LOGIN_COMMAND_NAME", Culture);

        internal static string ACCOUNT_LOGIN_COMMAND_TOOLTIP => ResourceManager.GetString("ACCOUNT_LOGIN_COMMAND_TOOLTIP", Culture);

        internal static string LOGIN_FAILED_MESSAGE => ResourceManager.GetString("LOGIN_FAILED_MESSAGE", Culture);

        internal static string LOGIN_FAILED_DIALOG_CAPTION => ResourceManager.GetString("LOGIN_FAILED_DIALOG_CAPTION", Culture);

        internal static string RATE_FAILED => ResourceManager.GetString("RATE_FAILED", Culture);

        internal static string DIADESIGNER_AX_TITLE => ResourceManager.GetString("DIADESIGNER_AX_TITLE", Culture);

        internal static Icon toolbox => (Icon)ResourceManager.GetObject("toolbox", Culture);

        internal static Icon feedback => (Icon)ResourceManager.GetObject("feedback", Culture);

        internal static Icon signin => (Icon)ResourceManager.GetObject("signin", Culture);

        internal static Icon account => (Icon)ResourceManager.GetObject("account", Culture);
    }
}
