/*
 * Holds the name of one repository file and resolves it through the owning LocalizedFileTable. The
 * name comes from a LocalFile child element, read either from a DOM node or through an XmlReader.
 * OpenFileStream and GetFilePath both parse the table's RepositorySource location URL and accept
 * only the "file" scheme. They pass that source, the table's DeviceIdentification and the name to
 * FileSystemRepository. Any other scheme throws IOException, and a null or empty name returns
 * null.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{

	/// <summary>
	/// This class represents a reference to a file located in local file
	/// </summary>
	internal class LocalFile : IRepositoryFile 
	{
		private string m_stFileName;
		private LocalizedFileTable m_fileTable;
        

		/// <summary>
		/// If the node has no LocalFile child, the name stays null and both OpenFileStream and
		/// GetFilePath later return null.
		/// </summary>
		public LocalFile(System.Xml.XmlNode node, LocalizedFileTable fileTable)
		{
            m_fileTable = fileTable;
            
            System.Xml.XmlNode p_xnFile = node["LocalFile"];
			if(p_xnFile != null) 
			{
				m_stFileName = p_xnFile.InnerText.Trim();
			}
		}

        /// <summary>
        /// Expects the reader on the enclosing element and consumes child nodes until an end tag,
        /// after which the final Read steps past it; for an empty element that Read alone moves on.
        /// </summary>
        public LocalFile(System.Xml.XmlReader reader, LocalizedFileTable fileTable)
        {
            m_fileTable = fileTable;

            if (!reader.IsEmptyElement)
            {

                reader.Read();
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.NodeType != System.Xml.XmlNodeType.None)
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "LocalFile")
                    {
                        // An empty LocalFile element ends the scan with the name left null.
                        if (reader.IsEmptyElement)
                        {
                            break;
                        }
                        m_stFileName = reader.ReadString().Trim();
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }

            reader.Read();
        }
		
		/// <summary>
		/// Opens a stream with which one is able to access the file contained in the file system repository
		/// </summary>
		/// <returns>File stream.</returns>
		public System.IO.Stream OpenFileStream() 
		{
			// The location URL is parsed again on every call, so a malformed or null location
			// throws from the Uri constructor before the scheme is checked.
			System.Uri p_uri = new System.Uri(m_fileTable.RepositorySource.LocationUrl);
			switch(p_uri.Scheme)
			{
				case "file":
					
                    if (m_stFileName == null || m_stFileName == string.Empty)
					{
						return null;
					}
                    return FileSystemRepository.OpenLocalFile(m_fileTable.RepositorySource, m_fileTable.DeviceIdentification, m_stFileName);
				default:
					throw new System.IO.IOException(string.Format("Unknown repository type '{0}'", p_uri.Scheme));
			}
		}

        internal string FileName
        {
            get
            {
                return m_stFileName;            
            }
        }

        internal string GetFilePath
        {
            get
            {
                System.Uri p_uri = new System.Uri(m_fileTable.RepositorySource.LocationUrl);
                switch (p_uri.Scheme)
                {
                    case "file":

                        if (m_stFileName == null || m_stFileName == string.Empty)
                        {
                            return null;
                        }
                        return FileSystemRepository.GetFilePath(m_fileTable.RepositorySource, m_fileTable.DeviceIdentification, m_stFileName);
                    default:
                        throw new System.IO.IOException(string.Format("Unknown repository type '{0}'", p_uri.Scheme));
                }
            }
        }
	}
}
