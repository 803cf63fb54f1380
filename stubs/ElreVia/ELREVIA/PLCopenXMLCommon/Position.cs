// Stand-in of the host (IDE core) type Position of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A position in the drawing (the XML elements "position" and "relPosition").</summary>
    public class Position
    {
        public Position(decimal x, decimal y)
        {
            X = x;
            Y = y;
        }

        public decimal X { get; }

        public decimal Y { get; }

        internal static Position Read(XmlElement parent, string stName)
        {
            XmlElement element = PlcOpenXml.Child(parent, stName);
            return element == null ? null : new Position(PlcOpenXml.Decimal(element, "x"), PlcOpenXml.Decimal(element, "y"));
        }

        internal void Dump(XmlWriter writer, string stName)
        {
            writer.WriteStartElement(stName);
            writer.WriteAttributeString("x", PlcOpenXml.InvariantDecimal(X));
            writer.WriteAttributeString("y", PlcOpenXml.InvariantDecimal(Y));
            writer.WriteEndElement();
        }
    }
}
