// Stand-in of the host (IDE core) type ParameterSections: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The section of a parameter as parts call it on IParameter (tests' parameters implement IParameter without it): that
    /// of an <see cref="IParameter10"/> (the device object plug-in's), else none (null).
    /// </summary>
    public static class ParameterSections
    {
        extension(IParameter parameter)
        {
            public IParameterSection Section
            {
                get { return (parameter as IParameter10)?.Section; }
            }
        }
    }
}
