/*
 * Lists nine states covering download, installation, their errors and cancellation; None is the
 * zero default.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
	public enum DevicesDownloadState
	{
		None,
		Pending,
		Downloading,
		DownloadFinished,
		DownloadError,
		Installing,
		InstallationFinished,
		InstallationError,
		Canceled
	}
}
