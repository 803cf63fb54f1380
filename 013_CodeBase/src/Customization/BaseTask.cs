using AP = PELTELOR.ElreVia.Controls.ApplicationPool;
using System.Globalization;
using CodeBase.Extensions;
using CodeBase.Customization.Serializable;
using CodeObject;

namespace CodeBase.Customization
{
    /// <summary>
    /// Represent the base task.
    /// </summary>
    public class BaseTask
    {
        /// <summary>
        /// Wraps the serialized task defaults; GetInterval can change the stored interval default.
        /// </summary>
        private OemBaseTask _task;

        internal BaseTask(OemBaseTask task)
        {
            _task = task;
        }

        /// <summary>
        /// Returns the task name.
        /// </summary>
        public string TaskName => _task.TaskName;

        /// <summary>
        /// Returns the program name.
        /// </summary>
        public string ProgramName => _task.ProgramName;

        /// <summary>
        /// Returns the priority.
        /// </summary>
        public NumericTaskValue Priority => new NumericTaskValue(_task.Priority);

        /// <summary>
        /// Returns the task type.
        /// </summary>
        public TaskType TaskType => new TaskType(_task.KindOfTask);

        /// <summary>
        /// Returns the task type external event.
        /// </summary>
        public StringTaskValue ExternalEvent => new StringTaskValue(_task.ExternalEvent);

        /// <summary>
        /// Returns if watchdog is enabled.
        /// </summary>
        public BooleanTaskValue WatchdogEnable => new BooleanTaskValue(_task.WatchdogEnable);

        /// <summary>
        /// Returns the watchdog time.
        /// </summary>
        public NumericTaskValue WatchdogTime => new NumericTaskValue(_task.WatchdogTime);

        /// <summary>
        /// Returns the watchdog sensitivity.
        /// </summary>
        public NumericTaskValue WatchdogSensitivity => new NumericTaskValue(_task.WatchdogSensitivity);

        /// <summary>
        /// Returns only one pou.
        /// </summary>
        public bool? OnlyOnePou => _task.OnlyOnePou;

        /// <summary>
        /// External tasks and projects without a PLC device keep the configured interval; otherwise
        /// the main task's default may come from the target settings.
        /// </summary>
        public NumericTaskValue GetInterval()
        {
            if (TaskType.DefaultValue == PELTELOR.ElreVia.TaskConfig.KindOfTask.External)
            {
                return new NumericTaskValue(_task.Interval);
            }

            // Reads the primary project and its active application, so the result depends on the
            // current environment state.
            var project = AP.Projects.PrimaryProject;
            var application = CodeObject.Finder.GetActiveApplication(project);
            var plcDevice = CodeObject.Finder.GetPlcDeviceFrom(application);
            if (plcDevice == null)
            {
                return new NumericTaskValue(_task.Interval);
            }

            // A device that is not a device object yields a null id, passed on to the settings
            // lookup.
            var deviceObject = plcDevice.To<PELTELOR.ElreVia.DeviceObject.IDeviceObject>(false);
            var deviceId = deviceObject?.DeviceIdentification;
            var settings = AP.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);

            // Only the task named exactly MainTask takes its default from the target settings.
            if (settings != null && _task.TaskName == "MainTask")
            {
                // The configured default is parsed invariantly as the fallback, so a non-integer
                // default throws here.
                var value = settings.GetSettingValue(@"mastertool_configuration\main_task_default_interval",
                                                            int.Parse(_task.Interval.Default, CultureInfo.InvariantCulture));
                // Writes the value back into the wrapped task, so later reads of the interval see
                // it as well.
                _task.Interval.Default = value.ToString(CultureInfo.InvariantCulture);
            }

            return new NumericTaskValue(_task.Interval);
        }
    }
}
