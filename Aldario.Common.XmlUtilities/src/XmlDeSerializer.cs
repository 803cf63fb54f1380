// Missing vendor code (Aldario.Common.XmlUtilities), written for part 086: reads objects from XML files.
using System.IO;
using System.Xml.Serialization;

namespace Aldario.Common.XmlUtilities
{
    /// <summary>Reads an object from an XML file written by the XmlSerializer.</summary>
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
    }
}
