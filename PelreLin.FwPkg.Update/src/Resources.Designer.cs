// Written for this build: 053's resource class (its .resx and designer code were not shipped), with the strings and the one
// picture (blank) that the part's code looks up; the texts are this build's own.
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace PelreLin.FwPkg.Update
{
    /// <summary>The strings and pictures of the firmware update plug-in.</summary>
    public class Resources
    {
        static ResourceManager resourceMan;
        static CultureInfo resourceCulture;

        /// <summary>Only the derived spelling <c>Properties.Resources</c> is declared; the members are static.</summary>
        protected Resources()
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("PelreLin.FwPkg.Update.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>The options page's icon (a blank picture).</summary>
        public static Icon Option_Common
        {
            get { return (Icon)ResourceManager.GetObject("Option_Common", resourceCulture); }
        }

        /// <summary>The command's icon (a blank picture).</summary>
        public static Icon FirmwareUpdateIcon
        {
            get { return (Icon)ResourceManager.GetObject("FirmwareUpdateIcon", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The firmware update is in progress. Do you want to cancel it".</summary>
        public static string ASK_FOR_CANCEL
        {
            get { return ResourceManager.GetString("ASK_FOR_CANCEL", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Loads a signed firmware package and downloads it to the cont".</summary>
        public static string Cmd_FirmwareUpdate_Desc
        {
            get { return ResourceManager.GetString("Cmd_FirmwareUpdate_Desc", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Firmware Update".</summary>
        public static string Cmd_FirmwareUpdate_Name
        {
            get { return ResourceManager.GetString("Cmd_FirmwareUpdate_Name", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Extension Download".</summary>
        public static string Cmd_OnlineDownload_Name
        {
            get { return ResourceManager.GetString("Cmd_OnlineDownload_Name", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Update the firmware of the controller".</summary>
        public static string Cmd_ToolTipText
        {
            get { return ResourceManager.GetString("Cmd_ToolTipText", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Select the default folder".</summary>
        public static string DEFAULT_SELECT_PATH
        {
            get { return ResourceManager.GetString("DEFAULT_SELECT_PATH", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The connected device does not match the device of the firmwa".</summary>
        public static string DEVICE_ID_NOT_MATCH
        {
            get { return ResourceManager.GetString("DEVICE_ID_NOT_MATCH", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The application on the controller is running. Stop it and up".</summary>
        public static string DEVICE_IS_RUNNING
        {
            get { return ResourceManager.GetString("DEVICE_IS_RUNNING", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The device is being updated.".</summary>
        public static string DEVICE_IS_UPDATING
        {
            get { return ResourceManager.GetString("DEVICE_IS_UPDATING", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "No gateway is set for the controller.".</summary>
        public static string DEVICE_SCANNER_NO_GATEWAY
        {
            get { return ResourceManager.GetString("DEVICE_SCANNER_NO_GATEWAY", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The device type of the package does not match the selected d".</summary>
        public static string DEVICE_TYPE_NOT_MATCH
        {
            get { return ResourceManager.GetString("DEVICE_TYPE_NOT_MATCH", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The firmware package cannot be opened.".</summary>
        public static string ERROR_CANNOT_OPEN_PACKAGE
        {
            get { return ResourceManager.GetString("ERROR_CANNOT_OPEN_PACKAGE", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The firmware update failed.".</summary>
        public static string ERROR_FAIL_TO_UPDATE
        {
            get { return ResourceManager.GetString("ERROR_FAIL_TO_UPDATE", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The runtime on the controller is not compatible with the fir".</summary>
        public static string ERROR_RUNTIME_NOT_COMPATIBLE
        {
            get { return ResourceManager.GetString("ERROR_RUNTIME_NOT_COMPATIBLE", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The path must not contain spaces.".</summary>
        public static string ERROR_UNSUPPORT_SPACE
        {
            get { return ResourceManager.GetString("ERROR_UNSUPPORT_SPACE", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Preparing the file operation...".</summary>
        public static string FileOperationPreparing
        {
            get { return ResourceManager.GetString("FileOperationPreparing", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The integrity check of the package failed.".</summary>
        public static string INTEGRITY_CHECK_FAILED
        {
            get { return ResourceManager.GetString("INTEGRITY_CHECK_FAILED", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The file hash does not match the manifest.".</summary>
        public static string INTEGRITY_ERROR_HASH
        {
            get { return ResourceManager.GetString("INTEGRITY_ERROR_HASH", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The file is missing from the package.".</summary>
        public static string INTEGRITY_ERROR_MISSING_FILE
        {
            get { return ResourceManager.GetString("INTEGRITY_ERROR_MISSING_FILE", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The package has no root folder.".</summary>
        public static string INTEGRITY_ERROR_ROOT_MISSING
        {
            get { return ResourceManager.GetString("INTEGRITY_ERROR_ROOT_MISSING", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The signature of the manifest is not valid.".</summary>
        public static string INTEGRITY_ERROR_SIGNATURE_FAIL
        {
            get { return ResourceManager.GetString("INTEGRITY_ERROR_SIGNATURE_FAIL", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The package holds a file that the manifest does not list.".</summary>
        public static string INTEGRITY_ERROR_UNKNOW_FILE
        {
            get { return ResourceManager.GetString("INTEGRITY_ERROR_UNKNOW_FILE", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Manifest signature".</summary>
        public static string INTEGRITY_SOURCE_SIGNATURE
        {
            get { return ResourceManager.GetString("INTEGRITY_SOURCE_SIGNATURE", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Loading the package failed.".</summary>
        public static string LOAD_PACKAGE_FAILED
        {
            get { return ResourceManager.GetString("LOAD_PACKAGE_FAILED", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The manifest of the package is corrupted.".</summary>
        public static string MANIFEST_IS_CORRUPTED
        {
            get { return ResourceManager.GetString("MANIFEST_IS_CORRUPTED", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "No package loader fits the version of the package.".</summary>
        public static string NO_MATCH_LOADER
        {
            get { return ResourceManager.GetString("NO_MATCH_LOADER", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The file does not exist.".</summary>
        public static string NoFile
        {
            get { return ResourceManager.GetString("NoFile", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The version of the application on the controller may not fit".</summary>
        public static string ONLINE_APP_VERSION_MAY_ERROR
        {
            get { return ResourceManager.GetString("ONLINE_APP_VERSION_MAY_ERROR", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The scanned device does not match the selected device.".</summary>
        public static string ONLINE_DEVICE_ID_NOT_MATCH
        {
            get { return ResourceManager.GetString("ONLINE_DEVICE_ID_NOT_MATCH", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The version of the online device is not compatible.".</summary>
        public static string ONLINE_DEVICE_VERSION_INCOMPATIBLE
        {
            get { return ResourceManager.GetString("ONLINE_DEVICE_VERSION_INCOMPATIBLE", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Copying the downloaded file failed.".</summary>
        public static string ONLINE_DOWNLOAD_ERROR_FAIL_COPY
        {
            get { return ResourceManager.GetString("ONLINE_DOWNLOAD_ERROR_FAIL_COPY", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Download Extensions".</summary>
        public static string ONLINE_DOWNLOAD_EXTENSION_WINDOW_TITLE
        {
            get { return ResourceManager.GetString("ONLINE_DOWNLOAD_EXTENSION_WINDOW_TITLE", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Download Firmware".</summary>
        public static string ONLINE_DOWNLOAD_FIRMWARE_WINDOW_TITLE
        {
            get { return ResourceManager.GetString("ONLINE_DOWNLOAD_FIRMWARE_WINDOW_TITLE", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "A download is in progress. Close the window and cancel it?".</summary>
        public static string ONLINE_DOWNLOAD_WINDOW_CLOSING_WARNING
        {
            get { return ResourceManager.GetString("ONLINE_DOWNLOAD_WINDOW_CLOSING_WARNING", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The download failed.".</summary>
        public static string ONLINE_DOWNLOAD_WINDOW_DOWNLOAD_FAILED
        {
            get { return ResourceManager.GetString("ONLINE_DOWNLOAD_WINDOW_DOWNLOAD_FAILED", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The file exists already. Overwrite it?".</summary>
        public static string ONLINE_DOWNLOAD_WINDOW_FILE_EXISTS_WARNING
        {
            get { return ResourceManager.GetString("ONLINE_DOWNLOAD_WINDOW_FILE_EXISTS_WARNING", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Online Download".</summary>
        public static string ONLINE_DOWNLOAD_WINDOW_TITLE
        {
            get { return ResourceManager.GetString("ONLINE_DOWNLOAD_WINDOW_TITLE", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Extension download".</summary>
        public static string OPTION_CONTROL_ONLINE_DOWNLOAD_EXTENSION_LABEL
        {
            get { return ResourceManager.GetString("OPTION_CONTROL_ONLINE_DOWNLOAD_EXTENSION_LABEL", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Firmware download".</summary>
        public static string OPTION_CONTROL_ONLINE_DOWNLOAD_LABEL
        {
            get { return ResourceManager.GetString("OPTION_CONTROL_ONLINE_DOWNLOAD_LABEL", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Default folder of firmware packages".</summary>
        public static string OPTION_DEFAULT_DIRECTORY_DESC
        {
            get { return ResourceManager.GetString("OPTION_DEFAULT_DIRECTORY_DESC", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Firmware Update".</summary>
        public static string OPTION_EDITOR_NAME
        {
            get { return ResourceManager.GetString("OPTION_EDITOR_NAME", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Default folder of extension packages".</summary>
        public static string OPTION_EXTENSION_DEFAULT_DIRECTORY_DESC
        {
            get { return ResourceManager.GetString("OPTION_EXTENSION_DEFAULT_DIRECTORY_DESC", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Firmware package".</summary>
        public static string PACKAGE_BROWSER_FILTER_DESC
        {
            get { return ResourceManager.GetString("PACKAGE_BROWSER_FILTER_DESC", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The package is corrupted.".</summary>
        public static string PACKAGE_IS_CORRUPTED
        {
            get { return ResourceManager.GetString("PACKAGE_IS_CORRUPTED", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The package cannot be read.".</summary>
        public static string PARSE_PACKAGE_FAILED
        {
            get { return ResourceManager.GetString("PARSE_PACKAGE_FAILED", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The package is protected by a password.".</summary>
        public static string PASSCORD_REQUIRED
        {
            get { return ResourceManager.GetString("PASSCORD_REQUIRED", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "Firmware Update".</summary>
        public static string PRODUCT_NAME
        {
            get { return ResourceManager.GetString("PRODUCT_NAME", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The firmware of the module was updated.".</summary>
        public static string Prompt_Module_FW_Updated
        {
            get { return ResourceManager.GetString("Prompt_Module_FW_Updated", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The firmware was downloaded. The controller restarts now.".</summary>
        public static string Prompt_WarmReset
        {
            get { return ResourceManager.GetString("Prompt_WarmReset", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The task {0} is missing from the task configuration.".</summary>
        public static string TASK_MISSING_MSG
        {
            get { return ResourceManager.GetString("TASK_MISSING_MSG", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The type of the online device cannot be verified.".</summary>
        public static string VERIFY_ONLINE_DEVICE_TYPE_ERROR
        {
            get { return ResourceManager.GetString("VERIFY_ONLINE_DEVICE_TYPE_ERROR", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The password is not valid.".</summary>
        public static string VERIFY_PWD_WINDOW_INVALID_PWD
        {
            get { return ResourceManager.GetString("VERIFY_PWD_WINDOW_INVALID_PWD", resourceCulture); }
        }

        /// <summary>Looks up a localized string like "The device version has a wrong format.".</summary>
        public static string WRONG_DEVICE_VERSION_FORMAT
        {
            get { return ResourceManager.GetString("WRONG_DEVICE_VERSION_FORMAT", resourceCulture); }
        }
    }
}
