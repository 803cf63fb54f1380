// Stand-in of the host (IDE core) type AbstractBoxVariable of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A formal parameter of a block (the XML element "variable" in input, in-out or output variables).</summary>
    public abstract class AbstractBoxVariable
    {
        protected AbstractBoxVariable(string stDocumentation, string stFormalParameter, bool bNegated, EdgeModifier edge, StorageModifier storage, bool bHidden)
        {
            Documentation = stDocumentation;
            FormalParameter = stFormalParameter;
            Negated = bNegated;
            Edge = edge;
            Storage = storage;
            Hidden = bHidden;
        }

        protected AbstractBoxVariable(XmlElement element)
            : this(PlcOpenXml.Documentation(element, "documentation"), PlcOpenXml.Attribute(element, "formalParameter"), PlcOpenXml.Bool(element, "negated"),
                   PlcOpenXml.Edge(element), PlcOpenXml.Storage(element), PlcOpenXml.Bool(element, "hidden"))
        {
        }

        public string Documentation { get; }

        public string FormalParameter { get; set; }

        public bool Negated { get; }

        public EdgeModifier Edge { get; }

        public StorageModifier Storage { get; }

        public bool Hidden { get; }

        internal void Dump(XmlWriter writer)
        {
            writer.WriteStartElement("variable");
            writer.WriteAttributeString("formalParameter", FormalParameter ?? string.Empty);
            PlcOpenXml.WriteModifiers(writer, Negated, Edge, Storage);
            if (Hidden)
                writer.WriteAttributeString("hidden", "true");
            DumpConnectionPoint(writer);
            PlcOpenXml.WriteDocumentation(writer, "documentation", Documentation);
            writer.WriteEndElement();
        }

        protected abstract void DumpConnectionPoint(XmlWriter writer);
    }
}
