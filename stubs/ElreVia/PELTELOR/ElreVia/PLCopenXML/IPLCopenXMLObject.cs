// Stand-in of the host (IDE core) type IPLCopenXMLObject of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLObject
    {
        string Name { get; }

        IPLCopenXMLObject[] Children { get; }
    }
}
