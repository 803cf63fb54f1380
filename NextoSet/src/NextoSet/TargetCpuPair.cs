// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
namespace NextoSet
{
    /// <summary>A processor that fits a controller, with the features it offers there.</summary>
    public class TargetCpuPair
    {
        public TargetCpuPair(string targetDeviceId, int cpuDeviceType, string cpuDeviceId, TargetCpuFeatures features)
        {
            TargetDeviceId = targetDeviceId;
            CpuDeviceType = cpuDeviceType;
            CpuDeviceId = cpuDeviceId;
            Features = features;
        }

        /// <summary>The device id of the controller (target).</summary>
        public string TargetDeviceId { get; }

        public int CpuDeviceType { get; }

        public string CpuDeviceId { get; }

        public TargetCpuFeatures Features { get; }
    }
}
