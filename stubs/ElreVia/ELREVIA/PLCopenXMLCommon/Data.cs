// Stand-in of the host (IDE core) type Data of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>One additional data entry (the XML element "data" inside "addData").</summary>
    public class Data
    {
        public Data(string stName, string stHandleUnknown, XmlDocument content)
        {
            Name = stName;
            HandleUnknown = stHandleUnknown;
            Content = content;
        }

        public string Name { get; }

        /// <summary>"preserve", "discard" or "implementation".</summary>
        public string HandleUnknown { get; }

        public XmlDocument Content { get; }
    }
}
