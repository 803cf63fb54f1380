// Stand-in of the host (IDE core) type TargetTaskInfo: a plain replacement so the parts compile and run; not the real host.
using System.Globalization;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The task limits of a device, read from its target settings in the section "taskconfiguration" (times in
    /// microseconds): min_priority (0), max_priority (31), cycletime_min (1), cycletime_max (4294967295),
    /// cycletime_modulo (0: any), watchdog_time_max (2147483647), support_microseconds (false), support_interval (true),
    /// support_event, support_external, support_freewheeling, support_status (false); in brackets what applies when the
    /// device's settings give none.
    /// </summary>
    public class TargetTaskInfo : ITargetTaskInfo7
    {
        const string Section = "taskconfiguration\\";

        readonly ITargetSettings _settings;

        public TargetTaskInfo(ITargetSettings settings)
        {
            _settings = settings;
        }

        bool Bool(string stName, bool bDefault) => _settings.GetBoolValue(Section + stName, bDefault);

        long Number(string stName, long nDefault)
        {
            long nValue;
            return long.TryParse(_settings.GetStringValue(Section + stName, null), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out nValue) ? nValue : nDefault;
        }

        public bool SupportInterval => Bool("support_interval", true);
        public bool SupportEvent => Bool("support_event", false);
        public bool SupportExternal => Bool("support_external", false);
        public bool SupportFreewheeling => Bool("support_freewheeling", false);
        public bool SupportStatus => Bool("support_status", false);
        public int MinTaskPriority => (int)Number("min_priority", 0);
        public int MaxTaskPriority => (int)Number("max_priority", 31);
        public bool SupportMicroseconds => Bool("support_microseconds", false);
        public uint CycleTimeMin => (uint)Number("cycletime_min", 1);
        public uint CycleTimeMax => (uint)Number("cycletime_max", uint.MaxValue);
        public uint CycleTimeModulo => (uint)Number("cycletime_modulo", 0);
        public int WatchDogTimeMax => (int)Number("watchdog_time_max", int.MaxValue);
    }
}
