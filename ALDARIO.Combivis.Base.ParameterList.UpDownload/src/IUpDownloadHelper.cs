// Missing vendor code (ALDARIO.Combivis.Base.ParameterList.UpDownload), written for part 160: the parameter-list upload/download helper.
namespace ALDARIO.Combivis.Base.ParameterList.UpDownload
{
    /// <summary>
    /// Uploads or downloads the entries of a parameter list to or from the device. Created by
    /// UpDownloadHelperFactory (part 160); implemented by part 091 (UpDownloadHelper).
    /// </summary>
    public interface IUpDownloadHelper
    {
        /// <param name="lockChannels">Whether the communication channels stay locked for the whole transfer.</param>
        void StartUpload(bool lockChannels);

        /// <param name="lockChannels">Whether the communication channels stay locked for the whole transfer.</param>
        void StartDownload(bool lockChannels);

        /// <summary>Stops a running transfer.</summary>
        void Abort();
    }
}
