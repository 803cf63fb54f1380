// Stand-in of the host (IDE core) type Connection of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Globalization;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A connection to the output of another element (the XML element "connection": refLocalId, formalParameter).</summary>
    public class Connection
    {
        /// <summary>The name of the additional data entry that holds the branch id of a connection (an element "BranchId").</summary>
        public const string DataNameBranchId = "BranchId";

        public Connection(Position position, AddData addData, string stGlobalId, ulong nRefLocalId, string stFormalParameter)
        {
            Position = position;
            AddData = addData;
            GlobalId = stGlobalId;
            RefLocalId = nRefLocalId;
            FormalParameter = stFormalParameter;
        }

        internal Connection(XmlElement element)
            : this(Position.Read(element, "position"), AddData.Read(element), PlcOpenXml.Attribute(element, "globalId"),
                   PlcOpenXml.ULong(element, "refLocalId"), PlcOpenXml.Attribute(element, "formalParameter"))
        {
        }

        public Position Position { get; }

        public AddData AddData { get; }

        public string GlobalId { get; }

        public ulong RefLocalId { get; set; }

        public string FormalParameter { get; set; }

        /// <summary>The branch id stored in the connection's additional data, 0 if none.</summary>
        public long BranchId
        {
            get
            {
                long n;
                string st = AddData == null ? null : AddData.FindText(DataNameBranchId);
                return st != null && long.TryParse(st.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0;
            }
        }

        internal void Dump(XmlWriter writer)
        {
            writer.WriteStartElement("connection");
            PlcOpenXml.WriteAttribute(writer, "globalId", GlobalId);
            PlcOpenXml.WriteAttribute(writer, "refLocalId", RefLocalId);
            if (!string.IsNullOrEmpty(FormalParameter))
                writer.WriteAttributeString("formalParameter", FormalParameter);
            if (Position != null)
                Position.Dump(writer, "position");
            if (AddData != null)
                AddData.Dump(writer);
            writer.WriteEndElement();
        }
    }
}
