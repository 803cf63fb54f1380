// Stand-in of the host (IDE core) type ConnectionPointIn of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>An input connection point (the XML element "connectionPointIn"): connections, or an expression.</summary>
    public class ConnectionPointIn
    {
        /// <summary>connectionsOrExpression: the connections, an expression, or null (not connected).</summary>
        public ConnectionPointIn(Position relPosition, ConnectionsOrExpression connectionsOrExpression, AddData addData, string stGlobalId)
        {
            RelPosition = relPosition;
            ConnectionsOrExpression = connectionsOrExpression;
            AddData = addData;
            GlobalId = stGlobalId;
        }

        public ConnectionPointIn(XmlElement element, IPLCopenXMLImportReporter reporter)
        {
            RelPosition = Position.Read(element, "relPosition");
            AddData = AddData.Read(element);
            GlobalId = PlcOpenXml.Attribute(element, "globalId");
            XmlElement expression = PlcOpenXml.Child(element, "expression");
            List<Connection> connections = PlcOpenXml.Children(element, "connection").Select(c => new Connection(c)).ToList();
            if (expression != null)
                ConnectionsOrExpression = new Expression(expression.InnerText);
            else if (connections.Count > 0)
                ConnectionsOrExpression = new Connections(connections);
        }

        public Position RelPosition { get; }

        public AddData AddData { get; }

        public string GlobalId { get; }

        public ConnectionsOrExpression ConnectionsOrExpression { get; set; }

        /// <summary>The connections of the point; none for an expression or an unconnected point.</summary>
        public IEnumerable<Connection> GetInputConnections()
        {
            return ConnectionsOrExpression == null ? Enumerable.Empty<Connection>() : ConnectionsOrExpression.GetInputConnections();
        }

        internal static ConnectionPointIn Read(XmlElement parent, IPLCopenXMLImportReporter reporter)
        {
            XmlElement element = PlcOpenXml.Child(parent, "connectionPointIn");
            return element == null ? null : new ConnectionPointIn(element, reporter);
        }

        public void Dump(XmlWriter writer)
        {
            writer.WriteStartElement("connectionPointIn");
            PlcOpenXml.WriteAttribute(writer, "globalId", GlobalId);
            if (RelPosition != null)
                RelPosition.Dump(writer, "relPosition");
            if (ConnectionsOrExpression is Expression expression)
                writer.WriteElementString("expression", expression.ExpressionText ?? string.Empty);
            else
            {
                foreach (Connection connection in GetInputConnections())
                    connection.Dump(writer);
            }
            if (AddData != null)
                AddData.Dump(writer);
            writer.WriteEndElement();
        }
    }
}
