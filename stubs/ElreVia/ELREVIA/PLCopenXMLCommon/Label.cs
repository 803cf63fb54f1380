// Stand-in of the host (IDE core) type Label of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A jump label (the XML element "label", its name in the attribute "label").</summary>
    public class Label : GraphicalObjectBase
    {
        public Label(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal height, decimal width, string stGlobalId, ulong nExecutionOrderId, string stLabel)
            : base(position, addData, stDocumentation, nLocalId, height, width, stGlobalId)
        {
            ExecutionOrderId = nExecutionOrderId;
            Name = stLabel;
        }

        public Label(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            Name = PlcOpenXml.Attribute(element, "label");
        }

        public string Name { get; }

        protected override string ElementName
        {
            get { return "label"; }
        }

        protected override void DumpAttributes(XmlWriter writer)
        {
            PlcOpenXml.WriteAttribute(writer, "label", Name ?? string.Empty);
            if (ExecutionOrderId != 0)
                PlcOpenXml.WriteAttribute(writer, "executionOrderId", ExecutionOrderId);
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
