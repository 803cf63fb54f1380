// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>An optional service of the environment (the environment of this build offers none: null). (Members are added as callers need them.)</summary>
    public interface ICustomBusAddressProvider
    {
    }
}
