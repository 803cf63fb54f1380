// Stand-in of the host (IDE core) type InVariable of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A variable or expression read by a body (the XML element "inVariable").</summary>
    public class InVariable : GraphicalObjectBase
    {
        public InVariable(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal height, decimal width, string stGlobalId, ulong nExecutionOrderId, ConnectionPointOut connectionPointOut, string stExpression, bool bNegated, EdgeModifier edge, StorageModifier storage)
            : base(position, addData, stDocumentation, nLocalId, height, width, stGlobalId)
        {
            ExecutionOrderId = nExecutionOrderId;
            ConnectionPointOut = connectionPointOut;
            Expression = stExpression;
            Negated = bNegated;
            Edge = edge;
            Storage = storage;
        }

        public InVariable(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            ConnectionPointOut = ConnectionPointOut.Read(element);
            Expression = PlcOpenXml.Text(PlcOpenXml.Child(element, "expression"));
            Negated = PlcOpenXml.Bool(element, "negated");
            Edge = PlcOpenXml.Edge(element);
            Storage = PlcOpenXml.Storage(element);
        }

        public ConnectionPointOut ConnectionPointOut { get; }

        public string Expression { get; }

        public bool Negated { get; }

        public EdgeModifier Edge { get; }

        public StorageModifier Storage { get; }

        protected override string ElementName
        {
            get { return "inVariable"; }
        }

        protected override void DumpAttributes(XmlWriter writer)
        {
            if (ExecutionOrderId != 0)
                PlcOpenXml.WriteAttribute(writer, "executionOrderId", ExecutionOrderId);
            PlcOpenXml.WriteModifiers(writer, Negated, Edge, Storage);
        }

        protected override void DumpContent(XmlWriter writer)
        {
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
