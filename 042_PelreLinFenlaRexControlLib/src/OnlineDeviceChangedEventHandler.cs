/*
 * A parameterless callback, with no sender and no arguments, for a change of online device.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    public delegate void OnlineDeviceChangedEventHandler();
}
