// Written for this build: an item of 034's parameter customization (a conditional value or parameter rule) (not shipped; only the members its callers use).
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface ICustomizedItem
    {
    }
}
