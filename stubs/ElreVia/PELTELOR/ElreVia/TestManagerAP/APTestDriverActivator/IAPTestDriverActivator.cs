// Stand-in of the host (IDE core) type IAPTestDriverActivator: a plain replacement so the parts compile and run; not the real host.
// The stand-in registers no activator, so every test driver that checks for one stays disabled.
namespace PELTELOR.ElreVia.TestManagerAP.APTestDriverActivator
{
    /// <summary>The activator of optional test drivers: signs a driver's plug-in guid when the driver is enabled.</summary>
    public interface IAPTestDriverActivator
    {
        byte[] GetSignature(byte[] message);
    }
}
