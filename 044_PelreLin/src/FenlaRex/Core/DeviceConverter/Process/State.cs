/*
 * Enumerates process states, from Inactive through root steps to Done or Terminated.
 */
namespace PelreLin.FenlaRex.Core.DeviceConverter.Process
{
    public enum State
    {
        Inactive,
        CreatedRoot,
        SetRootFlag,

        Done,
        Terminated
    }
}
