// Stand-in of the host (IDE core) type Jump of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A jump to a label (the XML element "jump"); a negated jump carries an entry "jump_negation" in its additional data.</summary>
    public class Jump : GraphicalObjectBase
    {
        public Jump(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal height, decimal width, string stGlobalId, ulong nExecutionOrderId, ConnectionPointIn connectionPointIn, string stLabel)
            : base(position, addData, stDocumentation, nLocalId, height, width, stGlobalId)
        {
            ExecutionOrderId = nExecutionOrderId;
            ConnectionPointIn = connectionPointIn;
            Label = stLabel;
        }

        public Jump(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            ConnectionPointIn = ConnectionPointIn.Read(element, reporter);
            Label = PlcOpenXml.Attribute(element, "label");
        }

        public ConnectionPointIn ConnectionPointIn { get; }

        public string Label { get; }

        public bool Negated
        {
            get { return AddDataFlag("jump_negation"); }
        }

        /// <summary>True when its additional data marks it as an intermediate element of a rung (an entry "ldintermediate" with "true").</summary>
        public bool Intermediate
        {
            get { return AddDataFlag("ldintermediate"); }
        }

        protected override string ElementName
        {
            get { return "jump"; }
        }

        public override IEnumerable<Connection> GetInputConnections()
        {
            return ConnectionPointIn == null ? Enumerable.Empty<Connection>() : ConnectionPointIn.GetInputConnections();
        }

        protected override void DumpAttributes(XmlWriter writer)
        {
            PlcOpenXml.WriteAttribute(writer, "label", Label ?? string.Empty);
            if (ExecutionOrderId != 0)
                PlcOpenXml.WriteAttribute(writer, "executionOrderId", ExecutionOrderId);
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
