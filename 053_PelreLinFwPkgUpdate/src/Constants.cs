namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// Provides the Constants used by the Updat plugin.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The default version.
        /// </summary>
        public static readonly string DEFAULT_VERSION = "1.0.0.0";

        /// <summary>
        /// The Firmware Updater Log File Path.
        /// </summary>
        public static readonly string LOG_FILE_PATH = "\\ZalvaLin\\fwPkgUpdater\\fw_pkg_Updater.log";

        /// <summary>
        /// The Maximum Progress valuue.
        /// </summary>
        public static readonly int MAX_UPDATE_PROGRESS_VALUE = 10000;

        /// <summary>
        /// The Firmware update progress value.
        /// </summary>
        public static readonly int UPDATE_FIRMWARE_PROGRESS_VALUE = 200;
    }
}
