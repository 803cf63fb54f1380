// Written for this build: marker of 034's reflection proxies over host internals (not shipped; only the members its callers use).
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IReflectionProxy
    {
    }
}
