// Stand-in of the host (IDE core) type IBuilderParameterSection: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A section of a connector's host parameters: the parameters in it, in their order.</summary>
    public interface IBuilderParameterSection
    {
        IBuilderParameter AddParameter(int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValue);
    }
}
