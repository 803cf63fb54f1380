/*
 * Carries the bus cycle task GUID from a source device or driver info over to its target. For a
 * device, GetTaskGuid and SetTaskGuid choose where the GUID lives by the same rule. If the device
 * allows direct communication or HasBusCycleTaskSetting accepts its own driver info, that driver
 * info is used. Otherwise SearchDriverInfo uses the first connector whose driver info passes that
 * check. When the source yields no GUID, a warning is logged and the target is left unchanged.
 */
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters
{
    public class BusCycleTaskConverter
    {
        /// <summary>
        /// Created on the first read of Instance and reused by every later read.
        /// </summary>
        private static BusCycleTaskConverter _instance = null;

        internal static BusCycleTaskConverter Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BusCycleTaskConverter();
                }

                return _instance;
            }
        }

        protected internal void Convert(IDeviceObject5 sourceDeviceObj, IDeviceObject5 targetDeviceObj)
        {
            var taskGuid = this.GetTaskGuid(sourceDeviceObj);
            // Null means neither the device itself nor any of its connectors has a bus cycle task
            // setting to read from.
            if (taskGuid == null)
            {
                APEnvironment.LogWrapper.Warn(string.Empty, string.Format("The cycle task for '{0}' could not be set. Please adjust it manually", targetDeviceObj.DeviceInfo.Name), null);
                return;
            }

            this.SetTaskGuid(targetDeviceObj, (Guid)taskGuid);
        }

        protected internal void Convert(IDriverInfo5 sourceDriverInfo, IDriverInfo5 targetDriverInfo)
        {
            // Only the target is checked, so the source GUID is copied even when the source itself
            // has no bus cycle setting.
            if (!this.HasBusCycleTaskSetting(targetDriverInfo))
            {
                return;
            }

            var taskGuid = sourceDriverInfo.BusCycleTaskGuid;
            this.SetBusCycleTaskGuid(targetDriverInfo, taskGuid);
        }

        protected bool HasBusCycleTaskSetting(IDriverInfo driverInfo)
        {

            // A driver that needs a bus cycle counts without its libraries being inspected.
            if (driverInfo.NeedsBusCycle)
            {
                return true;
            }

            // LibがFbInstanceを持ちCyclicCallsがある場合、BusCycleTaskGuidが有効となる
            foreach (IRequiredLib requiredLib in driverInfo.RequiredLibs)
            {
                foreach (IFbInstance fbInstance in requiredLib.FbInstances)
                {
                    if (fbInstance.CyclicCalls.Count > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected void SetBusCycleTaskGuid(IDriverInfo5 driverInfo, Guid taskGuid)
        {
            driverInfo.BusCycleTaskGuid = taskGuid;
        }

        private Guid? GetTaskGuid(IDeviceObject5 deviceObj)
        {
            Guid? taskGuid = null;
            if (deviceObj.AllowsDirectCommunication || this.HasBusCycleTaskSetting(deviceObj.DriverInfo))
            {
                taskGuid = ((IDriverInfo5)deviceObj.DriverInfo).BusCycleTaskGuid;
            }
            else
            {
                // The lambda assigns the captured local, so taskGuid stays null unless some
                // connector matches.
                this.SearchDriverInfo(deviceObj.Connectors, info => taskGuid = info.BusCycleTaskGuid);
            }

            return taskGuid;
        }

        private void SetTaskGuid(IDeviceObject5 deviceObj, Guid taskGuid)
        {
            if (deviceObj.AllowsDirectCommunication || this.HasBusCycleTaskSetting(deviceObj.DriverInfo))
            {
                this.SetBusCycleTaskGuid((IDriverInfo5)deviceObj.DriverInfo, taskGuid);
            }
            else
            {
                // If no connector matches, nothing is written.
                this.SearchDriverInfo(deviceObj.Connectors, info => this.SetBusCycleTaskGuid(info, taskGuid));
            }
        }

        private void SearchDriverInfo(IConnectorCollection connectors, Action<IDriverInfo5> action)
        {
            foreach (IConnector5 c in connectors)
            {
                if (this.HasBusCycleTaskSetting(c.DriverInfo))
                {
                    action((IDriverInfo5)c.DriverInfo);
                    // Stops at the first match, so later connectors with the setting are neither
                    // read nor written.
                    break;
                }
            }
        }
    }
}
