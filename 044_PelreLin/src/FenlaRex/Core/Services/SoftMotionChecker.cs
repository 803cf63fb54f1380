/*
 * Scans the primary project for the first controller device of either of two controller types that
 * has a known release version. If that controller's version is below its release version, the
 * SoftMotion profile version is lowered below 4.11; otherwise nothing changes. Both outcomes
 * return, so only that first qualifying controller is examined.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Interface.Services;
using System;
using System.Linq;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{8B10A4D2-0651-4C07-B2D1-F7D2384309A5}")]
    public class SoftMotionChecker : ISoftMotionChecker
    {
        /// <summary>
        /// 检测项目中的控制器版本。
        /// 如果控制器版本低于其发布版本，将softmotion版本切换到4.11之下。
        /// 否则保持当前版本。
        /// </summary>
        public void CheckSoftMotionVersion()
        {
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null)
            {
                return;
            }
            Guid[] objectIds = APEnvironment.ObjectMgr.GetAllObjects(proj.Handle);
            foreach (Guid objectId in objectIds)
            {
                var stub = APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, objectId);
                if (!(stub.Object is IDeviceObject obj))
                {
                    continue;
                }

                if (obj.DeviceIdentification.Type != DeviceTypeConstants.CONTROLLER_DEVICE_TYPE &&
                    obj.DeviceIdentification.Type != DeviceTypeConstants.CONTROLLER_DEVICE_WITHOUT_SOFTMOTION)
                {
                    continue;
                }

                string version = AX16ControllerVersionConfig.Instance
                    .GetControllerReleaseVersion(obj.DeviceIdentification.Type, obj.DeviceIdentification.Id);
                // A controller with no configured release version is skipped, and the scan moves
                // to the next object.
                if (string.IsNullOrEmpty(version))
                {
                    continue;
                }

                Version defaultVersion = new Version(version);
                if (new Version(obj.DeviceIdentification.Version) >= defaultVersion)
                {
                    return;
                }

                DowngradeSoftMotionVersion();
                return;
            }
            return;
        }

        private void DowngradeSoftMotionVersion()
        {
            var supportedVersions = APEnvironment.SoftMotionProfileMgr.AvailableVersions.ToArray();
            var higherVer = new Version(4, 11, 0, 0);                                             //创建兼容4.11以上版本
            foreach (var ver in supportedVersions)
            {
                // The current-version test does not depend on ver. If the current version is
                // already below 4.11, nothing changes. Otherwise the first version below 4.11 in
                // AvailableVersions order is chosen.
                if (APEnvironment.SoftMotionProfileMgr.CurrentVersion >= higherVer && ver < higherVer)
                {
                    APEnvironment.SoftMotionProfileMgr.CurrentVersion = ver;
                    return;
                }
            }
        }
    }
}
