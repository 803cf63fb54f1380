// Missing vendor code (CodeBase.Helper), written for this build from its callers (166's IEC 61850 configuration file
// sending) and 013's strings; not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.IO;
using System.Text;
using CodeObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceFileTransfer.OnlineApp;

namespace CodeBase.Helper
{
    /// <summary>Sends a file to the controller of a project (the PLC device of its active application), by the host's file services.</summary>
    public static class FileTransferHelper
    {
        /// <summary>
        /// Writes <paramref name="content"/> to <paramref name="targetPath"/> on the controller: the content goes into a
        /// temporary host file, which the controller's file services download (and which is deleted after).
        /// </summary>
        public static void FileDownload(IProject project, Stream content, string targetPath)
        {
            if (project == null)
                throw new ArgumentNullException(nameof(project));
            if (content == null)
                throw new ArgumentNullException(nameof(content));

            var plc = Stubber.ToStub(project, project.ActiveApplication)?.GetPlcDeviceFrom()
                ?? throw new InvalidOperationException("The project has no controller with an active application.");
            if (!(SystemInstances.OnlineMgr.GetOnlineDevice(plc.ObjectGuid) is IOnlineDevice3 device))
                throw new InvalidOperationException("The controller has no online device with file services.");

            string hostFile = Path.GetTempFileName();
            try
            {
                using (FileStream file = File.Create(hostFile))
                {
                    content.CopyTo(file);
                }

                var errors = new StringBuilder();
                Console.WriteLine(Strings.FileTransferHelper_Initialize);
                using (var services = new TargetFileServices(device, errors))
                {
                    Console.WriteLine(Strings.FileTransferHelper_Download);
                    services.DownloadFile(hostFile, targetPath, true);
                }

                Console.WriteLine(Strings.FileTransferHelper_Finish);
            }
            finally
            {
                File.Delete(hostFile);
            }
        }
    }
}
