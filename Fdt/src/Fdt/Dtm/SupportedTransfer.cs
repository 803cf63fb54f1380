// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Dtm
{
    /// <summary>Which parameter transfers a DTM supports with its device (the names of two interface versions).</summary>
    public enum SupportedTransfer
    {
        stUploadAndDownload = 0,
        stDownloadAndUpload = stUploadAndDownload,
        uploadNotSupported = 1,
        stDownloadOnly = uploadNotSupported,
        downloadNotSupported = 2,
        stUploadOnly = downloadNotSupported,
        uploadDownloadNotSupported = 3
    }
}
