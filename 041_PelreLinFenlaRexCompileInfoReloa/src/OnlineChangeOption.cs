using System.Linq;

using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.CompileInfoReload
{
    /// <summary>
    /// Define the options to use if the current project differs from the one stored in the
    /// Plc and you wish to do to an online change(PELTELOR.ElreVia.Core.Online.IOnlineChange2)
    /// </summary>
    public enum OnlineChangeOption
    {
        /// <summary>
        /// If one of the boot project images within the plc differs from the project, a dialog will be offered providing
        /// the different options provided by this enumeration. No online change is performed using this option,
        /// instead you may opt to perform a boot project download.
        /// </summary>
        Never,

        /// <summary>
        /// If one of the boot project images within the plc differs from the project, then an online change will be
        /// attempted, unless the OnlineChange is globally disabled, in this case, no online change will be performed and
        /// instead a dialog will be offered allowing you to download the boot project.
        /// </summary>
        Try,

        /// <summary>
        /// If one of the boot project images within the plc differs from the project, then an online change will be
        /// performed. No check will be done so you may end up erasing the Plc's flash without doing the download.
        /// NOTE: The OnlineChange option here supersedes the OnlineChangeEnabled flag which is ignored, no check is made!
        /// </summary>
        Force,

        /// <summary>
        /// Force the online change to be kept, download the project changes to the plc using the boot project name
        /// in the device in order to cancel the need for an OnlineChange.
        /// This means that on plc power down, the source for the OnlineChange is used to initialize the Plc.
        /// NOTE: The OnlineChange option here supersedes the OnlineChangeEnabled flag which is ignored, no check is made!
        /// </summary>
        Keep
    }
}
