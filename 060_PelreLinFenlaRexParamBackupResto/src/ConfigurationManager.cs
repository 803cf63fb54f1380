/*
 * Keeps the selected action type and the list of target devices for a backup or restore run, and
 * finds EtherCAT devices by address.
 */
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class ConfigurationManager : IConfigurationManager
    {
        public ActionType ActionType { get; set; }

        private readonly IList<ITargetDevice> _targetDevices = new List<ITargetDevice>();

        public void AddTargetDevice(ITargetDevice targetDevice)
        {
            _targetDevices.Add(targetDevice);
        }

        public bool RemoveTargetDevice(ITargetDevice targetDevice)
        {
            return _targetDevices.Remove(targetDevice);
        }

        public IList<ITargetDevice> GetAllTargetDevices()
        {
            // Returns the live list, so callers that add or remove items change this manager's
            // contents.
            return _targetDevices;
        }

        public IEnumerable<T> GetTargetDevices<T>(string address) where T : class, ITargetDevice
        {
            // Only EtherCAT device types are searched, and addresses match when both parse to the
            // same value through Utility.ParseEtherCATAddress; any other T yields an empty list.
            if (typeof(IECATTargetDevice).IsAssignableFrom(typeof(T)))
            {
                return _targetDevices.Where(item => item is T device && Utility.ParseEtherCATAddress(device.Address) == Utility.ParseEtherCATAddress(address))
                                     .Select(item => item as T);
            }

            return new List<T>();
        }

        public void ClearTargetDevices()
        {
            _targetDevices.Clear();
        }
    }
}
