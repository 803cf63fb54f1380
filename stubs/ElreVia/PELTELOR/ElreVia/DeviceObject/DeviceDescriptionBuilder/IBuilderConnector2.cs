// Stand-in of the host (IDE core) type IBuilderConnector2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderConnector2 : IBuilderConnector
    {
        /// <summary>A section of the connector's host parameters (appended after those it has).</summary>
        IBuilderParameterSection AddParameterSection(IBuilderStringRef name);
    }
}
