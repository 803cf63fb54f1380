/*
 * Declares the states Inactive, Active, Done and Terminated, and a task whose Execute returns one
 * of them. Check returns a bool.
 */
namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface
{
    /// <summary>
    /// The internal state of IBaseDeviceUpdateTask object
    /// </summary>
    public enum DeivceUpdateState
    {
        Inactive,
        Active,
        Done,
        Terminated
    }
    public interface IBaseDeviceUpdateTask
    {
        DeivceUpdateState CheckFalseState { get; }
        bool Check();
        DeivceUpdateState Execute();
    }
}
