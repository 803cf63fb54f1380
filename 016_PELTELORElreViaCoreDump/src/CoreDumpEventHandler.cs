/*
 * Closes the loaded core dump when the device that hosts the active application is about to be
 * updated, so the dump is not left open on that device.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
    internal static class CoreDumpEventHandler
    {
        private static readonly Guid LOGIN_SERVICE_GUID = new Guid("{560CFF22-3AAB-4707-853D-91B6D702C666}");

        /// <summary>
        /// Runs once, the first time the class is used, so the handler is attached to
        /// `DeviceUpdating` exactly once.
        /// </summary>
        static CoreDumpEventHandler()
        {
            APEnvironment.DeviceMgr.DeviceUpdating += new DeviceCancelEventHandler(OnDeviceUpdating);
        }

        internal static void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            if (CoreDumpCommandHelper.CoreDumpIsLoaded(CoreDumpCommandHelper.ActiveAppObjectGuid))
            {
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(CoreDumpCommandHelper.ActiveAppObjectGuid);
                if (app is OnlineApplication && ((OnlineApplication)app).DeviceGuid == e.ObjectGuid)
                    CoreDumpCommandHelper.CloseCoreDump();
            }
        }
    }
}
