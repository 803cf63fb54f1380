namespace PelreLin.FwPkg.Update
{
    using PELTELOR.ElreVia.Core;
    using PelreLin.FenlaRex.Core.Interface;

    /// <summary>
    /// CreateFileDownloadService
    /// </summary>
    public class FileDownloadServiceCreator
    {
        /// <summary>
        /// Target Device
        /// </summary>
        private readonly DeviceType _deviceType;

        /// <summary>
        /// FileDownloadServiceCreator Constructor
        /// </summary>
        /// <param name="targetDeviceType">The target device type</param>
        public FileDownloadServiceCreator(DeviceType targetDeviceType)
        {
            _deviceType = targetDeviceType;
        }

        /// <summary>
        /// Create FileDownloadService
        /// </summary>
        /// <param name="progressCallback"><see cref="IProgressCallback2"/></param>
        /// <param name="msgService"><see cref="IMessageServiceWithKeys"/></param>
        /// <returns><see cref="Contract.IFileDownloadService"/></returns>
        public Contract.IFileDownloadService Create(IProgressCallback2 progressCallback, IMessageServiceWithKeys msgService)
        {
            // Only EtherCAT modules get the module-specific download service; every other device
            // type, including any added later, falls back to the general one.
            if (_deviceType == DeviceType.ETHERCAT_MODULE)
            {
                return new ECATModuleFileDownloadService(progressCallback, msgService);
            }

            // Default service for all device types other than EtherCATModule.
            return new FileDownloadService(progressCallback, msgService);
        }
    }
}
