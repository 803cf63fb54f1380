// Stand-in of the host (IDE core) type ParameterEventArgs: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A parameter of a device changed, as the device editor reports a change of the connector's parameters.</summary>
    public class ParameterEventArgs : ParameterChangedEventArgs
    {
        public ParameterEventArgs(IParameter parameter)
            : base(parameter)
        {
        }

        public ParameterEventArgs(IParameter parameter, int nConnectorId, string[] path)
            : base(parameter, nConnectorId, path)
        {
        }
    }
}
