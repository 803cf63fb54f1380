// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The environment (the frame application) the runtime works in: its database, channels and windows.</summary>
    public interface IEnvironment
    {
        IDTMCallbackInterceptor CallbackInterceptor { get; }

        /// <summary>Where the runtime keeps its projects and catalogue.</summary>
        IDBAdapter2 Database { get; }

        /// <summary>The channels the environment offers (null without them).</summary>
        IEnvironmentCommChannels EnvironmentCommChannels { get; }

        IEnvironmentGui EnvironmentGui { get; }

        IMultiUserEnvironment MultiUserEnvironment { get; }

        IClrExtensionManager ClrExtensionManager { get; }

        ICustomBusAddressProvider CustomBusAddressProvider { get; }
    }
}
