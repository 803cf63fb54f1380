/*
 * Resolves the named file references of a device description to readable streams or local paths. A
 * RepositoryFileReference first asks its LocalizedFileTable for a handler by name. If there is
 * none and the repository location is a file URL, it falls back to a default relative path taken
 * from the XML text, using the static FileSystemRepository helpers.
 * RepositoryFileReferenceCollection parses a run of File elements keyed by their key attribute. It
 * hands out references either as stored or only after test-opening their stream.
 */
using System;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class RepositoryFileReference : IRepositoryFileReference2, IRepositoryFileReference
	{
		private LocalizedFileTable _fileTable;
		private string _stName;
		private string _stDefault;

		/// <summary>
		/// Only the name is read here, so Default stays null and the file-URL fallback yields
		/// nothing for this reference.
		/// </summary>
		public RepositoryFileReference(XmlElement node, LocalizedFileTable fileTable)
		{
			_fileTable = fileTable;

			_stName = node.GetAttribute("name");
		}

		public RepositoryFileReference(XmlReader reader, LocalizedFileTable fileTable)
		{
			_fileTable = fileTable;

			_stName = XmlConvert.DecodeName(reader.GetAttribute("name"));
			// The element's text becomes the fallback path used when the file table has no entry.
			// Skip then advances the reader past this element so the collection loop can move on.
			_stDefault = reader.ReadString();
			reader.Skip();
		}

		public string Name
		{
			get { return _stName; }
		}

		public string Default
		{
			get { return _stDefault; }
		}

		public Stream OpenFileStream()
		{
			if (_stName == null)
			{
				throw new IOException("Invalid file reference");
			}

			RepositoryFileHandler fileHandler = _fileTable.GetFile(_stName);
			if (fileHandler != null)
			{
				return fileHandler.OpenFileStream();
			}

			// old repository (<_2_2_2>) not really supported any more -> conversion
			Uri locationUrl = new Uri(_fileTable.RepositorySource.LocationUrl);
			// Only file URLs have a fallback. For a file URL with no default, null is returned
			// instead of an exception.
			if (locationUrl.Scheme == Uri.UriSchemeFile)
			{
				if (_stDefault == null || _stDefault == string.Empty)
					return null;
				return FileSystemRepository.OpenLocalFile(_fileTable.RepositorySource, _fileTable.DeviceIdentification, _stDefault);
			}
			throw new IOException(string.Format("Unknown repository type '{0}'", locationUrl.Scheme));
		}

		public string GetFilePath
		{
			get
			{
				if (_stName == null)
				{
					throw new IOException("Invalid file reference");
				}

				RepositoryFileHandler fileHandler = _fileTable.GetFile(_stName);
				// Only handlers backed by a LocalFile have a path; any other handler falls through
				// to the fallback as if no handler existed.
				if (fileHandler != null && fileHandler.GetFile is LocalFile)
				{
					return (fileHandler.GetFile as LocalFile).GetFilePath;
				}
				// old repository (<_2_2_2>) not really supported any more -> conversion
				Uri locationUrl = new Uri(_fileTable.RepositorySource.LocationUrl);
				if (locationUrl.Scheme == Uri.UriSchemeFile)
				{
					if (_stDefault == null || _stDefault == string.Empty)
						return string.Empty;
					return FileSystemRepository.GetFilePath(_fileTable.RepositorySource, _fileTable.DeviceIdentification, _stDefault);
				}
				throw new IOException(string.Format("Unknown repository type '{0}'", locationUrl.Scheme));
			}
		}

		internal LocalizedFileTable GetFileName
		{
			get { return _fileTable; }
		}
	}

	internal class RepositoryFileReferenceCollection : IRepositoryFileReferenceCollection
	{
		private  LDictionary<string, IRepositoryFileReference> _htFileRefs = new LDictionary<string, IRepositoryFileReference>();

		public RepositoryFileReferenceCollection()
		{
		}

		public RepositoryFileReferenceCollection(XmlReader reader, LocalizedFileTable fileTable)
		{
			// Nothing inside an empty element is read. In both cases the final Read steps past the
			// element or its end tag.
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "File")
					{										
						try
						{
							string stKey = reader.GetAttribute("key");
							// File elements with a missing or empty key are skipped. An exception
							// while reading one entry is swallowed so the remaining entries still
							// load.
							if (stKey != null && stKey != string.Empty)
							{
								_htFileRefs[stKey] = new RepositoryFileReference(reader, fileTable);		
							}
							else
							{
								reader.Skip();
							}
						}
						catch
						{
						}
					}
					else
					{
						reader.Skip();		// skip everything except "File"
					}
				}			
			}
			reader.Read();
		}

		public IRepositoryFileReference this[string stKey]
		{
			get
			{
				IRepositoryFileReference fileRef = null;
				_htFileRefs.TryGetValue(stKey, out fileRef);
				// A reference counts as present only if its stream opens and is not null; an open
				// failure and a null stream both yield null.
				if (fileRef != null)
				{				
					try
					{
						// The opened stream is closed at once; it is used only to test that the
						// file can be opened.
						Stream stream = fileRef.OpenFileStream();
						if (stream != null)
						{
							stream.Close();
							return fileRef;
						}
					}
					catch 
					{
					}
					return null;
				}
				return fileRef;
			}
		}

		/// <summary>
		/// Returns the stored reference without the open test, or null for an unknown key.
		/// </summary>
		public IRepositoryFileReference GetFileRef(string stKey)
		{
			IRepositoryFileReference fileRef = null;
			_htFileRefs.TryGetValue(stKey, out fileRef);
			return fileRef;
		}

		public string[] FileRefKeys
		{
			get
			{
				string[] arstKeys = new string[_htFileRefs.Count];
				_htFileRefs.Keys.CopyTo(arstKeys, 0);
				return arstKeys;
			}
		}
	}
}
