// Stand-in of the host (IDE core) type IUpdateDeviceParametersFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A plug-in asked while a device is updated to another device description: for each connector it
    /// matches, how the parameters of the old device are merged with those of the new description.
    /// </summary>
    public interface IUpdateDeviceParametersFactory
    {
        bool GetMatch(IDeviceObject deviceObject, IConnector connector);

        void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector);

        /// <summary>False when the plug-in handled the parameter itself; true lets the default merge run.</summary>
        bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam);

        /// <summary>Whether a parameter that only the new description has is added.</summary>
        bool AddParameter(IParameterSet paramset, IParameter newparam);

        void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector);
    }
}
