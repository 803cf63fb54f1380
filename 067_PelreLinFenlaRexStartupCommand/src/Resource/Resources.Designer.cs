namespace PelreLin.FenlaRex.StartupCommand.Resource
{

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelreLin.FenlaRex.StartupCommand.Resource.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string ADD_RESTORE_APPLICATION_MESSAGEBOX_KEY
        {
            get
            {
                return ResourceManager.GetString("ADD_RESTORE_APPLICATION_MESSAGEBOX_KEY", resourceCulture);
            }
        }
        public static string ADDITIONAL_FILES_BUTTON
        {
            get
            {
                return ResourceManager.GetString("ADDITIONAL_FILES_BUTTON", resourceCulture);
            }
        }
        public static string APPEND_COMMAND
        {
            get
            {
                return ResourceManager.GetString("APPEND_COMMAND", resourceCulture);
            }
        }

        public static string BACKUP_APPLICATION_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("BACKUP_APPLICATION_DESCRIPTION", resourceCulture);
            }
        }
        public static string BACKUP_APPLICATION_DISPLAYNAME
        {
            get
            {
                return ResourceManager.GetString("BACKUP_APPLICATION_DISPLAYNAME", resourceCulture);
            }
        }
        public static string BACKUP_LOG_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("BACKUP_LOG_DESCRIPTION", resourceCulture);
            }
        }
        public static string BACKUP_LOG_DISPLAYNAME
        {
            get
            {
                return ResourceManager.GetString("BACKUP_LOG_DISPLAYNAME", resourceCulture);
            }
        }

        public static string BACKUP_SOURCE_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("BACKUP_SOURCE_DESCRIPTION", resourceCulture);
            }
        }
        public static string BACKUP_SOURCE_DISPLAYNAME
        {
            get
            {
                return ResourceManager.GetString("BACKUP_SOURCE_DISPLAYNAME", resourceCulture);
            }
        }

        public static string BUTTON_TOOLTIP_COMMAND
        {
            get
            {
                return ResourceManager.GetString("BUTTON_TOOLTIP_COMMAND", resourceCulture);
            }
        }
        public static string BUTTON_TOOLTIP_DELETE
        {
            get
            {
                return ResourceManager.GetString("BUTTON_TOOLTIP_DELETE", resourceCulture);
            }
        }
        public static string BUTTON_TOOLTIP_MOVEDOWN
        {
            get
            {
                return ResourceManager.GetString("BUTTON_TOOLTIP_MOVEDOWN", resourceCulture);
            }
        }
        public static string BUTTON_TOOLTIP_MOVETOBUTTOM
        {
            get
            {
                return ResourceManager.GetString("BUTTON_TOOLTIP_MOVETOBUTTOM", resourceCulture);
            }
        }
        public static string BUTTON_TOOLTIP_MOVETOTOP
        {
            get
            {
                return ResourceManager.GetString("BUTTON_TOOLTIP_MOVETOTOP", resourceCulture);
            }
        }
        public static string BUTTON_TOOLTIP_MOVEUP
        {
            get
            {
                return ResourceManager.GetString("BUTTON_TOOLTIP_MOVEUP", resourceCulture);
            }
        }
        public static string BUTTON_TOOLTIP_OPEN
        {
            get
            {
                return ResourceManager.GetString("BUTTON_TOOLTIP_OPEN", resourceCulture);
            }
        }
        public static string BUTTON_TOOLTIP_SAVE
        {
            get
            {
                return ResourceManager.GetString("BUTTON_TOOLTIP_SAVE", resourceCulture);
            }
        }
        public static string BUTTON_TOOLTIP_TEMPLATE
        {
            get
            {
                return ResourceManager.GetString("BUTTON_TOOLTIP_TEMPLATE", resourceCulture);
            }
        }

        public static string CANCEL_BUTTON
        {
            get
            {
                return ResourceManager.GetString("CANCEL_BUTTON", resourceCulture);
            }
        }
        public static string CMD_STARTUP_CMD_DESC
        {
            get
            {
                return ResourceManager.GetString("CMD_STARTUP_CMD_DESC", resourceCulture);
            }
        }
        public static string CMD_STARTUP_CMD_NAME
        {
            get
            {
                return ResourceManager.GetString("CMD_STARTUP_CMD_NAME", resourceCulture);
            }
        }
        public static string CMD_STARTUP_CMD_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("CMD_STARTUP_CMD_TOOLTIP", resourceCulture);
            }
        }
        public static string COLUMN_HEADER_COMMAND
        {
            get
            {
                return ResourceManager.GetString("COLUMN_HEADER_COMMAND", resourceCulture);
            }
        }
        public static string COLUMN_HEADER_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("COLUMN_HEADER_DESCRIPTION", resourceCulture);
            }
        }
        public static string COLUMN_HEADER_EXE_TIMES
        {
            get
            {
                return ResourceManager.GetString("COLUMN_HEADER_EXE_TIMES", resourceCulture);
            }
        }
        public static string COLUMN_HEADER_EXIT
        {
            get
            {
                return ResourceManager.GetString("COLUMN_HEADER_EXIT", resourceCulture);
            }
        }
        public static string COLUMN_HEADER_INDEX
        {
            get
            {
                return ResourceManager.GetString("COLUMN_HEADER_INDEX", resourceCulture);
            }
        }
        public static string COLUMN_HEADER_KEEP
        {
            get
            {
                return ResourceManager.GetString("COLUMN_HEADER_KEEP", resourceCulture);
            }
        }
        public static string COLUMN_HEADER_PROTECT
        {
            get
            {
                return ResourceManager.GetString("COLUMN_HEADER_PROTECT", resourceCulture);
            }
        }
        public static string COLUMN_HEADER_SETTING
        {
            get
            {
                return ResourceManager.GetString("COLUMN_HEADER_SETTING", resourceCulture);
            }
        }
        public static string COMMAND_TITLE
        {
            get
            {
                return ResourceManager.GetString("COMMAND_TITLE", resourceCulture);
            }
        }

        public static string DELETE_SPECIFIC_FOLDER
        {
            get
            {
                return ResourceManager.GetString("DELETE_SPECIFIC_FOLDER", resourceCulture);
            }
        }
        public static string DETAILS_TILTE
        {
            get
            {
                return ResourceManager.GetString("DETAILS_TILTE", resourceCulture);
            }
        }
        public static string DEVICE_NOT_FOUND_MSGBOX
        {
            get
            {
                return ResourceManager.GetString("DEVICE_NOT_FOUND_MSGBOX", resourceCulture);
            }
        }
        public static string DISABLE_COMMAND_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("DISABLE_COMMAND_TOOLTIP", resourceCulture);
            }
        }
        public static string DISK_INFO_TEXT
        {
            get
            {
                return ResourceManager.GetString("DISK_INFO_TEXT", resourceCulture);
            }
        }
        public static string DISK_SPACE_FORMAT
        {
            get
            {
                return ResourceManager.GetString("DISK_SPACE_FORMAT", resourceCulture);
            }
        }
        public static string DISKNAME_FORMAT
        {
            get
            {
                return ResourceManager.GetString("DISKNAME_FORMAT", resourceCulture);
            }
        }

        public static string EXCEPTION_DIRECTORY_UNAUTHORIZED
        {
            get
            {
                return ResourceManager.GetString("EXCEPTION_DIRECTORY_UNAUTHORIZED", resourceCulture);
            }
        }
        public static string EXCEPTION_PATH_TOO_LONG
        {
            get
            {
                return ResourceManager.GetString("EXCEPTION_PATH_TOO_LONG", resourceCulture);
            }
        }
        public static string EXE_TIME_ERROR
        {
            get
            {
                return ResourceManager.GetString("EXE_TIME_ERROR", resourceCulture);
            }
        }
        public static string EXE_TIMES_VALIDATE_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("EXE_TIMES_VALIDATE_TOOLTIP", resourceCulture);
            }
        }
        public static string EXETIMES_DISABLE_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("EXETIMES_DISABLE_TOOLTIP", resourceCulture);
            }
        }
        public static string EXPANDER_HEADER
        {
            get
            {
                return ResourceManager.GetString("EXPANDER_HEADER", resourceCulture);
            }
        }

        public static string FAILED_MSGBOX_CAPTION
        {
            get
            {
                return ResourceManager.GetString("FAILED_MSGBOX_CAPTION", resourceCulture);
            }
        }
        public static string FAILED_MSGBOX_TEXT
        {
            get
            {
                return ResourceManager.GetString("FAILED_MSGBOX_TEXT", resourceCulture);
            }
        }
        public static string FILE_SYSTEM_FORMAT
        {
            get
            {
                return ResourceManager.GetString("FILE_SYSTEM_FORMAT", resourceCulture);
            }
        }
        public static string FIRMWARE_UPDATE_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("FIRMWARE_UPDATE_DESCRIPTION", resourceCulture);
            }
        }
        public static string FIRMWARE_UPDATE_DISPLAYNAME
        {
            get
            {
                return ResourceManager.GetString("FIRMWARE_UPDATE_DISPLAYNAME", resourceCulture);
            }
        }
        public static string FIRST_MSGBOX_CAPTION
        {
            get
            {
                return ResourceManager.GetString("FIRST_MSGBOX_CAPTION", resourceCulture);
            }
        }
        public static string FIRST_MSGBOX_TEXT
        {
            get
            {
                return ResourceManager.GetString("FIRST_MSGBOX_TEXT", resourceCulture);
            }
        }
        public static string FORMAT_COMPLETE_TOKEN
        {
            get
            {
                return ResourceManager.GetString("FORMAT_COMPLETE_TOKEN", resourceCulture);
            }
        }
        public static string FORMAT_TITLE
        {
            get
            {
                return ResourceManager.GetString("FORMAT_TITLE", resourceCulture);
            }
        }
        public static string FORMAT_TO
        {
            get
            {
                return ResourceManager.GetString("FORMAT_TO", resourceCulture);
            }
        }

        public static string GENERATE_BUTTON
        {
            get
            {
                return ResourceManager.GetString("GENERATE_BUTTON", resourceCulture);
            }
        }

        public static string HEADER_OPEN_LOG
        {
            get
            {
                return ResourceManager.GetString("HEADER_OPEN_LOG", resourceCulture);
            }
        }
        public static string HEADER_TOOLS
        {
            get
            {
                return ResourceManager.GetString("HEADER_TOOLS", resourceCulture);
            }
        }
        public static string HEADER_TOOLTIP_COMMAND
        {
            get
            {
                return ResourceManager.GetString("HEADER_TOOLTIP_COMMAND", resourceCulture);
            }
        }
        public static string HEADER_TOOLTIP_CONFIG
        {
            get
            {
                return ResourceManager.GetString("HEADER_TOOLTIP_CONFIG", resourceCulture);
            }
        }
        public static string HEADER_TOOLTIP_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("HEADER_TOOLTIP_DESCRIPTION", resourceCulture);
            }
        }
        public static string HEADER_TOOLTIP_EXETIMES
        {
            get
            {
                return ResourceManager.GetString("HEADER_TOOLTIP_EXETIMES", resourceCulture);
            }
        }
        public static string HEADER_TOOLTIP_EXIT
        {
            get
            {
                return ResourceManager.GetString("HEADER_TOOLTIP_EXIT", resourceCulture);
            }
        }
        public static string HEADER_TOOLTIP_INDEX
        {
            get
            {
                return ResourceManager.GetString("HEADER_TOOLTIP_INDEX", resourceCulture);
            }
        }
        public static string HEADER_TOOLTIP_KEEP
        {
            get
            {
                return ResourceManager.GetString("HEADER_TOOLTIP_KEEP", resourceCulture);
            }
        }

        public static string HYPER_LINK_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("HYPER_LINK_TOOLTIP", resourceCulture);
            }
        }

        public static string INSERT_COMMAND
        {
            get
            {
                return ResourceManager.GetString("INSERT_COMMAND", resourceCulture);
            }
        }
        public static string INTEGRITY_ERROR_SIGNATURE_FAIL
        {
            get
            {
                return ResourceManager.GetString("INTEGRITY_ERROR_SIGNATURE_FAIL", resourceCulture);
            }
        }
        public static string IO_EXCEPTION_MSGBOX
        {
            get
            {
                return ResourceManager.GetString("IO_EXCEPTION_MSGBOX", resourceCulture);
            }
        }

        public static string LACK_SPACE_LABEL
        {
            get
            {
                return ResourceManager.GetString("LACK_SPACE_LABEL", resourceCulture);
            }
        }

        public static string MENU_ITEM_DELETE
        {
            get
            {
                return ResourceManager.GetString("MENU_ITEM_DELETE", resourceCulture);
            }
        }
        public static string MESSAGE_SEVERITY_ERROR
        {
            get
            {
                return ResourceManager.GetString("MESSAGE_SEVERITY_ERROR", resourceCulture);
            }
        }
        public static string MESSAGE_SEVERITY_INFORMATION
        {
            get
            {
                return ResourceManager.GetString("MESSAGE_SEVERITY_INFORMATION", resourceCulture);
            }
        }
        public static string MESSAGE_SEVERITY_WARNING
        {
            get
            {
                return ResourceManager.GetString("MESSAGE_SEVERITY_WARNING", resourceCulture);
            }
        }
        public static string MSG_APPLICATION_BUILD_ERROR
        {
            get
            {
                return ResourceManager.GetString("MSG_APPLICATION_BUILD_ERROR", resourceCulture);
            }
        }
        public static string MSG_COMMON_SUGGESTION
        {
            get
            {
                return ResourceManager.GetString("MSG_COMMON_SUGGESTION", resourceCulture);
            }
        }
        public static string MSG_CONFIG_FILE_INVALID
        {
            get
            {
                return ResourceManager.GetString("MSG_CONFIG_FILE_INVALID", resourceCulture);
            }
        }
        public static string MSG_DEVICE_INFO_INI_FILE_INVALID
        {
            get
            {
                return ResourceManager.GetString("MSG_DEVICE_INFO_INI_FILE_INVALID", resourceCulture);
            }
        }
        public static string MSG_DISK_SPACE_NOTENOUGH
        {
            get
            {
                return ResourceManager.GetString("MSG_DISK_SPACE_NOTENOUGH", resourceCulture);
            }
        }
        public static string MSG_DUPLICATE_TEXT
        {
            get
            {
                return ResourceManager.GetString("MSG_DUPLICATE_TEXT", resourceCulture);
            }
        }
        public static string MSG_ECAT_SLAVE_SOURCE_FOLDER_EMPTY_TEXT
        {
            get
            {
                return ResourceManager.GetString("MSG_ECAT_SLAVE_SOURCE_FOLDER_EMPTY_TEXT", resourceCulture);
            }
        }
        public static string MSG_ECAT_SLAVE_SOURCE_FOLDER_PAR_FILE_TEXT
        {
            get
            {
                return ResourceManager.GetString("MSG_ECAT_SLAVE_SOURCE_FOLDER_PAR_FILE_TEXT", resourceCulture);
            }
        }
        public static string MSG_ECAT_SLAVE_SOURCE_FOLDER_SUGGESTION
        {
            get
            {
                return ResourceManager.GetString("MSG_ECAT_SLAVE_SOURCE_FOLDER_SUGGESTION", resourceCulture);
            }
        }
        public static string MSG_ENCRYPT_INI_FILE_FAILED
        {
            get
            {
                return ResourceManager.GetString("MSG_ENCRYPT_INI_FILE_FAILED", resourceCulture);
            }
        }
        public static string MSG_EXETIMES_INVALID
        {
            get
            {
                return ResourceManager.GetString("MSG_EXETIMES_INVALID", resourceCulture);
            }
        }
        public static string MSG_EXIST_INVALID_VALUE_USE_DEFAULT_VALUE
        {
            get
            {
                return ResourceManager.GetString("MSG_EXIST_INVALID_VALUE_USE_DEFAULT_VALUE", resourceCulture);
            }
        }
        public static string MSG_EXTRACT_PACKAGE_FAILED
        {
            get
            {
                return ResourceManager.GetString("MSG_EXTRACT_PACKAGE_FAILED", resourceCulture);
            }
        }
        public static string MSG_FILE_OPERATION_FAILED_TEXT
        {
            get
            {
                return ResourceManager.GetString("MSG_FILE_OPERATION_FAILED_TEXT", resourceCulture);
            }
        }
        public static string MSG_FROM_CURRENT_COMMAND_INVALID
        {
            get
            {
                return ResourceManager.GetString("MSG_FROM_CURRENT_COMMAND_INVALID", resourceCulture);
            }
        }
        public static string MSG_FROM_CURRENT_CONTROLLER_COMMAND_INVALID
        {
            get
            {
                return ResourceManager.GetString("MSG_FROM_CURRENT_CONTROLLER_COMMAND_INVALID", resourceCulture);
            }
        }
        public static string MSG_FROM_CURRENT_PROJECT_COMMAND_INVALID
        {
            get
            {
                return ResourceManager.GetString("MSG_FROM_CURRENT_PROJECT_COMMAND_INVALID", resourceCulture);
            }
        }
        public static string MSG_FWPKG_ISPROTECTED
        {
            get
            {
                return ResourceManager.GetString("MSG_FWPKG_ISPROTECTED", resourceCulture);
            }
        }
        public static string MSG_GENERATE_ARCHIVE_FILE_FAILED
        {
            get
            {
                return ResourceManager.GetString("MSG_GENERATE_ARCHIVE_FILE_FAILED", resourceCulture);
            }
        }
        public static string MSG_GENERATE_LATEST_CODE
        {
            get
            {
                return ResourceManager.GetString("MSG_GENERATE_LATEST_CODE", resourceCulture);
            }
        }
        public static string MSG_GENERTAE_APPLICATION_FILE_FAILED
        {
            get
            {
                return ResourceManager.GetString("MSG_GENERTAE_APPLICATION_FILE_FAILED", resourceCulture);
            }
        }
        public static string MSG_INVALID_FWPKG_PATH
        {
            get
            {
                return ResourceManager.GetString("MSG_INVALID_FWPKG_PATH", resourceCulture);
            }
        }
        public static string MSG_NOT_CORRESPONDING_APPLICATION_FILE
        {
            get
            {
                return ResourceManager.GetString("MSG_NOT_CORRESPONDING_APPLICATION_FILE", resourceCulture);
            }
        }
        public static string MSG_NOT_CORRESPONDING_SOURCE_FILE
        {
            get
            {
                return ResourceManager.GetString("MSG_NOT_CORRESPONDING_SOURCE_FILE", resourceCulture);
            }
        }
        public static string MSG_NOT_DEVICE_INFO_INI_FILE
        {
            get
            {
                return ResourceManager.GetString("MSG_NOT_DEVICE_INFO_INI_FILE", resourceCulture);
            }
        }
        public static string MSG_OPEN_CONFIG_FILE_FAILED
        {
            get
            {
                return ResourceManager.GetString("MSG_OPEN_CONFIG_FILE_FAILED", resourceCulture);
            }
        }
        public static string MSG_OPEN_CONFIG_FILE_SUCCESSFULLY
        {
            get
            {
                return ResourceManager.GetString("MSG_OPEN_CONFIG_FILE_SUCCESSFULLY", resourceCulture);
            }
        }
        public static string MSG_PROJECT_NOT_OPEN_SUGGESTION
        {
            get
            {
                return ResourceManager.GetString("MSG_PROJECT_NOT_OPEN_SUGGESTION", resourceCulture);
            }
        }
        public static string MSG_PROJECT_NOT_OPEN_TEXT
        {
            get
            {
                return ResourceManager.GetString("MSG_PROJECT_NOT_OPEN_TEXT", resourceCulture);
            }
        }
        public static string MSG_RESET_AFTER_RESTORE_TEXT
        {
            get
            {
                return ResourceManager.GetString("MSG_RESET_AFTER_RESTORE_TEXT", resourceCulture);
            }
        }
        public static string MSG_RESET_BEFORE_BACKUP_TEXT
        {
            get
            {
                return ResourceManager.GetString("MSG_RESET_BEFORE_BACKUP_TEXT", resourceCulture);
            }
        }
        public static string MSG_RESTORE_APPLICATION_DUPLICATE_TEXT
        {
            get
            {
                return ResourceManager.GetString("MSG_RESTORE_APPLICATION_DUPLICATE_TEXT", resourceCulture);
            }
        }
        public static string MSG_RESTORE_SOURCE_DUPLICATE_TEXT
        {
            get
            {
                return ResourceManager.GetString("MSG_RESTORE_SOURCE_DUPLICATE_TEXT", resourceCulture);
            }
        }
        public static string MSG_SAVE_CONFIG_FILE_FAILED
        {
            get
            {
                return ResourceManager.GetString("MSG_SAVE_CONFIG_FILE_FAILED", resourceCulture);
            }
        }
        public static string MSG_SAVE_CONFIG_FILE_SUCCESSFULLY
        {
            get
            {
                return ResourceManager.GetString("MSG_SAVE_CONFIG_FILE_SUCCESSFULLY", resourceCulture);
            }
        }
        public static string MSG_SAVE_PROJECT
        {
            get
            {
                return ResourceManager.GetString("MSG_SAVE_PROJECT", resourceCulture);
            }
        }
        public static string MSG_SYNC_ADDITIONAL_FILES_SETTING
        {
            get
            {
                return ResourceManager.GetString("MSG_SYNC_ADDITIONAL_FILES_SETTING", resourceCulture);
            }
        }
        public static string MSG_UNAUTHORIZED_ACCESS_SUGGESTION
        {
            get
            {
                return ResourceManager.GetString("MSG_UNAUTHORIZED_ACCESS_SUGGESTION", resourceCulture);
            }
        }
        public static string MSG_UNAUTHORIZED_ACCESS_TEXT
        {
            get
            {
                return ResourceManager.GetString("MSG_UNAUTHORIZED_ACCESS_TEXT", resourceCulture);
            }
        }

        public static string NO_REMOVABLE_DISK_FOUND
        {
            get
            {
                return ResourceManager.GetString("NO_REMOVABLE_DISK_FOUND", resourceCulture);
            }
        }

        public static string OK_BUTTON
        {
            get
            {
                return ResourceManager.GetString("OK_BUTTON", resourceCulture);
            }
        }

        public static string PACKAGE_BROWSER_FILTER_DESC
        {
            get
            {
                return ResourceManager.GetString("PACKAGE_BROWSER_FILTER_DESC", resourceCulture);
            }
        }

        public static string REQUIRED_SPACE_TEXT
        {
            get
            {
                return ResourceManager.GetString("REQUIRED_SPACE_TEXT", resourceCulture);
            }
        }
        public static string RESET_TO_FACTORY_SETTINGS_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("RESET_TO_FACTORY_SETTINGS_DESCRIPTION", resourceCulture);
            }
        }
        public static string RESET_TO_FACTORY_SETTINGS_DISPLAYNAME
        {
            get
            {
                return ResourceManager.GetString("RESET_TO_FACTORY_SETTINGS_DISPLAYNAME", resourceCulture);
            }
        }
        public static string Resources_zh_CHS
        {
            get
            {
                return ResourceManager.GetString("Resources_zh_CHS", resourceCulture);
            }
        }
        public static string RESTORE_APPLICATION_CURRENT_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("RESTORE_APPLICATION_CURRENT_DESCRIPTION", resourceCulture);
            }
        }
        public static string RESTORE_APPLICATION_FROM_PORTABLE_DEVICE_NOT_INI_SUGGESTION
        {
            get
            {
                return ResourceManager.GetString("RESTORE_APPLICATION_FROM_PORTABLE_DEVICE_NOT_INI_SUGGESTION", resourceCulture);
            }
        }
        public static string RESTORE_APPLICATION_FROM_PORTABLE_DEVICE_SUGGESTION
        {
            get
            {
                return ResourceManager.GetString("RESTORE_APPLICATION_FROM_PORTABLE_DEVICE_SUGGESTION", resourceCulture);
            }
        }
        public static string RESTORE_APPLICATION_SD_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("RESTORE_APPLICATION_SD_DESCRIPTION", resourceCulture);
            }
        }
        public static string RESTORE_CURRENT_CONTROLLER_APPLICATION_DISPLAYNAME
        {
            get
            {
                return ResourceManager.GetString("RESTORE_CURRENT_CONTROLLER_APPLICATION_DISPLAYNAME", resourceCulture);
            }
        }
        public static string RESTORE_CURRENT_PROJECT_SOURCE_DISPLAYNAME
        {
            get
            {
                return ResourceManager.GetString("RESTORE_CURRENT_PROJECT_SOURCE_DISPLAYNAME", resourceCulture);
            }
        }
        public static string RESTORE_ECAT_SLAVE_DEVICE_PARAMETER_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("RESTORE_ECAT_SLAVE_DEVICE_PARAMETER_DESCRIPTION", resourceCulture);
            }
        }
        public static string RESTORE_ECAT_SLAVE_DEVICE_PARAMETER_DISPLAYNAME
        {
            get
            {
                return ResourceManager.GetString("RESTORE_ECAT_SLAVE_DEVICE_PARAMETER_DISPLAYNAME", resourceCulture);
            }
        }
        public static string RESTORE_SD_CARD_APPLICATION_DISPLAYNAME
        {
            get
            {
                return ResourceManager.GetString("RESTORE_SD_CARD_APPLICATION_DISPLAYNAME", resourceCulture);
            }
        }
        public static string RESTORE_SD_CARD_SOURCE_DISPLAYNAME
        {
            get
            {
                return ResourceManager.GetString("RESTORE_SD_CARD_SOURCE_DISPLAYNAME", resourceCulture);
            }
        }
        public static string RESTORE_SOURCE_ACTIVE_APPLICATION
        {
            get
            {
                return ResourceManager.GetString("RESTORE_SOURCE_ACTIVE_APPLICATION", resourceCulture);
            }
        }
        public static string RESTORE_SOURCE_ACTIVE_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("RESTORE_SOURCE_ACTIVE_DESCRIPTION", resourceCulture);
            }
        }
        public static string RESTORE_SOURCE_FROM_PORTABLE_DEVICE_SUGGESTION
        {
            get
            {
                return ResourceManager.GetString("RESTORE_SOURCE_FROM_PORTABLE_DEVICE_SUGGESTION", resourceCulture);
            }
        }
        public static string RESTORE_SOURCE_SD_CARD
        {
            get
            {
                return ResourceManager.GetString("RESTORE_SOURCE_SD_CARD", resourceCulture);
            }
        }
        public static string RESTORE_SOURCE_SD_DESCRIPTION
        {
            get
            {
                return ResourceManager.GetString("RESTORE_SOURCE_SD_DESCRIPTION", resourceCulture);
            }
        }

        public static string SAVE_FILE_DIALOG_FILTER
        {
            get
            {
                return ResourceManager.GetString("SAVE_FILE_DIALOG_FILTER", resourceCulture);
            }
        }
        public static string SECOND_MSGBOX_TEXT
        {
            get
            {
                return ResourceManager.GetString("SECOND_MSGBOX_TEXT", resourceCulture);
            }
        }
        public static string SELECT_SD_CARD_TITLE
        {
            get
            {
                return ResourceManager.GetString("SELECT_SD_CARD_TITLE", resourceCulture);
            }
        }
        public static global::System.Drawing.Icon startup_application
        {
            get
            {
                object obj = ResourceManager.GetObject("startup_application", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        public static string STARTUP_CMD_DIALOG_TITLE
        {
            get
            {
                return ResourceManager.GetString("STARTUP_CMD_DIALOG_TITLE", resourceCulture);
            }
        }
        public static string SUGGESTION_LABEL
        {
            get
            {
                return ResourceManager.GetString("SUGGESTION_LABEL", resourceCulture);
            }
        }

        public static string TEMPLATE_BACKUP_RESTORE_APP_DETAIL
        {
            get
            {
                return ResourceManager.GetString("TEMPLATE_BACKUP&RESTORE_APP_DETAIL", resourceCulture);
            }
        }
        public static string TEMPLATE_BACKUP_RESTORE_APP_NAME
        {
            get
            {
                return ResourceManager.GetString("TEMPLATE_BACKUP&RESTORE_APP_NAME", resourceCulture);
            }
        }
        public static string TEMPLATE_BACKUP_RESTORE_SRC_DETAIL
        {
            get
            {
                return ResourceManager.GetString("TEMPLATE_BACKUP&RESTORE_SRC_DETAIL", resourceCulture);
            }
        }
        public static string TEMPLATE_BACKUP_RESTORE_SRC_NAME
        {
            get
            {
                return ResourceManager.GetString("TEMPLATE_BACKUP&RESTORE_SRC_NAME", resourceCulture);
            }
        }
        public static string TEMPLATE_BUTTON
        {
            get
            {
                return ResourceManager.GetString("TEMPLATE_BUTTON", resourceCulture);
            }
        }
        public static string TEMPLATE_COLUMN_HEADER
        {
            get
            {
                return ResourceManager.GetString("TEMPLATE_COLUMN_HEADER", resourceCulture);
            }
        }

        public static string TEMPLATE_COMMAND_LIST_LABEL
        {
            get
            {
                return ResourceManager.GetString("TEMPLATE_COMMAND_LIST_LABEL", resourceCulture);
            }
        }

        public static string UNAUTHORIZED_ACCESS_MSGBOX
        {
            get
            {
                return ResourceManager.GetString("UNAUTHORIZED_ACCESS_MSGBOX", resourceCulture);
            }
        }
    }
}
