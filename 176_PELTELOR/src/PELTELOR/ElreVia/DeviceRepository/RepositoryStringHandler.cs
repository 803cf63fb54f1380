using System.Linq;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// Holds only the identifier of a repository String element; the file table argument is not
    /// used.
    /// </summary>
    internal class RepositoryStringHandler
    {
        /// <summary>
        /// Create base stringhandler instance and read base information
        /// such as string id.
        /// </summary>
        /// <param name="node"></param>
        public RepositoryStringHandler(XmlElement node, LocalizedFileTable fileTable)
        {
            // A missing attribute gives an empty string from GetAttribute, which is interned as
            // is.
            _stIdentifier = string.Intern(node.GetAttribute("identifier"));
        }

        /// <summary>
        /// Create base stringhandler instance and read base information
        /// such as string id.
        /// </summary>
        /// <param name="reader"></param>
        public RepositoryStringHandler(XmlReader reader, LocalizedFileTable fileTable)
        {
            _stIdentifier = string.Intern(reader.GetAttribute("identifier"));
            // The reader is on the String element itself, so Skip passes it whole; the loop then
            // skips further siblings up to the parent's end tag, which the following Read
            // consumes.
            while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
            {
                // skip other child nodes
                reader.Skip();
            }

            // move to next node
            reader.Read();
        }

        string _stIdentifier;

        /// <summary>
        /// Get the string identifier for this string element
        /// </summary>
        public string Identifier
        {
            get { return _stIdentifier; }
        }
    }
}
