// Stand-in of the host (IDE core) type IoProviderModuleAddresses: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The module address of an I/O provider as callers ask for it. The interface's implementer (the device object
    /// plug-in's stand-in half) keeps no module addresses, so this is an extension member: they stay as given.
    /// </summary>
    public static class IoProviderModuleAddresses
    {
        extension(IIoProvider ioProvider)
        {
            /// <summary>The module type and instance of the provider (the stand-in's providers have none: both stay as given).</summary>
            public void GetModuleAddress(ref uint uiModuleType, ref uint uiInstance)
            {
            }
        }
    }
}
