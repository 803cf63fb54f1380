// Stand-in of the host (IDE core) type VendorElement of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>An element of a vendor (the XML element "vendorElement"): its text in "alternativeText", with box-like variables.</summary>
    public class VendorElement : GraphicalObjectBase
    {
        public VendorElement(Position position, AddData addData, string stAlternativeText, ulong nLocalId, decimal height, decimal width, string stGlobalId, ulong nExecutionOrderId, IList<BoxInputVariable> inputVariables, IList<BoxInOutVariable> inOutVariables, IList<BoxOutputVariable> outputVariables)
            : base(position, addData, null, nLocalId, height, width, stGlobalId)
        {
            AlternativeText = stAlternativeText;
            ExecutionOrderId = nExecutionOrderId;
            InputVariables = inputVariables ?? new List<BoxInputVariable>();
            InOutVariables = inOutVariables ?? new List<BoxInOutVariable>();
            OutputVariables = outputVariables ?? new List<BoxOutputVariable>();
        }

        public VendorElement(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            AlternativeText = PlcOpenXml.Documentation(element, "alternativeText");
            InputVariables = PlcOpenXml.Children(PlcOpenXml.Child(element, "inputVariables"), "variable").Select(e => new BoxInputVariable(e, reporter)).ToList();
            InOutVariables = PlcOpenXml.Children(PlcOpenXml.Child(element, "inOutVariables"), "variable").Select(e => new BoxInOutVariable(e, reporter)).ToList();
            OutputVariables = PlcOpenXml.Children(PlcOpenXml.Child(element, "outputVariables"), "variable").Select(e => new BoxOutputVariable(e)).ToList();
        }

        public string AlternativeText { get; }

        public IList<BoxInputVariable> InputVariables { get; }

        public IList<BoxInOutVariable> InOutVariables { get; }

        public IList<BoxOutputVariable> OutputVariables { get; }

        protected override string ElementName
        {
            get { return "vendorElement"; }
        }

        public override IEnumerable<Connection> GetInputConnections()
        {
            return InputVariables.SelectMany(v => v.GetInputConnections()).Concat(InOutVariables.Where(v => v.ConnectionPointIn != null).SelectMany(v => v.ConnectionPointIn.GetInputConnections()));
        }

        protected override void DumpAttributes(XmlWriter writer)
        {
            if (ExecutionOrderId != 0)
                PlcOpenXml.WriteAttribute(writer, "executionOrderId", ExecutionOrderId);
        }

        protected override void DumpContent(XmlWriter writer)
        {
            PlcOpenXml.WriteDocumentation(writer, "alternativeText", AlternativeText ?? string.Empty);
            writer.WriteStartElement("inputVariables");
            foreach (BoxInputVariable variable in InputVariables)
                variable.Dump(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("inOutVariables");
            foreach (BoxInOutVariable variable in InOutVariables)
                variable.Dump(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("outputVariables");
            foreach (BoxOutputVariable variable in OutputVariables)
                variable.Dump(writer);
            writer.WriteEndElement();
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
