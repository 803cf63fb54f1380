/*
 * Collects string constants for the rights-settings file formats: dialog filters, bare extensions
 * and default file names, with "2"-suffixed variants for the user and access-control files.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    internal class RightSettingsConst
    {
        #region 对话框过滤器表达式
        //权限管理文件
        public const string RIGHT_MGMT_FILE_FILTER = "(*.drm)|*.drm";

        //方便管理和设置对应权限的用户
        public const string USER_MGMT_FILE_FILTER = "(*.dum)|*.dum";
        /// <summary>
        /// Filters use the file dialog "label|pattern" form; this SP16 variant only swaps the
        /// pattern to the "2" extension.
        /// </summary>
        public const string USER_MGMT_FILE_FILTER_SP16 = "(*.dum2)|*.dum2";

        //符号授权管理文件（由“程序管理”模块生成）
        public const string SYMB_MGMT_FILE_FILTER = "(*.dsm)|*.dsm";

        //点击访问控制的行为，是导入/导出访问控制信息到或者从.rsu文件
        public const string ACCESS_CONTROL_FILE_FILTER = "(*.rsu)|*.rsu";
        public const string ACCESS_CONTROL_FILE_FILTER_SP16 = "(*.rsu2)|*.rsu2";
        #endregion

        #region 文件后缀名
        /// <summary>
        /// Extensions carry no leading dot, so callers building paths or patterns must add it.
        /// </summary>
        public const string SYMB_FILE_EXT = "dsm";
        public const string RIGHT_FILE_EXT = "drm";
        public const string USER_FILE_EXT = "dum";
        public const string USER_FILE_EXT_SP16 = "dum2";
        public const string ACCESS_CONTROL_FILE_EXT = "rsu";
        public const string ACCESS_CONTROL_FILE_EXT_SP16 = "rsu2";
        #endregion

        #region 文件名称
        /// <summary>
        /// Each default name ends in the matching extension above, so the two must change together.
        /// </summary>
        public const string RIGHT_MGMT_FILE_NAME = "RightsManagement.drm";
        public const string USER_MGMT_FILE_NAME = "UserManagement.dum";
        public const string USER_MGMT_FILE_NAME_SP16 = "UserManagement.dum2";
        public const string SYMB_MGMT_FILE_NAME = "SymbolAuthManagement.dsm";
        #endregion

        //文件不存在对应的错误提示语
        public const string FILE_NOT_EXIST_ERROR_MSG_KEY = "{6863BCB1-3C96-4888-AC48-0B24D5720624}";
    }
}
