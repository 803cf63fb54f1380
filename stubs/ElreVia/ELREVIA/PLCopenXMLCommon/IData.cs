// Stand-in of the host (IDE core) type IData of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>One additional data entry of an element (name, what to do when unknown, content).</summary>
    public interface IData
    {
        HandleUnknown HandleUnknown { get; }

        string Name { get; }

        XmlDocument Content { get; }
    }
}
