// Stand-in of the host (IDE core) type IXmlDescriptionConverter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A converter of XML files, chosen by the name of the root element.</summary>
    public interface IXmlDescriptionConverter
    {
        string[] XmlRootElements { get; }
    }
}
