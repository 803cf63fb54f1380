/*
 * Pairs the pool slot a task occupies with the index of the device it processes, and serves as the
 * state object each task receives.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class TaskParameter
    {
        public TaskParameter(int instanceIndex, int deviceIndex)
        {
            InstanceIndex = instanceIndex;
            DeviceIndex = deviceIndex;
        }

        public int InstanceIndex { get; set; }

        public int DeviceIndex { get; set; }
    }
}
