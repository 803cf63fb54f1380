// Stand-in of the host (IDE core) type Contact of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A contact of a rung (the XML element "contact"): reads its variable.</summary>
    public class Contact : GraphicalObjectBase
    {
        public Contact(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal height, decimal width, string stGlobalId, ConnectionPointIn connectionPointIn, bool bNegated, string stVariable, EdgeModifier edge, StorageModifier storage)
            : base(position, addData, stDocumentation, nLocalId, height, width, stGlobalId)
        {
            ConnectionPointIn = connectionPointIn;
            ConnectionPointOut = new ConnectionPointOut(null, null, null, null, null, false);
            Negated = bNegated;
            Variable = stVariable;
            Edge = edge;
            Storage = storage;
        }

        public Contact(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            ConnectionPointIn = ConnectionPointIn.Read(element, reporter);
            ConnectionPointOut = ConnectionPointOut.Read(element);
            Variable = PlcOpenXml.Text(PlcOpenXml.Child(element, "variable"));
            Negated = PlcOpenXml.Bool(element, "negated");
            Edge = PlcOpenXml.Edge(element);
            Storage = PlcOpenXml.Storage(element);
        }

        public ConnectionPointIn ConnectionPointIn { get; }

        public ConnectionPointOut ConnectionPointOut { get; }

        public string Variable { get; }

        public bool Negated { get; }

        public EdgeModifier Edge { get; }

        public StorageModifier Storage { get; }

        protected override string ElementName
        {
            get { return "contact"; }
        }

        public override IEnumerable<Connection> GetInputConnections()
        {
            return ConnectionPointIn == null ? Enumerable.Empty<Connection>() : ConnectionPointIn.GetInputConnections();
        }

        protected override void DumpAttributes(XmlWriter writer)
        {
            PlcOpenXml.WriteModifiers(writer, Negated, Edge, Storage);
        }

        protected override void DumpContent(XmlWriter writer)
        {
            if (ConnectionPointIn != null)
                ConnectionPointIn.Dump(writer);
            if (ConnectionPointOut != null)
                ConnectionPointOut.Dump(writer);
            writer.WriteElementString("variable", Variable ?? string.Empty);
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
