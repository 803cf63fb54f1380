/*
 * Base contract for checkers: a checkpoint name and a precondition test over drive and axis
 * objects.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    public interface IChecker
    {
        string CheckPoint { get; }
        bool PreCheck(IDeviceObject driveObject, IDeviceObject axisObject, IPreCondition preCondition);
    }
}
