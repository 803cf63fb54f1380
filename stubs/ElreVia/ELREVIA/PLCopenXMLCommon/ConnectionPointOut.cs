// Stand-in of the host (IDE core) type ConnectionPointOut of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>An output connection point (the XML element "connectionPointOut"), with an optional expression.</summary>
    public class ConnectionPointOut
    {
        public ConnectionPointOut(Position relPosition, string stExpression, AddData addData, string stGlobalId, string stFormalParameter, bool bNegated)
        {
            RelPosition = relPosition;
            Expression = stExpression;
            AddData = addData;
            GlobalId = stGlobalId;
            FormalParameter = stFormalParameter;
            Negated = bNegated;
        }

        internal ConnectionPointOut(XmlElement element)
            : this(Position.Read(element, "relPosition"), PlcOpenXml.Text(PlcOpenXml.Child(element, "expression")), AddData.Read(element),
                   PlcOpenXml.Attribute(element, "globalId"), PlcOpenXml.Attribute(element, "formalParameter"), PlcOpenXml.Bool(element, "negated"))
        {
        }

        public Position RelPosition { get; }

        public string Expression { get; }

        public AddData AddData { get; }

        public string GlobalId { get; }

        public string FormalParameter { get; }

        public bool Negated { get; }

        internal static ConnectionPointOut Read(XmlElement parent)
        {
            XmlElement element = PlcOpenXml.Child(parent, "connectionPointOut");
            return element == null ? null : new ConnectionPointOut(element);
        }

        internal void Dump(XmlWriter writer)
        {
            writer.WriteStartElement("connectionPointOut");
            PlcOpenXml.WriteAttribute(writer, "globalId", GlobalId);
            PlcOpenXml.WriteAttribute(writer, "formalParameter", FormalParameter);
            if (Negated)
                writer.WriteAttributeString("negated", "true");
            if (RelPosition != null)
                RelPosition.Dump(writer, "relPosition");
            if (Expression != null)
                writer.WriteElementString("expression", Expression);
            if (AddData != null)
                AddData.Dump(writer);
            writer.WriteEndElement();
        }
    }
}
