// Stand-in half of the host's device object plug-in (type DriverInfo): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The I/O driver settings of a device.</summary>
    internal class DriverInfo : IDriverInfo8
    {
        readonly ArrayList _requiredLibs = new ArrayList();

        /// <summary>Whether the outputs are still updated while the application is stopped.</summary>
        internal bool _bUpdateIOsInStop;

        internal StopResetBehaviour _StopResetBehaviourSetting = StopResetBehaviour.KeepCurrentValues;

        public IList RequiredLibs
        {
            get { return _requiredLibs; }
        }

        public string BusCycleTask { get; set; } = string.Empty;

        public bool CreateForceVariables { get; set; }

        public bool EnableDiagnosis { get; set; }

        /// <summary>Whether the I/O is updated even where no variable is mapped.</summary>
        public bool PlcAlwaysMapping { get; set; }

        public PlcAlwaysMappingMode PlcAlwaysMappingMode { get; set; }
    }
}
