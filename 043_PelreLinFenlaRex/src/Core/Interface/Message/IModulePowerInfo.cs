/*
 * Power load and power supply, along with an exceed flag, all of them settable.
 */
namespace PelreLin.FenlaRex.Core.Interface.Message
{
    public interface IModulePowerInfo
    {
        int PowerLoad { get; set; }

        bool IsExceed { get; set; }

        int PowerSupply { get; set; }
    }
}
