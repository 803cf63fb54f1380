// Stand-in of the host (IDE core) type Connector of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A connector (the XML element "connector"): a named end of a line that a continuation of the same name goes on from.</summary>
    public class Connector : GraphicalObjectBase
    {
        public Connector(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            Name = PlcOpenXml.Attribute(element, "name");
            ConnectionPointIn = ConnectionPointIn.Read(element, reporter);
        }

        public string Name { get; }

        public ConnectionPointIn ConnectionPointIn { get; }

        protected override string ElementName
        {
            get { return "connector"; }
        }

        public override IEnumerable<Connection> GetInputConnections()
        {
            return ConnectionPointIn == null ? Enumerable.Empty<Connection>() : ConnectionPointIn.GetInputConnections();
        }

        protected override void DumpAttributes(XmlWriter writer)
        {
            PlcOpenXml.WriteAttribute(writer, "name", Name);
        }

        protected override void DumpContent(XmlWriter writer)
        {
            if (ConnectionPointIn != null)
                ConnectionPointIn.Dump(writer);
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
