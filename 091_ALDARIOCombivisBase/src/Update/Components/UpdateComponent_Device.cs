/*
 * Installs a device description file into the device repository and reports the highest installed
 * version of a given device. Both operations run the repository work on the engine's primary
 * thread. The download, unzip and pattern-matching flow comes from UpdateComponent_DeviceLib_Base,
 * which calls InstallComponent once for each matching file. This class supplies only that install
 * step and the type label. GetLocalDeviceVersion is static, so the update info model can read the
 * installed version without creating a component.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using static PELTELOR.ElreVia.Core.SystemInstances;
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using ALDARIO.Utilities.BaseTypeExtensions; using Aldario.Common.BaseTypeExtensions;
using ALDARIO.Combivis.Utilities.Update;

namespace ALDARIO.Combivis.Base.Update.Components
{
    public class UpdateComponent_Device : UpdateComponent_DeviceLib_Base
    {
        /// <summary>
        /// Decides whether a device version string is compared as a System.Version or, if it does
        /// not match, as plain text in GetLocalDeviceVersion.
        /// </summary>
        private static readonly string _versionRegexPattern = @"\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3}";

        public UpdateComponent_Device(string category, Icon icon, string fileName, Version localVersion, Version onlineVersion, string serverFileLocation
                                     ,  bool zipped, string fileNamePattern
                                     , Action detailsHandler = null, params IUpdateFollowUpAction[] followUpActions)
            : base(category, icon, fileName, localVersion, onlineVersion, serverFileLocation, zipped
                  ,fileNamePattern, detailsHandler, followUpActions)
        {
        }

        protected override string GetComponentTypeString()
        {
            return UpdateResources.ComponentType_Device;
        }

        /// <summary>
        /// Returns false instead of throwing, so the base loop goes on to the next matching file.
        /// The text from GetFullMessage is shown on the component and the status is set to FAILED.
        /// </summary>
        protected override bool InstallComponent(FileInfo file)
        {
            try
            {
                InstallDeviceFromFile(file);
                return true;
            }
            catch (Exception ex)
            {
                SetStatusAndMessage(ex.GetFullMessage(" "), Severity.Error);
                Status = UpdateStatus.FAILED;
                return false;
            }
        }

        public override bool CanCancel
        {
            get { return false; }
        }

        /// <summary>
        /// Device installation has no interruptible step, so cancelling does nothing and CanCancel
        /// reports false.
        /// </summary>
        public override void Cancel()
        {
        }

        /// <summary>
        /// Imports into the repository's first source. Any exception raised inside the
        /// primary-thread delegate is captured in tmpExc. After InvokeInPrimaryThread returns, it
        /// is thrown again on the calling thread, so InstallComponent's catch can report it.
        /// </summary>
        public static void InstallDeviceFromFile(FileInfo file)
        {
            var rep = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();
            Exception tmpExc = null;
            Engine.InvokeInPrimaryThread(new System.Threading.ThreadStart(() =>
            {
                try
                {
                    rep.ImportDevice(file.FullName, rep.Sources[0]);
                }
                catch(Exception ex)
                {
                    tmpExc = ex;
                }
            }), new object[0], false);
            if (tmpExc != null)
                throw tmpExc;
        }

        public static string GetLocalDeviceVersion(int deviceType, string deviceID)
        {
            string result = string.Empty;
            Version resultVersion = new Version(0, 0, 0, 0);
            Engine.InvokeInPrimaryThread(new System.Threading.ThreadStart(() =>
            {
                foreach (IDeviceDescription d in ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>().GetAllDevices())
                {
                    if (d.DeviceIdentification.Type == deviceType
                    && d.DeviceIdentification.Id == deviceID)
                    {
                        var regex = new Regex(_versionRegexPattern);
                        if (regex.IsMatch(d.DeviceIdentification.Version))
                        {
                            var localDeviceVersion = new Version(d.DeviceIdentification.Version);
                            if (localDeviceVersion > resultVersion)
                            {
                                resultVersion = localDeviceVersion;
                                result = d.DeviceIdentification.Version;
                            }
                        }
                        else
                        {
                            // A non-matching version competes as text against result, which may
                            // already hold a version recorded by the numeric branch.
                            if (string.Compare(d.DeviceIdentification.Version, result) > 0)
                            {
                                result = d.DeviceIdentification.Version;
                            }
                        }
                    }
                }
            }), new object[0], false);

            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return "---";
        }
    }
}
