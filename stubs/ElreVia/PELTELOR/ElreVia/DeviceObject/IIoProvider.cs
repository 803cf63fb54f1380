// Stand-in of the host (IDE core) type IIoProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A device or connector that gives I/O to the configuration. Implemented by the device object
    /// plug-in's stand-in half (stubs/DeviceObject/): a member added here needs its implementation there.
    /// </summary>
    public interface IIoProvider
    {
        IMetaObject GetMetaObject();

        /// <summary>The driver of the I/O (its required libraries and their function block instances).</summary>
        IDriverInfo DriverInfo { get; }

        /// <summary>The application the I/O of this provider is mapped in.</summary>
        IMetaObject GetApplication();

        /// <summary>The module type that the I/O configuration writes for it.</summary>
        int TypeId { get; }

        IParameterSet ParameterSet { get; }

        IIoProvider[] Children { get; }

        /// <summary>The I/O provider above this one (the device or connector it hangs below), or null.</summary>
        IIoProvider Parent { get; }
    }
}
