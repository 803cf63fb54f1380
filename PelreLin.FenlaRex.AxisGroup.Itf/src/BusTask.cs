// Written for this build: the bus task the axes of a group share (the reference axis, the task's name and object guid).
namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    public struct BusTask
    {
        public string axisName;
        public string busName;
        public System.Guid busGuid;
    }
}
