// Written for this build: 034's time zone helper of the Linux controllers (AX-8xx-Linux; not shipped, only the members its
// callers use): the time zones offered are those the system knows, the controller is read with "tz-get" (it answers the
// time zone's name) and written with "tz-set <name>".
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.AXDeviceConfig.TimeZone
{
    internal class LinuxTimeZoneHelper : ITimeZoneHelper
    {
        internal const string READ_CMD = "tz-get";
        internal const string WRITE_CMD = "tz-set {0}";

        private List<object> _timezones;

        /// <summary>Whether the device is a Linux controller of the family.</summary>
        public static bool Match(IDeviceIdentification deviceId)
        {
            return deviceId != null && APEnvironment.DeviceTypeHelper.IsSameDevice(deviceId, DeviceTypeConstants.AX8_LINUX_DEVICE_SERIES);
        }

        public string GetReadShellCmd()
        {
            return READ_CMD;
        }

        public string GetWriteShellCmd(object value)
        {
            var info = value as ITimeZoneInfo;
            return string.Format(WRITE_CMD, info != null ? info.DefaultTimeZoneName : Convert.ToString(value));
        }

        /// <summary>The time zone of the answer (its name, or its index in the list); the default for an empty answer; false for an unknown one.</summary>
        public bool TryParseResponse(string response, object defaultValue, out object value)
        {
            value = defaultValue;
            string text = (response ?? string.Empty).Trim();
            if (text.Length == 0)
            {
                return defaultValue != null;
            }
            IList<object> timezones = GetTimezones();
            if (int.TryParse(text, out int index) && index >= 0 && index < timezones.Count)
            {
                value = timezones[index];
                return true;
            }
            value = timezones.Cast<ITimeZoneInfo>().FirstOrDefault(t => string.Equals(t.DefaultTimeZoneName, text, StringComparison.OrdinalIgnoreCase)
                || string.Equals(t.TimeZoneNamne, text, StringComparison.OrdinalIgnoreCase));
            return value != null;
        }

        public IList<object> GetTimezones()
        {
            if (_timezones == null)
            {
                _timezones = TimeZoneInfo.GetSystemTimeZones()
                    .Select((tz, i) => (object)new TimeZoneEntry(i, tz))
                    .ToList();
            }
            return _timezones;
        }

        /// <summary>The time zone of this computer.</summary>
        public object GetDefaultTimeZone()
        {
            return GetTimezones().Cast<ITimeZoneInfo>().FirstOrDefault(t => t.DefaultTimeZoneName == TimeZoneInfo.Local.Id) ?? GetTimezones().FirstOrDefault();
        }

        private sealed class TimeZoneEntry : ITimeZoneInfo
        {
            internal TimeZoneEntry(int index, TimeZoneInfo timeZone)
            {
                Index = index;
                TimeZoneNamne = timeZone.DisplayName;
                DefaultTimeZoneName = timeZone.Id;
                UtcOffset = FormatOffset(timeZone.BaseUtcOffset);
                UtcDstOffset = FormatOffset(timeZone.BaseUtcOffset + (timeZone.SupportsDaylightSavingTime ? TimeSpan.FromHours(1) : TimeSpan.Zero));
            }

            public int Index { get; }

            public string TimeZoneNamne { get; }

            public string UtcOffset { get; }

            public string UtcDstOffset { get; }

            public string DefaultTimeZoneName { get; }

            private static string FormatOffset(TimeSpan offset)
            {
                return (offset < TimeSpan.Zero ? "-" : "+") + offset.Duration().ToString(@"hh\:mm");
            }

            public override string ToString()
            {
                return TimeZoneNamne;
            }
        }
    }
}
