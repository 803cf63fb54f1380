/*
 * A progress-reporting controller for an online variable job that can be cancelled, paused and
 * resumed.
 */
using PelreLin.FenlaRex.AXDeviceConfig.DIAProgressDialog;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.ImportExport
{
    public interface IOnlineVarsController : IProgressReporter
    {
        void Cancel();
        void Pause();
        void Continue();
        bool IsCanceled { get; set; }
    }
}
