// Stand-in of the host (IDE core) type IPLCopenXMLFile of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLFile
    {
        /// <summary>The top-level objects of the file.</summary>
        IPLCopenXMLObject[] Objects { get; }
    }
}
