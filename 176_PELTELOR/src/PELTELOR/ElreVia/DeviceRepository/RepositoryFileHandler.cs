/*
 * Pairs an identifier with an IRepositoryFile built from a file reference element, read either
 * from a DOM element or through an XmlReader. Only a fileref value of "local" produces a
 * LocalFile. Any other value leaves the file null, so OpenFileStream throws IOException and
 * GetFile returns null. A missing fileref attribute throws ArgumentException, which AddFileTable
 * in LocalizedFileTable catches and logs, dropping that entry.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class RepositoryFileHandler		
	{
		private IRepositoryFile m_rfFile;
        private string m_stIdentifier;

        public RepositoryFileHandler(System.Xml.XmlElement node, LocalizedFileTable fileTable)
        {
            m_stIdentifier = node.GetAttribute("identifier");
            string p_stFileRef = node.GetAttribute("fileref");
            if (p_stFileRef == null)
            {
                throw new System.ArgumentException("Not a file reference node.", "node");
            }
            switch (p_stFileRef)
            {
                case "local":
                    // node has to be a "fileiref" node
                    m_rfFile = new LocalFile(node, fileTable);
                    break;
                default:
                    m_rfFile = null;
                    break;
            }
        }
        
        public RepositoryFileHandler(System.Xml.XmlReader reader, LocalizedFileTable fileTable)
        {
            // XmlConvert.DecodeName turns escapes such as _x0020_ back into characters; the DOM
            // constructor stores the attribute undecoded.
            m_stIdentifier = System.Xml.XmlConvert.DecodeName(reader.GetAttribute("identifier"));

            string p_stFileRef = reader.GetAttribute("fileref");
            if (p_stFileRef == null)
            {
                throw new System.ArgumentException("Not a file reference node.", "node");
            }

            switch (p_stFileRef)
            {
                case "local":
                    // node has to be a "fileiref" node
                    m_rfFile = new LocalFile(reader, fileTable);
                    break;
                default:
                    m_rfFile = null;
                    break;
            }

            // read the rest of the document if it's not a "LocalFile" tag
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.NodeType != System.Xml.XmlNodeType.None)
            {
                reader.Skip();
            }
            reader.Read();
        }

		public System.IO.Stream OpenFileStream()
		{
            if (m_rfFile == null)
			{
				throw new System.IO.IOException("Invalid file reference");
			}
			return m_rfFile.OpenFileStream();
		}


        public string Identifier
        {
            get
            {
                return m_stIdentifier;
            }
        }

        internal IRepositoryFile GetFile
        {
            get
            {
                return m_rfFile;
            }
        }
    }
}
