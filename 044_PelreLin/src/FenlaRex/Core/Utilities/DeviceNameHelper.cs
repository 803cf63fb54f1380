/*
 * Generates and checks device names so that a new or renamed device gets an identifier not already
 * in use. Each name-producing method first turns the base name into an IEC identifier. It then
 * appends "_1", "_2" and so on until the candidate passes the checks chosen by the target. With no
 * parent or controller, the check is a project-wide device search; otherwise it is a
 * case-insensitive walk of the object tree, plus a coupler device list check when the CDS naming
 * option is off. All lookups go through the primary project of the shared environment.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.Core.Interface;
namespace PelreLin.FenlaRex.Core.Utilities
{
    internal class DeviceNameHelper:IDeviceNameHelper,IUtility
    {
        /// <summary>
        /// A single shared instance, created at type initialisation and handed out through
        /// Instance.
        /// </summary>
        private static readonly DeviceNameHelper _instance = new DeviceNameHelper();

        internal static DeviceNameHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Read on every access, so lookups follow whichever project is primary at call time.
        /// </summary>
        protected int ProjectHandle
        {
            get { return PelreLin.FenlaRex.Core.APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }

        protected IObjectManager8 ObjectManager
        {
            get { return PelreLin.FenlaRex.Core.APEnvironment.ObjectMgr; }
        }


        #region IDeviceNameHelper Members

        public string CreateUniqueIdentifier(string stBaseName, Guid parentGuid)
        {
            int iCount = 1;
            string strTemp = IECHelper.Instance.BuildIECIdentifier(stBaseName);
            string strName = strTemp;

            // With the CDS rule off, the bare name is never offered: base "Motor" starts as
            // "Motor_1" and the counter moves to 2, so the next try is "Motor_2". With the rule
            // on, "Motor" is tried first, then "Motor_1".
            if (!PelreLin.FenlaRex.Core.OptionSetting.OptionsHelper.EnableCDSNamingRule)
            {
                strName = string.Format("{0}_{1}", strTemp, iCount);
                ++iCount;
            }

            // An empty parent means there is no tree to search, so the check falls back to
            // matching device objects by name across the project.
            if (parentGuid == Guid.Empty)
            {
                while (!CheckUniqueIdentifierForController(strName))
                {
                    strName = string.Format("{0}_{1}", strTemp, iCount);
                    ++iCount;
                }
            }
            else
                if (PelreLin.FenlaRex.Core.OptionSetting.OptionsHelper.EnableCDSNamingRule)
                while (!CheckUniqueIdentifier(strName, parentGuid))
                {
                    strName = string.Format("{0}_{1}", strTemp, iCount);
                    ++iCount;
                }
            else
                    while (!CheckUniqueIdentifier(strName, parentGuid) || this.HasSameNameForEditor(strName, parentGuid))
                    {
                        strName = string.Format("{0}_{1}", strTemp, iCount);
                        ++iCount;
                    }

            return strName;
        }

        /// <summary>
        /// Returns false as soon as any object returned for the identifier is a device whose name
        /// equals it, ignoring case; an empty result counts as unique.
        /// </summary>
        private bool CheckUniqueIdentifierForController(string stIdentifier)
        {
            Guid[] ControllerGuids;
            ControllerGuids = ObjectManager.GetAllObjects(ProjectHandle, stIdentifier);
            foreach (Guid guid in ControllerGuids)
            {
                IMetaObjectStub MetaObjectStub;
                MetaObjectStub = ObjectManager.GetMetaObjectStub(ProjectHandle, guid);
                if ((typeof(IDeviceObject).IsAssignableFrom(MetaObjectStub.ObjectType)) && MetaObjectStub.Name.Equals(stIdentifier, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same search as the one-argument overload, but a match on controllerGuid itself is
        /// ignored, so an object keeping its own name is not reported as a clash.
        /// </summary>
        private bool CheckUniqueIdentifierForController(string stIdentifier, Guid controllerGuid)
        {
            Guid[] ControllerGuids;
            ControllerGuids = ObjectManager.GetAllObjects(ProjectHandle, stIdentifier);
            foreach (Guid guid in ControllerGuids)
            {
                IMetaObjectStub MetaObjectStub;
                MetaObjectStub = ObjectManager.GetMetaObjectStub(ProjectHandle, guid);
                if ((typeof(IDeviceObject).IsAssignableFrom(MetaObjectStub.ObjectType)) && MetaObjectStub.Name.Equals(stIdentifier, StringComparison.OrdinalIgnoreCase) && !guid.Equals(controllerGuid))
                    return false;
            }
            return true;
        }


        /// <summary>
        /// An empty identifier is always rejected. The loop climbs parent links up to an object
        /// with no parent, so the check covers the whole tree that objGuid lives in, not just its
        /// siblings.
        /// </summary>
        private bool CheckUniqueIdentifier(string stIdentifier, Guid objGuid)
        {
            if (stIdentifier == "")
                return false;
            IMetaObjectStub temp = ObjectManager.GetMetaObjectStub(ProjectHandle, objGuid);
            while (temp.ParentObjectGuid != Guid.Empty)
                temp = ObjectManager.GetMetaObjectStub(ProjectHandle, temp.ParentObjectGuid);
            return CheckUniqueIdentifierRecursive(stIdentifier, Guid.Empty, temp.ObjectGuid);
        }

        /// <summary>
        /// Depth-first search that returns false at the first device object named stIdentifier
        /// (ignoring case) other than sourceGuid; passing Guid.Empty as sourceGuid excludes
        /// nothing. Recursion depth follows tree depth.
        /// </summary>
        public bool CheckUniqueIdentifierRecursive(string stIdentifier, Guid sourceGuid, Guid objGuid)
        {
            IMetaObjectStub metaStub = ObjectManager.GetMetaObjectStub(ProjectHandle, objGuid);

            if ((typeof(IDeviceObject).IsAssignableFrom(metaStub.ObjectType))
                && metaStub.Name.Equals(stIdentifier, StringComparison.OrdinalIgnoreCase)
                && metaStub.ObjectGuid != sourceGuid)
                return false;

            if (metaStub.SubObjectGuids.Length > 0)
            {
                foreach (Guid guid in metaStub.SubObjectGuids)
                {
                    if (!CheckUniqueIdentifierRecursive(stIdentifier, sourceGuid, guid))
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// True when the name is non-empty and some other device under controllerGuid already
        /// carries it. deviceGuid itself is skipped, so keeping a device's current name is not a
        /// clash.
        /// </summary>
        private bool HasSameName(string name, Guid controllerGuid, Guid deviceGuid)
        {
            return (!String.IsNullOrEmpty(name)) && !CheckUniqueIdentifierRecursive(name, deviceGuid, controllerGuid);
        }

        /// <summary>
        /// Scans the devices of every coupler the device manager lists for parentGuid, comparing
        /// display names while ignoring case; an empty coupler list yields false.
        /// </summary>
        private bool HasSameNameForEditor(string name, Guid parentGuid)
        {
            var mgr = PelreLin.FenlaRex.Core.APEnvironment.DeviceMgr;
            var com = mgr.GetCouplerList(parentGuid);
            foreach (var c in com)
            {
                var devs = c.Devices;
                foreach (var dev in devs)
                {
                    if (dev.DisplayName.Equals(name, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }

        public string GetUniqueName(string baseName, Guid controllerGuid, Guid deviceGuid)
        {
            int iCount = 1;
            string strTemp = IECHelper.Instance.BuildIECIdentifier(baseName);
            string strName = strTemp;

            if (!PelreLin.FenlaRex.Core.OptionSetting.OptionsHelper.EnableCDSNamingRule)
            {
                strName = string.Format("{0}_{1}", strTemp, iCount);
                ++iCount;
            }

            // With no controller, the check is project-wide and skips deviceGuid, matching the
            // two-argument controller check.
            if (controllerGuid.Equals(Guid.Empty))
            {
                while (!CheckUniqueIdentifierForController(strName, deviceGuid))
                {
                    strName = string.Format("{0}_{1}", strTemp, iCount);
                    ++iCount;
                }
            }
            else
                if (PelreLin.FenlaRex.Core.OptionSetting.OptionsHelper.EnableCDSNamingRule)
                    while (HasSameName(strName, controllerGuid, deviceGuid))
                    {
                        strName = string.Format("{0}_{1}", strTemp, iCount);
                        ++iCount;
                    }
                else
                    while (HasSameName(strName, controllerGuid, deviceGuid) || this.HasSameNameForEditor(strName, controllerGuid))
                    {
                        strName = string.Format("{0}_{1}", strTemp, iCount);
                        ++iCount;
                    }

            return strName;
        }

        /// <summary>
        /// Only the coupler display-name check applies here, whatever the CDS option says, though
        /// the option still decides whether the bare name is tried first.
        /// </summary>
        public string GetUniqueName(string baseName, Guid parentGuid)
        {
            int iCount = 1;
            string strTemp = IECHelper.Instance.BuildIECIdentifier(baseName);
            string strName = strTemp;

            if (!PelreLin.FenlaRex.Core.OptionSetting.OptionsHelper.EnableCDSNamingRule)
            {
                strName = string.Format("{0}_{1}", strTemp, iCount);
                ++iCount;
            }

            while (HasSameNameForEditor(strName, parentGuid))
            {
                strName = string.Format("{0}_{1}", strTemp, iCount);
                ++iCount;
            }
            return strName;
        }

        /// <summary>
        /// False for a null or empty name; otherwise true only when no coupler device under
        /// parentGuid shows that name.
        /// </summary>
        public bool CheckUniqueIdentifierForEditor(string baseName, Guid parentGuid)
        {
            return (!String.IsNullOrEmpty(baseName)) && !HasSameNameForEditor(baseName,parentGuid);
        }
        #endregion
    }
}
