// Stand-in half of the host's device object plug-in (type DriverInfo): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The I/O driver settings of a device.</summary>
    internal class DriverInfo : IDriverInfo8
    {
        readonly RequiredLibsList _requiredLibs = new RequiredLibsList();

        /// <summary>The required libraries of the driver, in the order they were added.</summary>
        sealed class RequiredLibsList : ArrayList, IRequiredLibsList
        {
            IRequiredLib IRequiredLibsList.this[int nIndex]
            {
                get { return (IRequiredLib)this[nIndex]; }
            }
        }

        /// <summary>Whether the outputs are still updated while the application is stopped.</summary>
        internal bool _bUpdateIOsInStop;

        internal StopResetBehaviour _StopResetBehaviourSetting = StopResetBehaviour.KeepCurrentValues;

        public IRequiredLibsList RequiredLibs
        {
            get { return _requiredLibs; }
        }

        public string BusCycleTask { get; set; } = string.Empty;

        /// <summary>The application whose I/O the driver maps (Guid.Empty: none).</summary>
        public System.Guid IoApplication { get; set; }

        /// <summary>Whether the driver needs the bus cycle task (no, unless set).</summary>
        public bool NeedsBusCycle { get; set; }

        /// <summary>The task whose cycle drives the bus (Guid.Empty: the default task).</summary>
        public System.Guid BusCycleTaskGuid { get; set; }

        public bool CreateForceVariables { get; set; }

        public bool EnableDiagnosis { get; set; }

        /// <summary>Whether the I/O is updated even where no variable is mapped.</summary>
        public bool PlcAlwaysMapping { get; set; }

        public PlcAlwaysMappingMode PlcAlwaysMappingMode { get; set; }

        public bool UpdateIOsInStop
        {
            get { return _bUpdateIOsInStop; }
            set { _bUpdateIOsInStop = value; }
        }

        /// <summary>Copies the settings (tasks, application, flags and required libraries) to the driver info of a copy of the device.</summary>
        internal void CopyTo(DriverInfo other)
        {
            other.BusCycleTask = BusCycleTask;
            other.IoApplication = IoApplication;
            other.NeedsBusCycle = NeedsBusCycle;
            other.BusCycleTaskGuid = BusCycleTaskGuid;
            other.CreateForceVariables = CreateForceVariables;
            other.EnableDiagnosis = EnableDiagnosis;
            other.PlcAlwaysMapping = PlcAlwaysMapping;
            other.PlcAlwaysMappingMode = PlcAlwaysMappingMode;
            other._bUpdateIOsInStop = _bUpdateIOsInStop;
            other._StopResetBehaviourSetting = _StopResetBehaviourSetting;
            other._requiredLibs.Clear();
            other._requiredLibs.AddRange(_requiredLibs);
        }

        /// <summary>Whether the devices below can be found by a network scan (the stand-in's descriptions don't say so: no).</summary>
        public bool DeviceScanSupported
        {
            get { return false; }
        }
    }
}
