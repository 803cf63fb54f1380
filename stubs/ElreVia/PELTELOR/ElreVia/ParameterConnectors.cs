// Stand-in of the host (IDE core) type ParameterConnectors: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia
{
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// The connector of a parameter as parts (023) read it on <see cref="IParameter8"/>: it sits on IParameter21, which test
    /// doubles of other parts do not implement, so here it is an extension member (null for a parameter without it).
    /// </summary>
    public static class ParameterConnectors
    {
        extension(IParameter8 parameter)
        {
            public IConnector GetAssociatedConnector
            {
                get { return (parameter as IParameter21)?.GetAssociatedConnector; }
            }
        }
    }
}
