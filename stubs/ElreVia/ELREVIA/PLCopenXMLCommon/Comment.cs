// Stand-in of the host (IDE core) type Comment of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A comment (the XML element "comment"), its text in "content".</summary>
    public class Comment : GraphicalObjectBase
    {
        public Comment(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal height, decimal width, string stGlobalId, string stContent)
            : base(position, addData, stDocumentation, nLocalId, height, width, stGlobalId)
        {
            Content = stContent;
        }

        public Comment(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            Content = PlcOpenXml.Documentation(element, "content");
        }

        public string Content { get; }

        protected override string ElementName
        {
            get { return "comment"; }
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
