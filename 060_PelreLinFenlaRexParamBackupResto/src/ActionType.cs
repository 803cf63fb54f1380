using PelreLin.FenlaRex.ControlLib;
namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// 备份或还原类型
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// 备份到文件
        /// </summary>
        [LocalizedDescriptionAttribute("GENERAL_BACKUP_TO_FILE", typeof(Resources))]
        BACKUP_TO_FILE = 0,
        /// <summary>
        /// 备份到SD卡
        /// </summary>
        [LocalizedDescriptionAttribute("GENERAL_BACKUP_TO_SD_CARD", typeof(Resources))]
        BACKUP_TO_SD_CARD = 1,
        /// <summary>
        /// 从文件还原
        /// </summary>
        [LocalizedDescriptionAttribute("GENERAL_RESOTRE_FROM_FILE", typeof(Resources))]
        RESTORE_FROM_FILE = 2,
        /// <summary>
        /// 从SD卡还原
        /// </summary>
        [LocalizedDescriptionAttribute("GENERAL_RESOTRE_FROM_SD_CARD", typeof(Resources))]
        RESTORE_FROM_SD_CARD = 3
    };
}
