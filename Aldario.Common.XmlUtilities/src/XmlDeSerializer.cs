// Missing vendor code (Aldario.Common.XmlUtilities), written for parts 086, 121 and 127: reads objects from XML files and writes them to XML text and files.
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Aldario.Common.XmlUtilities
{
    /// <summary>Reads an object from XML (a file, a stream or a text) written by the XmlSerializer, and writes one to XML text or a file.</summary>
    public static class XmlDeSerializer
    {
        /// <summary>
        /// Deserializes the file into a <typeparamref name="T"/>. A file that does not hold a
        /// <typeparamref name="T"/> throws InvalidOperationException (as the XmlSerializer does).
        /// </summary>
        public static T XMLDeserializeFile<T>(this string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>As XMLDeserializeFile, with the serializer's attributes overridden (null: none).</summary>
        public static T XMLDeserializeFile<T>(this string filePath, XmlAttributeOverrides overrides)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return (T)new XmlSerializer(typeof(T), overrides).Deserialize(stream);
            }
        }

        /// <summary>Deserializes the stream (from its current position) into a <typeparamref name="T"/>.</summary>
        public static T XMLDeserializeStream<T>(this Stream stream)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        /// <summary>Deserializes the XML text into a <typeparamref name="T"/>.</summary>
        public static T XMLDeserializeString<T>(this string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// The object as indented XML text; with <paramref name="xmlRootNode"/> the text starts with
        /// the XML declaration, else it is only the object's element.
        /// </summary>
        public static string XMLSerializeToString<T>(T obj, bool xmlRootNode = true)
        {
            var text = new StringBuilder();
            var settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = !xmlRootNode };
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
            return text.ToString();
        }

        /// <summary>Writes the object as indented XML (with the XML declaration) to the file, replacing it.</summary>
        public static void XMLSerializeToFile<T>(string filePath, T obj)
        {
            using (XmlWriter writer = XmlWriter.Create(filePath, new XmlWriterSettings { Indent = true }))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
        }
    }
}
