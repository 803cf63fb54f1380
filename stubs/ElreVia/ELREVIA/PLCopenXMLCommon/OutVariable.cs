// Stand-in of the host (IDE core) type OutVariable of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A variable written by a body (the XML element "outVariable").</summary>
    public class OutVariable : GraphicalObjectBase
    {
        public OutVariable(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal height, decimal width, string stGlobalId, ulong nExecutionOrderId, ConnectionPointIn connectionPointIn, string stExpression, bool bNegated, EdgeModifier edge, StorageModifier storage)
            : base(position, addData, stDocumentation, nLocalId, height, width, stGlobalId)
        {
            ExecutionOrderId = nExecutionOrderId;
            ConnectionPointIn = connectionPointIn;
            Expression = stExpression;
            Negated = bNegated;
            Edge = edge;
            Storage = storage;
        }

        public OutVariable(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            ConnectionPointIn = ConnectionPointIn.Read(element, reporter);
            Expression = PlcOpenXml.Text(PlcOpenXml.Child(element, "expression"));
            Negated = PlcOpenXml.Bool(element, "negated");
            Edge = PlcOpenXml.Edge(element);
            Storage = PlcOpenXml.Storage(element);
        }

        public ConnectionPointIn ConnectionPointIn { get; }

        public string Expression { get; }

        public bool Negated { get; }

        public EdgeModifier Edge { get; }

        public StorageModifier Storage { get; }

        /// <summary>True when its additional data marks it as an intermediate element of a rung (an entry "ldintermediate" with "true").</summary>
        public bool Intermediate
        {
            get { return AddDataFlag("ldintermediate"); }
        }

        protected override string ElementName
        {
            get { return "outVariable"; }
        }

        public override IEnumerable<Connection> GetInputConnections()
        {
            return ConnectionPointIn == null ? Enumerable.Empty<Connection>() : ConnectionPointIn.GetInputConnections();
        }

        protected override void DumpAttributes(XmlWriter writer)
        {
            if (ExecutionOrderId != 0)
                PlcOpenXml.WriteAttribute(writer, "executionOrderId", ExecutionOrderId);
            PlcOpenXml.WriteModifiers(writer, Negated, Edge, Storage);
        }

        protected override void DumpContent(XmlWriter writer)
        {
            if (ConnectionPointIn != null)
                ConnectionPointIn.Dump(writer);
            writer.WriteElementString("expression", Expression ?? string.Empty);
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
