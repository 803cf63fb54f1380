namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Maps file identifiers to files per language for one repository source, and answers lookups
	/// with a fallback to English.
	/// </summary>
	internal class LocalizedFileTable
	{
        private PELTELOR.ElreVia.Core.Device.IDeviceIdentification m_device;

        private PELTELOR.ElreVia.DeviceObject.IRepositorySource m_source;

        // Dictionary for file handler objects
        //
        // first key is a unique identifier for a file [Namespace of the file handler] + [Identifier]
        // second key is a culture like "en-US", "de-DE" or "fr-FR"
        private PELTELOR.ElreVia.Utilities.LDictionary<string, PELTELOR.ElreVia.Utilities.LDictionary<string, RepositoryFileHandler>> m_htFilesById = new PELTELOR.ElreVia.Utilities.LDictionary<string, PELTELOR.ElreVia.Utilities.LDictionary<string, RepositoryFileHandler>>();
        
		//Datentype of the key is the language ("en-US", "de-DE" or "fr-FR") and the datatype of the value is also the language
		private PELTELOR.ElreVia.Utilities.LDictionary<string, string> m_htLanguages = new PELTELOR.ElreVia.Utilities.LDictionary<string, string>();

        private int m_nVendorId;

		public LocalizedFileTable(PELTELOR.ElreVia.DeviceObject.IRepositorySource source)
		{
            m_source = source;
		}

		public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification
		{
            get
            {
                return m_device;
            }
			set
			{
            	m_device = value;
			}
		}

        public int VendorID
        {
            get
            {
                return m_nVendorId;
            }
            set
            {
                m_nVendorId = value;
            }
        }

		public PELTELOR.ElreVia.DeviceObject.IRepositorySource RepositorySource
		{
			get
			{
				return m_source;
			}
		}

        /// <summary>
        /// Expects the reader on the element that carries the "namespace" attribute and leaves it
        /// past that element. Without a namespace it returns at once without moving the reader.
        /// </summary>
        public void AddFileTable(System.Xml.XmlReader reader)
        {
            // aktuell wird nicht in der xml Datei überprüft ob es ein vendorspecific , common oder open contractors datei ist
            // es wird aber der namespace AddFileTable übergeben , dan der name der vendorspecific\common bzw open contractor Datei ist
                        
            // der name space enthält den namen der dtp datei
            string p_strNamespace = reader.GetAttribute("namespace");
            if (p_strNamespace == null || p_strNamespace == "")
            {
                return;
            }
             
            if (!reader.IsEmptyElement)
            {
                // Step into the children; every branch below must move the reader, or the loop
                // never ends.
                reader.Read();
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement &&  reader.NodeType != System.Xml.XmlNodeType.None)
                {
                    //add file table tag
                    if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "Language")
                    {
                        // die ist die Sprache
                        string p_strLanguage = reader.GetAttribute("lang");
                        if (reader.IsEmptyElement)
                        {
                            reader.Read();
                            continue;
                        }
                        reader.Read();//weiterr auf File:

                        while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.NodeType != System.Xml.XmlNodeType.None)
                        {
                            if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "File")
                            {
                                try
                                {
                                    // A File element that cannot be read is only logged, so one
                                    // bad entry does not stop the rest of the table.
                                    RepositoryFileHandler f = new RepositoryFileHandler(reader, this);
                                    AddFile(p_strNamespace, p_strLanguage,f);
                                }
                                catch (System.Exception p_e)
                                {
                                    System.Diagnostics.Debug.WriteLine(p_e);
                                }
                            }
                            else
                            {
                                reader.Skip();
                            }
                        }
                        // Moves past the end of the Language element.
                        reader.Read();
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
            // Consumes the end tag, or the empty element itself.
            reader.Read();
        }

        /// <summary>
        /// Returns null when the identifier is unknown or neither the UI language nor "en-en" is
        /// present.
        /// </summary>
        public RepositoryFileHandler GetFile(string stName)
		{		
			//auf das Verzeichnis(Ordner) der abgelegten Dateien            
            PELTELOR.ElreVia.Utilities.LDictionary<string, RepositoryFileHandler > p_htFiles = null;
            m_htFilesById.TryGetValue(stName, out p_htFiles);
                        
			if (p_htFiles == null)
            {
                return null;
            }
			//Abfrage der Systemsprache
			System.Globalization.CultureInfo p_caCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			string p_stSystemLanguageISO = string.Empty;
			//richtige Sprachabfrage(System-Sprache wird anhand der Datei-Sprache abgeglichen)
            if (p_caCulture.IsNeutralCulture && !p_caCulture.Name.Contains("-"))
            {
                // takes "en" and translates to "en-en"
                p_stSystemLanguageISO = p_caCulture.Name + "-" + p_caCulture.Name;
            }
            else
            {
                // takes "en-US" and does not change it
                p_stSystemLanguageISO = p_caCulture.Name;
            }
            //Groß und Kleinschreibung wird ignoriert.
            p_stSystemLanguageISO = p_stSystemLanguageISO.ToLowerInvariant(); 

            RepositoryFileHandler p_rfFile = null;
            p_htFiles.TryGetValue(p_stSystemLanguageISO, out p_rfFile);
            foreach (System.Collections.Generic.KeyValuePair<string, RepositoryFileHandler> p_pair in p_htFiles)
            {
                if (p_rfFile == null && string.Equals(p_pair.Key, p_stSystemLanguageISO, System.StringComparison.OrdinalIgnoreCase))
                {
                    p_rfFile = p_pair.Value;
                }
            }
            if (p_rfFile ==  null)
            {
                // Falls Datei-Sprache(en-US, de-DE, fr-FR, etc.) nicht mit der Systemsprache übereinstimmt wird die Englische Datei-Sprache verwendet
                p_stSystemLanguageISO = "en-en";

                p_htFiles.TryGetValue(p_stSystemLanguageISO, out p_rfFile);
            }
            return p_rfFile; 
        }

        /// <summary>
        /// Returns an empty string, not null, when nothing is found or the file is not local.
        /// stLanguage must not be null.
        /// </summary>
        public string GetFileName(string stName, string stLanguage)
        {
            PELTELOR.ElreVia.Utilities.LDictionary<string, RepositoryFileHandler> htFiles = null;
            m_htFilesById.TryGetValue(stName, out htFiles);

            if (htFiles != null)
            {
                if (!stLanguage.Contains("-"))
                {
                    stLanguage = stLanguage + "-" + stLanguage;
                }
                RepositoryFileHandler p_rfFileHandler = null;
                htFiles.TryGetValue(stLanguage, out p_rfFileHandler);
                if (p_rfFileHandler != null)
                {
                    if (p_rfFileHandler.GetFile as LocalFile != null )
                    {
                        return ((LocalFile)p_rfFileHandler.GetFile).FileName;
                    }
                }
            }

            return string.Empty;
        }
		
        public PELTELOR.ElreVia.Utilities.LList<string> GetLanguages
		{
			get
			{
				PELTELOR.ElreVia.Utilities.LList<string> p_llLanguages = new PELTELOR.ElreVia.Utilities.LList<string>();

				foreach(System.Collections.Generic.KeyValuePair<string, string> p_pair in m_htLanguages)
				{					
					string p_stValue = p_pair.Value;
					// Non-short-circuit & still works here, since comparing null with != is valid.
					if (p_stValue != null & p_stValue != string.Empty)
					{
						p_llLanguages.Add(p_stValue);
					}
				}
				return p_llLanguages;
			}
		}

        /// <summary>
        /// Key is "namespace:identifier"; a later file with the same key and language replaces the
        /// earlier one.
        /// </summary>
        private void AddFile(string stNamespace , string stLanguage, RepositoryFileHandler fileHandler)
        {
            // [namespace (dtp file)]:[PLC type name]
            string p_strFileHandlerId = stNamespace + ":" + fileHandler.Identifier;
            PELTELOR.ElreVia.Utilities.LDictionary<string,RepositoryFileHandler> p_htFilesByLanguage = null;
            m_htFilesById.TryGetValue(p_strFileHandlerId, out p_htFilesByLanguage);
            if (p_htFilesByLanguage == null)
            {
                p_htFilesByLanguage = new PELTELOR.ElreVia.Utilities.LDictionary<string, RepositoryFileHandler>();
                m_htFilesById[p_strFileHandlerId] = p_htFilesByLanguage;
            }

            // Bare codes are doubled, e.g. "en" is stored as "en-en", so the English fallback in
            // GetFile finds them.
            if (!stLanguage.Contains("-"))
            {
                stLanguage = stLanguage + "-" + stLanguage;
            }
            
            p_htFilesByLanguage[stLanguage] = fileHandler;
            m_htLanguages[stLanguage] = stLanguage;
        }

	}
}
