/*
 * Holds stored monitor settings. DeviceItemStorage mirrors a device's filter state, with the enum
 * selections stored as ints. ProjectControllerOptionsHelper reads and writes the per-device alarm
 * thresholds under a fixed sub-key of the user-data option root.
 */
using PELTELOR.ElreVia.Core.Options;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// Plain storable copy of a DeviceItem's filter settings and selected applications;
    /// SelectedArea and SelectedStatus keep the enum values as ints.
    /// </summary>
    class DeviceItemStorage
    {
        public string DeviceName { get; set; }

        public Guid DeviceGuid { get; set; }

        public int SelectedArea { get; set; }

        public int SelectedStatus { get; set; }

        public string SearchText { get; set; }

        public bool IsOnlyShowUserVariable { get; set; }

        public IList<Guid> SelectedApplicationGuid { get; set; }
    }

    /// <summary>
    /// Static access to stored controller settings, shared by every DeviceItem.
    /// </summary>
    static class ProjectControllerOptionsHelper
    {
        private const string ALARM_SUB_KEY = "{1000F7B0-9092-4B9F-AFDF-3A8869B382F4}";

        private const string CONTROLLER_ALARM_VALUE = "ControllerAlarmValue";

        public static IList<DeviceItemStorage> DeviceStorageList { get; set; }

        private static IOptionKey AlarmValueKey
        {
            get
            {
                // Opens the sub-key, creating it if needed, on every access.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.OptionUserData).CreateSubKey(ALARM_SUB_KEY);
            }
        }

        /// <summary>
        /// Maps device GUID to alarm text. If no dictionary of that type is stored yet, an empty
        /// one is stored first and the stored value is returned, so the result is never null.
        /// </summary>
        public static Dictionary<Guid, string> AlarmValueDic
        {
            get
            {
                var valueDictionary = typeof(Dictionary<Guid, string>);
                if (AlarmValueKey.HasValue(CONTROLLER_ALARM_VALUE, valueDictionary))
                {
                    // Reads the stored entry each time the property is accessed.
                    return (Dictionary<Guid, string>)AlarmValueKey[CONTROLLER_ALARM_VALUE];
                }
                AlarmValueKey[CONTROLLER_ALARM_VALUE] = new Dictionary<Guid, string>();
                return (Dictionary<Guid, string>)AlarmValueKey[CONTROLLER_ALARM_VALUE];
            }
        }
    }
}
