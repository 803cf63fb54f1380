// Stand-in of the host (IDE core) PLCopen XML exchange plug-in: reading and writing helpers of the graphical body elements
// (internal to the stand-in); not the real host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>Reads and writes the attributes and child elements that the body elements share (IEC 61131-10 XML).</summary>
    internal static class PlcOpenXml
    {
        internal static XmlElement Child(XmlElement element, string stName)
        {
            if (element == null)
                return null;
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement child && child.LocalName == stName)
                    return child;
            }
            return null;
        }

        internal static IEnumerable<XmlElement> Children(XmlElement element, string stName)
        {
            if (element == null)
                yield break;
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement child && (stName == null || child.LocalName == stName))
                    yield return child;
            }
        }

        internal static string Attribute(XmlElement element, string stName)
        {
            return element != null && element.HasAttribute(stName) ? element.GetAttribute(stName) : null;
        }

        internal static ulong ULong(XmlElement element, string stName)
        {
            ulong n;
            string st = Attribute(element, stName);
            return st != null && ulong.TryParse(st, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0;
        }

        internal static decimal Decimal(XmlElement element, string stName)
        {
            decimal d;
            string st = Attribute(element, stName);
            return st != null && decimal.TryParse(st, NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? d : 0m;
        }

        internal static bool Bool(XmlElement element, string stName)
        {
            string st = Attribute(element, stName);
            return st != null && (st == "true" || st == "1");
        }

        internal static EdgeModifier Edge(XmlElement element)
        {
            switch (Attribute(element, "edge"))
            {
                case "rising": return EdgeModifier.Rising;
                case "falling": return EdgeModifier.Falling;
                default: return EdgeModifier.None;
            }
        }

        internal static StorageModifier Storage(XmlElement element)
        {
            switch (Attribute(element, "storage"))
            {
                case "set": return StorageModifier.Set;
                case "reset": return StorageModifier.Reset;
                default: return StorageModifier.None;
            }
        }

        internal static string Text(XmlElement element)
        {
            return element == null ? null : element.InnerText;
        }

        /// <summary>The text of a documentation-like child: its xhtml child's text, or its own text.</summary>
        internal static string Documentation(XmlElement element, string stName)
        {
            XmlElement doc = Child(element, stName);
            if (doc == null)
                return null;
            XmlElement xhtml = Child(doc, "xhtml");
            return xhtml != null ? xhtml.InnerText : doc.InnerText;
        }

        internal static void WriteDocumentation(XmlWriter writer, string stName, string stText)
        {
            if (stText == null)
                return;
            writer.WriteStartElement(stName);
            writer.WriteStartElement("xhtml", "http://www.w3.org/1999/xhtml");
            writer.WriteString(stText);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        internal static void WriteAttribute(XmlWriter writer, string stName, string stValue)
        {
            if (stValue != null)
                writer.WriteAttributeString(stName, stValue);
        }

        internal static void WriteAttribute(XmlWriter writer, string stName, ulong nValue)
        {
            writer.WriteAttributeString(stName, nValue.ToString(CultureInfo.InvariantCulture));
        }

        internal static void WriteModifiers(XmlWriter writer, bool bNegated, EdgeModifier edge, StorageModifier storage)
        {
            if (bNegated)
                writer.WriteAttributeString("negated", "true");
            if (edge == EdgeModifier.Rising)
                writer.WriteAttributeString("edge", "rising");
            else if (edge == EdgeModifier.Falling)
                writer.WriteAttributeString("edge", "falling");
            if (storage == StorageModifier.Set)
                writer.WriteAttributeString("storage", "set");
            else if (storage == StorageModifier.Reset)
                writer.WriteAttributeString("storage", "reset");
        }

        internal static string InvariantDecimal(decimal d)
        {
            return d.ToString(CultureInfo.InvariantCulture);
        }
    }
}
