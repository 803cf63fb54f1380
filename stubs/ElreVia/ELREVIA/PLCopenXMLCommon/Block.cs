// Stand-in of the host (IDE core) type Block of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A block (the XML element "block"): a function, function block, operator or program call with its variables.</summary>
    public class Block : GraphicalObjectBase
    {
        public Block(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal height, decimal width, string stGlobalId, ulong nExecutionOrderId, IList<BoxInputVariable> inputVariables, IList<BoxInOutVariable> inOutVariables, IList<BoxOutputVariable> outputVariables, string stTypeName, string stInstanceName)
            : base(position, addData, stDocumentation, nLocalId, height, width, stGlobalId)
        {
            ExecutionOrderId = nExecutionOrderId;
            InputVariables = inputVariables ?? new List<BoxInputVariable>();
            InOutVariables = inOutVariables ?? new List<BoxInOutVariable>();
            OutputVariables = outputVariables ?? new List<BoxOutputVariable>();
            TypeName = stTypeName;
            InstanceName = stInstanceName;
        }

        public Block(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            InputVariables = PlcOpenXml.Children(PlcOpenXml.Child(element, "inputVariables"), "variable").Select(e => new BoxInputVariable(e, reporter)).ToList();
            InOutVariables = PlcOpenXml.Children(PlcOpenXml.Child(element, "inOutVariables"), "variable").Select(e => new BoxInOutVariable(e, reporter)).ToList();
            OutputVariables = PlcOpenXml.Children(PlcOpenXml.Child(element, "outputVariables"), "variable").Select(e => new BoxOutputVariable(e)).ToList();
            TypeName = PlcOpenXml.Attribute(element, "typeName");
            InstanceName = PlcOpenXml.Attribute(element, "instanceName");
        }

        /// <summary>isNotTerminalHandler(element, block local id): true when the element takes the block although no connection says so.</summary>
        public Block(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc, System.Func<GraphicalObjectBase, ulong, bool> isNotTerminalHandler)
            : this(element, reporter, bSfc)
        {
            _isNotTerminalHandler = isNotTerminalHandler;
        }

        readonly System.Func<GraphicalObjectBase, ulong, bool> _isNotTerminalHandler;

        public IList<BoxInputVariable> InputVariables { get; }

        public IList<BoxInOutVariable> InOutVariables { get; }

        public IList<BoxOutputVariable> OutputVariables { get; }

        public string TypeName { get; }

        public string InstanceName { get; }

        /// <summary>The call type written in the additional data (an entry "fbdcalltype": "function", "functionblock", "operator", ...), or null.</summary>
        public string FBDCallType
        {
            get { return AddData == null ? null : AddData.FindText("fbdcalltype"); }
        }

        /// <summary>The input parameter types written in the additional data (an entry "inputparamtypes"), or null.</summary>
        public string FBDInputParamTypes
        {
            get { return AddData == null ? null : AddData.FindText("inputparamtypes"); }
        }

        /// <summary>The output parameter types written in the additional data (an entry "outputparamtypes"), or null.</summary>
        public string FBDOutputParamTypes
        {
            get { return AddData == null ? null : AddData.FindText("outputparamtypes"); }
        }

        /// <summary>The structured text of an execute box, written in the additional data (an entry "stcode"), or null.</summary>
        public string STCode
        {
            get { return AddData == null ? null : AddData.FindText("stcode"); }
        }

        /// <summary>
        /// True when no element takes the block's outputs; an element for which the handler given at reading answers
        /// true (e.g. a parallel branch that takes the block) also makes the block not terminal.
        /// </summary>
        public override bool IsTerminal(IGraphicalLanguage language)
        {
            if (!base.IsTerminal(language))
                return false;
            return _isNotTerminalHandler == null || !language.GetAllObjects().Any(g => _isNotTerminalHandler(g, LocalId));
        }

        protected override string ElementName
        {
            get { return "block"; }
        }

        public override IEnumerable<Connection> GetInputConnections()
        {
            return InputVariables.SelectMany(v => v.GetInputConnections()).Concat(InOutVariables.Where(v => v.ConnectionPointIn != null).SelectMany(v => v.ConnectionPointIn.GetInputConnections()));
        }

        protected override void DumpAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString("typeName", TypeName ?? string.Empty);
            PlcOpenXml.WriteAttribute(writer, "instanceName", InstanceName);
            if (ExecutionOrderId != 0)
                PlcOpenXml.WriteAttribute(writer, "executionOrderId", ExecutionOrderId);
        }

        protected override void DumpContent(XmlWriter writer)
        {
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
