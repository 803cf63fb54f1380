// Missing vendor code (Aldario.Common.XmlUtilities), written for part 086: a dictionary that the XmlSerializer can write.
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Aldario.Common.XmlUtilities
{
    /// <summary>
    /// A dictionary that the XmlSerializer can write and read: one "item" element per entry with its
    /// "key" and "value" elements (each as the XmlSerializer writes the key and value type).
    /// </summary>
    public class XmlDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey), new XmlRootAttribute("key"));
            var valueSerializer = new XmlSerializer(typeof(TValue), new XmlRootAttribute("value"));
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
                return;
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element && reader.LocalName == "item")
            {
                reader.ReadStartElement("item");
                reader.MoveToContent();
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.MoveToContent();
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.MoveToContent();
                reader.ReadEndElement();
                reader.MoveToContent();
                Add(key, value);
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey), new XmlRootAttribute("key"));
            var valueSerializer = new XmlSerializer(typeof(TValue), new XmlRootAttribute("value"));
            var noNamespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
            foreach (KeyValuePair<TKey, TValue> entry in this)
            {
                writer.WriteStartElement("item");
                keySerializer.Serialize(writer, entry.Key, noNamespaces);
                valueSerializer.Serialize(writer, entry.Value, noNamespaces);
                writer.WriteEndElement();
            }
        }
    }
}
