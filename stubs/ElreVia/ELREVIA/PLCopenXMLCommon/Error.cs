// Stand-in of the host (IDE core) type Error of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>An error element of a body (the XML element "error"), its text in "content".</summary>
    public class Error : GraphicalObjectBase
    {
        public Error(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            Content = PlcOpenXml.Documentation(element, "content");
        }

        public string Content { get; }

        protected override string ElementName
        {
            get { return "error"; }
        }

        protected override void DumpContent(XmlWriter writer)
        {
            PlcOpenXml.WriteDocumentation(writer, "content", Content ?? string.Empty);
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
