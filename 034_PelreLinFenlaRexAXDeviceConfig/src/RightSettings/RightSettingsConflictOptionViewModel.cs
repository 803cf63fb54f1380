/*
 * View model for a conflict choice over three right settings sections: user and group management,
 * access rights and symbol rights, each with a visibility flag and an upload flag.
 */
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    /// <summary>
    /// Only the upload flags notify, through MvvmLight's Set, which raises PropertyChanged only
    /// when the value changes; the visibility flags are plain auto-properties.
    /// </summary>
    public class RightSettingsConflictOptionViewModel : ObservableObject
    {
        /// <summary>
        /// 是否显示UserAndGroupManagement配置
        /// </summary>
        public bool IsUserAndGroupVisible { get; set; }

        /// <summary>
        /// 是否显示AccessRight配置信息
        /// </summary>
        public bool IsAccessRightVisible { get; set; }

        /// <summary>
        /// 是否显示SymbolRight配置信息
        /// </summary>
        public bool IsSymbolRightVisible { get; set; }

        /// <summary>
        /// 是否覆盖UserAndGroupManagement
        /// </summary>
        public bool IsUserAndGroupUpload
        {
            get => _isUserAndGroupUpload;
            set => Set(ref _isUserAndGroupUpload, value);
        }
        /// <summary>
        /// All three upload flags start true, so every section is selected until the user clears
        /// it.
        /// </summary>
        private bool _isUserAndGroupUpload = true;

        /// <summary>
        /// 是否覆盖AccessRight
        /// </summary>
        public bool IsAccessRightUpload
        {
            get => _isAccessRightUpload;
            set => Set(ref _isAccessRightUpload, value);
        }
        private bool _isAccessRightUpload = true;

        /// <summary>
        /// 是否覆盖SymbolRight
        /// </summary>
        public bool IsSymbolRightUpload
        {
            get => _isSymbolRightUpload;
            set => Set(ref _isSymbolRightUpload, value);
        }
        private bool _isSymbolRightUpload = true;
    }
}
