// Stand-in of the host (IDE core) type GraphicalObjectBase of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// An element of a graphical body (FBD, LD, SFC) with what all of them have: local id, size, position, global id,
    /// additional data and documentation. Read from its XML element, or made from values and written back.
    /// </summary>
    public abstract class GraphicalObjectBase
    {
        protected GraphicalObjectBase(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal height, decimal width, string stGlobalId)
        {
            Position = position;
            AddData = addData;
            Documentation = stDocumentation;
            LocalId = nLocalId;
            Height = height;
            Width = width;
            GlobalId = stGlobalId;
        }

        /// <summary>Reads the shared attributes and children. bSfc: the element is read from an SFC body (the stand-in reads the same).</summary>
        protected GraphicalObjectBase(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
        {
            Position = Position.Read(element, "position");
            AddData = AddData.Read(element);
            Documentation = PlcOpenXml.Documentation(element, "documentation");
            LocalId = PlcOpenXml.ULong(element, "localId");
            Height = PlcOpenXml.Decimal(element, "height");
            Width = PlcOpenXml.Decimal(element, "width");
            GlobalId = PlcOpenXml.Attribute(element, "globalId");
            ExecutionOrderId = PlcOpenXml.ULong(element, "executionOrderId");
        }

        public Position Position { get; }

        public AddData AddData { get; }

        public string Documentation { get; }

        public ulong LocalId { get; set; }

        public decimal Height { get; }

        public decimal Width { get; }

        public string GlobalId { get; }

        public ulong ExecutionOrderId { get; protected set; }

        /// <summary>The name of the element in the XML body.</summary>
        protected abstract string ElementName { get; }

        /// <summary>The connections this element's inputs take; none for an element without inputs.</summary>
        public virtual IEnumerable<Connection> GetInputConnections()
        {
            return Enumerable.Empty<Connection>();
        }

        /// <summary>True when no element of the body takes this element's output.</summary>
        public virtual bool IsTerminal(IGraphicalLanguage language)
        {
            return !language.GetAllObjects().Any(g => g != this && g.GetInputConnections().Any(c => c.RefLocalId == LocalId));
        }

        /// <summary>The factory's part for this element (the factory's method for the element's type).</summary>
        public abstract T CreateImplementationPart<T>(IImplementationPartFactory<T> factory);

        /// <summary>Writes the element.</summary>
        public void Dump(XmlWriter writer)
        {
            writer.WriteStartElement(ElementName);
            PlcOpenXml.WriteAttribute(writer, "localId", LocalId);
            if (Height != 0m)
                writer.WriteAttributeString("height", PlcOpenXml.InvariantDecimal(Height));
            if (Width != 0m)
                writer.WriteAttributeString("width", PlcOpenXml.InvariantDecimal(Width));
            PlcOpenXml.WriteAttribute(writer, "globalId", GlobalId);
            DumpAttributes(writer);
            (Position ?? new Position(0m, 0m)).Dump(writer, "position");
            DumpContent(writer);
            if (AddData != null)
                AddData.Dump(writer);
            PlcOpenXml.WriteDocumentation(writer, "documentation", Documentation);
            writer.WriteEndElement();
        }

        protected virtual void DumpAttributes(XmlWriter writer)
        {
        }

        protected virtual void DumpContent(XmlWriter writer)
        {
        }

        /// <summary>True when the additional data holds the entry (by the last part of its name) with the text "true".</summary>
        protected bool AddDataFlag(string stLastPart)
        {
            string st = AddData == null ? null : AddData.FindText(stLastPart);
            return st != null && st.Trim() == "true";
        }
    }
}
