/*
 * Sends an IEC 61850 configuration file to the device when an application is downloaded to the
 * target device. The file comes from exporting the IEC 61850 server device, through the export
 * command, into a fresh temporary folder. It is then opened for reading and transferred to a fixed
 * path on the device. If the project has no server device or the export leaves no file, nothing is
 * sent.
 */
using System;
using System.IO;
using CodeBase.Helper;
using CodeObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace Hadron.Iec61850
{
    [TypeGuid("{2F98CADE-600C-4F1C-AD27-A9D5456AF2E0}")]
    [SystemInterface("Hadron.Iec61850.SendConfigurationFile")]
    public partial class SendConfigurationFile
    {
        /// <summary>
        /// Passed to Path.ChangeExtension, which adds the leading dot itself.
        /// </summary>
        private const string ConfigurationFileExtension = "cid";
        private const string ConfigurationFilePath = "/elrevia/NextoApp/IEC61850.cid";

        public SendConfigurationFile()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static Stream GetConfigurationFileStream(IProject project)
        {
            var metaObject = GenerateCode.Iec61850ServerInstance;
            if (metaObject != null)
            {
                // A new GUID-named temp subfolder keeps each export separate. Example: a project
                // file 'Plant.project' is exported as '<temp>/<guid>/Plant.cid'.
                string outpath = Path.GetTempPath();
                string guidString = Guid.NewGuid().ToString();
                string fullPath = Path.Combine(outpath, guidString);
                Directory.CreateDirectory(fullPath);

                string sFilename = Path.ChangeExtension(Path.GetFileName(project.Path), ConfigurationFileExtension);
                string fullFilename = Path.Combine(fullPath, sFilename);

                ((SystemInstances.Engine.CommandManager as ICommandManager2)).ExecuteCommand(CodeBase.Guids.CommandGuids.Iec61850ExportCommand, new string[] { fullFilename, metaObject.ObjectGuid.ToString() });

                // The export command's outcome is judged only by whether the file exists. The
                // caller owns the returned stream and must dispose it.
                if (File.Exists(fullFilename))
                {
                    return File.OpenRead(fullFilename);
                }
            }

            return null;
        }

        private void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            var deviceIdentification = CodeObject.Finder.GetPlcDeviceIdentificationFrom(
                CodeObject.Stubber.ToStub(project, e.ObjectGuid));
            var projectIsDevice = AP.NextoHX.Looks.Target.IsDevice(deviceIdentification);
            if (!projectIsDevice)
            {
                return;
            }

            // The using block disposes the stream after the transfer. A null stream is allowed by
            // using and means no file is sent.
            using (Stream stream = GetConfigurationFileStream(project))
            {
                if (stream != null)
                {
                    FileTransferHelper.FileDownload(project, stream, ConfigurationFilePath);
                }
            }
        }
    }
}
