/*
 * Works out the runtime-side folder prefix for an application's files on a connected device.
 * GetRtsFolderName returns "$PlcLogic$/<app>/" only when two checks pass; otherwise it returns an
 * empty string. First, the device description, found by GUID in the primary project, must report a
 * runtime version of at least 3.5.8.0. Second, the device must return a $PlcLogic$ directory
 * listing and answer SysFile/PlcLogicPrefix with "1". Because && short-circuits, older devices are
 * never queried online.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PelreLin.FenlaRex.CompileInfoReload
{
    /// <summary>
    /// 提供根據裝置資訊決定RtsFolder名稱的動作
    /// </summary>
    public class RtsFolderHelper
    {
        /// <summary>
        /// A version string with three parts, such as "3.5.8", parses with an undefined revision of
        /// -1, so it compares below this threshold.
        /// </summary>
        private static readonly Version RTS_VERSION_3580 = new Version(3, 5, 8, 0);

        private readonly Guid _deviceGuid;
        private readonly IOnlineDevice3 _onlineDevice;

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="deviceGuid">裝置GUID</param>
        /// <param name="onlineDevice">裝置的OnlineDevice</param>
        public RtsFolderHelper(Guid deviceGuid, IOnlineDevice3 onlineDevice)
        {
            _deviceGuid = deviceGuid;
            _onlineDevice = onlineDevice;
        }

        /// <summary>
        /// 依據不當腳本不同，需要改變IPC的RtsFolder名稱
        /// </summary>
        /// <param name="applicationName">應用程式名稱</param>
        /// <returns>RtsFolder名稱</returns>
        public string GetRtsFolderName(string applicationName)
        {
            string name = string.Empty;
            if (SupportsPlcLogicFolderStructure(_deviceGuid) == true && IsPlcLogicFolderStructureActive() == true)
            {
                // Example: applicationName "App" yields "$PlcLogic$/App/".
                name = "$PlcLogic$" + '/' + applicationName + '/';
            }
            return name;
        }

        /// <summary>
        /// 判斷是否支援PlcLogicFolder結構
        /// </summary>
        /// <param name="deviceGuid">裝置GUID</param>
        /// <returns>當RTS版本大於等於3.5.8.0才支援</returns>
        private static bool SupportsPlcLogicFolderStructure(Guid deviceGuid)
        {
            return GetRtsVersionFromDevdesc(deviceGuid) >= RTS_VERSION_3580;
        }

        /// <summary>
        /// 取得RTS版本號
        /// </summary>
        /// <param name="deviceGuid">裝置GUID</param>
        /// <returns>RTS版本號</returns>
        private static Version GetRtsVersionFromDevdesc(Guid deviceGuid)
        {
            // This fallback keeps the version check false when there is no primary project, the
            // GUID is not found, the object is not a device, or parsing throws.
            Version rtsVersion = new Version("0.0.0.0");
            try
            {
                IProject project = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject;
                // Existence is checked first so that GetObjectToRead is only called for a GUID
                // present in the project.
                if ((project != null) && (((IObjectManager)APEnvironment.ObjectMgr).ExistsObject(project.Handle, deviceGuid) == true))
                {
                    IScannedObject scannedObject = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(project.Handle, deviceGuid);
                    IDeviceObject deviceObject = scannedObject.Object as IDeviceObject;
                    if (deviceObject != null)
                    {
                        ITargetSettings devDesc = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
                        // HACK: 取得RTS版本號
                        rtsVersion = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(devDesc));
                    }
                }
            }
            catch {; }
            return rtsVersion;
        }

        /// <summary>
        /// 確認是否為啟用PlcLogicFolder
        /// </summary>
        /// <returns>確認是否為啟用PlcLogicFolder</returns>
        private bool IsPlcLogicFolderStructureActive()
        {
            bool retVal = false;

            // A null listing means the request did not finish within the ten-second window in
            // GetDirectoryInfos.
            IDirInfo[] dirInfo = GetDirectoryInfos(_onlineDevice.CreateDirFunctionService(), "$PlcLogic$");
            if (dirInfo != null)
            {
                // The comparison is exact, so an empty reply from ReadConfigString counts as
                // inactive.
                retVal = (ReadConfigString("SysFile", "PlcLogicPrefix") == "1");
            }
            return retVal;
        }

        /// <summary>
        /// 取得目錄資訊
        /// </summary>
        /// <param name="dirFuncService">IDirectoryFunctionService</param>
        /// <param name="rtsFolder">Rts目錄名稱</param>
        /// <returns>IDirInfo</returns>
        private static IDirInfo[] GetDirectoryInfos(IDirectoryFunctionService dirFuncService, string rtsFolder)
        {
            DateTime startTime = DateTime.Now;
            TimeSpan waitTime = new TimeSpan(0, 0, 10);
            IAsyncResult result = dirFuncService.BeginGetDirectoryInfos(null, null, rtsFolder, true);
            // Waits in slices of Constants.ASYNC_WAITING_TIME milliseconds and pumps Windows Forms
            // messages between them, so the UI keeps responding during the wait.
            while (!result.AsyncWaitHandle.WaitOne((int)Constants.ASYNC_WAITING_TIME, false))
            {
                System.Windows.Forms.Application.DoEvents();
                DateTime currentTime = DateTime.Now;
                // The loop also stops if the clock moves backwards, since the elapsed time could
                // not be trusted then.
                if (currentTime < startTime || (currentTime - startTime) > waitTime)
                {
                    break;
                }
            }
            // The directory info is only read back when the call finished within the window.
            return result.IsCompleted ? dirFuncService.EndGetDirectoryInfo(result) : null;
        }

        /// <summary>
        /// 讀取配設定檔的字串
        /// </summary>
        /// <param name="component">項目名稱</param>
        /// <param name="item">項目值</param>
        /// <returns>配置檔字串</returns>
        private string ReadConfigString(string component, string item)
        {
            // Builds a settings request holding two tagged ASCII strings, component then key, each
            // padded with zero bytes to the required alignment.
            ITaggedServiceWriter serviceWriter = _onlineDevice.CreateService((uint)CommandGroup.SETTINGS, (int)SettingsCommand.SRV_GET_STRING_VALUE);
            IComplexNodeWriter complexNodeWriter = serviceWriter.AddComplexTag((int)ComplexTag.TAG_GET_STRING_VALUE);
            IDataNodeWriter componentDataNode = complexNodeWriter.AddDataTag((int)DataTag.TAG_COMPONENT, ContentAlignment.Align42);
            componentDataNode.Write(component, Encoding.ASCII);
            componentDataNode.AlignWithFillByte((byte)0);
            IDataNodeWriter itemDataNode = complexNodeWriter.AddDataTag((int)DataTag.TAG_KEY, ContentAlignment.Align42);
            itemDataNode.Write(item, Encoding.ASCII);
            itemDataNode.AlignWithFillByte((byte)0);

            IServiceReader serviceReader = _onlineDevice.ExecuteService(serviceWriter);
            // Only a reply in the settings reply group that echoes the same command is parsed. The
            // first response tag whose leading ushort status equals ERR_OK supplies the string
            // that follows it.
            if ((serviceReader.Header.CommandGroup == (uint)CommandGroup.SETTINGSREPLAY) && (serviceReader.Header.Command == SettingsCommand.SRV_GET_STRING_VALUE))
            {
                foreach (IServiceTagReader serviceTag in serviceReader)
                {
                    if (serviceTag.TagId == ComplexTag.TAG_GET_STRING_RESPONSE && serviceTag.ReadUShort() == ErrorCode.ERR_OK)
                    {
                        return serviceTag.ReadString(Encoding.ASCII);
                    }
                }
            }

            // Any other reply, or a reply with no successful tag, gives the empty string.
            return string.Empty;
        }
    }
}
