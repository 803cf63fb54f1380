// Stand-in of the host (IDE core) type InOutVariable of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A variable read and written by a body (the XML element "inOutVariable").</summary>
    public class InOutVariable : GraphicalObjectBase
    {
        public InOutVariable(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            ConnectionPointIn = ConnectionPointIn.Read(element, reporter);
            ConnectionPointOut = ConnectionPointOut.Read(element);
            Expression = PlcOpenXml.Text(PlcOpenXml.Child(element, "expression"));
        }

        public ConnectionPointIn ConnectionPointIn { get; }

        public ConnectionPointOut ConnectionPointOut { get; }

        public string Expression { get; }

        protected override string ElementName
        {
            get { return "inOutVariable"; }
        }

        public override IEnumerable<Connection> GetInputConnections()
        {
            return ConnectionPointIn == null ? Enumerable.Empty<Connection>() : ConnectionPointIn.GetInputConnections();
        }

        protected override void DumpContent(XmlWriter writer)
        {
            if (ConnectionPointIn != null)
                ConnectionPointIn.Dump(writer);
            if (ConnectionPointOut != null)
                ConnectionPointOut.Dump(writer);
            writer.WriteElementString("expression", Expression ?? string.Empty);
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
