// Stand-in of the host (IDE core) type IScanDialogService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>The scan dialog as a scanner factory sees it (handed to <see cref="IDeviceScannerFactory4.GetInstance"/>): it can have the dialog scan again.</summary>
    public interface IScanDialogService
    {
        /// <summary>Scans the network below the dialog's device again and shows the result.</summary>
        void Rescan();
    }
}
