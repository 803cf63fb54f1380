// Stand-in of the host (IDE core) type TargetFileServices: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceFileTransfer.OnlineApp
{
    /// <summary>
    /// File services on a device's file system: transfer files between host and device, create and delete
    /// entries, list a directory. Every call needs a connected device; the stand-in host has no file transfer
    /// channel to a device, so a transfer or change on a connected device fails with NotSupportedException.
    /// Failure texts of DeleteDirectory go to the errors buffer given at construction.
    /// </summary>
    public class TargetFileServices : IDisposable
    {
        private readonly IOnlineDevice3 _device;
        private readonly StringBuilder _errors;

        public TargetFileServices(IOnlineDevice3 device, StringBuilder errors)
        {
            _device = device ?? throw new ArgumentNullException(nameof(device));
            _errors = errors;
            _device.SharedConnect(this);
        }

        /// <summary>Copies a file of the device to the host.</summary>
        public void UploadFile(string stHostFile, string stTargetFile, bool bOverwrite)
        {
            CheckConnected();
            throw new NotSupportedException("No file transfer to devices in this host.");
        }

        /// <summary>Copies a file of the host to the device.</summary>
        public void DownloadFile(string stHostFile, string stTargetFile, bool bOverwrite)
        {
            CheckConnected();
            throw new NotSupportedException("No file transfer to devices in this host.");
        }

        public void CreateDirectory(string stTargetDirectory)
        {
            CheckConnected();
            throw new NotSupportedException("No file transfer to devices in this host.");
        }

        public void DeleteFile(string stTargetFile, bool bForce)
        {
            CheckConnected();
            throw new NotSupportedException("No file transfer to devices in this host.");
        }

        /// <summary>Deletes a directory of the device; false (with the reason in the errors buffer) if it fails.</summary>
        public bool DeleteDirectory(string stTargetDirectory, bool bRecursive)
        {
            CheckConnected();
            _errors?.Append("No file transfer to devices in this host.");
            return false;
        }

        /// <summary>The paths of the files below a directory of the device, read by the device's directory service.</summary>
        public IEnumerable<string> ReadDirectory(string stTargetDirectory, bool bRecursive)
        {
            CheckConnected();
            IDirectoryFunctionService service = _device.CreateDirFunctionService();
            IDirInfo[] infos = service.EndGetDirectoryInfo(service.BeginGetDirectoryInfos(null, null, stTargetDirectory, bRecursive));
            var paths = new List<string>();
            foreach (IDirInfo info in infos ?? new IDirInfo[0])
            {
                if (info.Flag == 0)
                    paths.Add(string.IsNullOrEmpty(stTargetDirectory) ? info.Name : stTargetDirectory.TrimEnd('/') + "/" + info.Name);
            }
            return paths;
        }

        public void Dispose()
        {
            _device.SharedDisconnect(this);
        }

        private void CheckConnected()
        {
            if (!_device.IsConnected)
                throw new DeviceNotConnectedException();
        }
    }
}
