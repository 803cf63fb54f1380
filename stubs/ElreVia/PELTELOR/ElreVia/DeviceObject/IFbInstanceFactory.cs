// Stand-in of the host (IDE core) type IFbInstanceFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>An extension of the device object that names function blocks for the instances of drivers (plug-ins implement it).</summary>
    public interface IFbInstanceFactory
    {
        /// <summary>The diagnosis function block for the driver's instance of the IO provider; null or empty when the factory names none (<paramref name="libraryItem"/>: its library).</summary>
        string FBInstanceDiagnosis(IMetaObject driver, IIoProvider ioProvider, out ILibManItem libraryItem);
    }
}
