/*
 * Members shared by logical functions and their view models: a visible name, enablement and a
 * default device name.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface ILogicalFunctionBase
    {
        string VisibleName { get; }

        bool Enabled { get; set; }

        bool CanEnable { get; }

        string DeviceDefaultName { get; }
    }
}
