/*
 * Turns an XML device description, plain or encrypted, into a DeviceDescription and keeps a list
 * of device descriptions that can be looked up by identification or vendor. LoadDeviceDescription
 * first positions a reader on the DeviceDescription element through GetXmlDeviceDescription,
 * decrypting the document with FileSystemRepository.DEVICEKEY when its top element is
 * EncryptedData. ReadDeviceDescription then walks the children, filling string and file tables and
 * building the device and its modules. Additional files to import are collected in a static
 * dictionary that each read clears, so AdditionalFiles reflects only the last description read.
 * DeviceCollection stores devices in a list and caches lookups by identification in a dictionary.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	public class DeviceDescriptionFile
	{
		internal static PELTELOR.ElreVia.DeviceRepository.DeviceDescription LoadDeviceDescription(Stream stream, IRepositorySource location)
		{
			System.Xml.XmlReader xmlReader = GetXmlDeviceDescription(stream);
			return ReadDeviceDescription(xmlReader, location);
		}
		
		/// <summary>
		/// Returns null when the file does not exist; the stream is closed only after
		/// ReadDeviceDescription has consumed the reader, because the reader reads straight from
		/// this stream.
		/// </summary>
		internal static PELTELOR.ElreVia.DeviceRepository.DeviceDescription LoadDeviceDescription(string stPath, IRepositorySource location)
		{
			FileStream deviceFileStream = null;
			try
			{
				if(File.Exists(stPath) == true)
				{
					deviceFileStream = File.OpenRead(stPath);
					return LoadDeviceDescription(deviceFileStream, location);
				}
				else
					return null;
			}
			finally
			{
				if(deviceFileStream != null)
					deviceFileStream.Close();
			}
		}

		/// <summary>
		/// Returns a reader positioned on the DeviceDescription start element, or throws
		/// XmlException. Any other element is skipped with its whole subtree, so a
		/// DeviceDescription nested inside another element is not found this way.
		/// </summary>
		internal static System.Xml.XmlReader GetXmlDeviceDescription(Stream stream)
		{
            XmlTextReader reader = new XmlTextReader(stream);
	        reader.XmlResolver = null;    // prevent an external resource attack: http://msdn.microsoft.com/msdnmag/issues/03/06/XMLSecurity/#S8
            
           	while(reader.Read()) 
			{
				if(reader.NodeType == System.Xml.XmlNodeType.Element)
				{
   					if(reader.Name.Equals("DeviceDescription"))
					{
						// The subtree reader is moved onto the element itself so callers can read
						// its attributes and then call Read to enter its children.
						XmlReader cFilterReader = reader.ReadSubtree();
						cFilterReader.Read();
						return cFilterReader;
					}
					else if(reader.Name.Equals("EncryptedData"))
					{
						//gerät ist verschlüsselt --> in System.Xml.XmlDocument laden und entschlüsseln
						XmlDocument xDoc = new XmlDocument();
						xDoc.XmlResolver = null;
						RijndaelManaged Key = new RijndaelManaged();
						Key.Key = PELTELOR.ElreVia.DeviceRepository.FileSystemRepository.DEVICEKEY;
						// Rewinds the stream because the scan above has already consumed its
						// start; the stream must therefore be seekable.
						stream.Position = 0;
						xDoc.Load(stream);
						PELTELOR.ElreVia.DeviceRepository.FileSystemRepository.Decrypt(xDoc, Key);
						// After decryption the first DeviceDescription anywhere in the document is
						// used; failing that, the document's first child is tried.
						XmlNodeList cEncDeviceDescriptions = xDoc.GetElementsByTagName("DeviceDescription");
						if(cEncDeviceDescriptions != null && cEncDeviceDescriptions.Count > 0)
						{
							System.Xml.XmlNodeReader nodeReader = new XmlNodeReader(cEncDeviceDescriptions[0]);
							nodeReader.Read();
							return nodeReader;
						}
						else
						{
							XmlNode xnode = xDoc.FirstChild;
							if(xnode != null && xnode.Name.Equals("DeviceDescription"))
							{
								System.Xml.XmlNodeReader nodeReader = new XmlNodeReader(xnode);
								nodeReader.Read();
								return nodeReader;
							}
						}
						// Neither lookup matched, so the loop ends and the XmlException below is
						// thrown.
						break;						
					}
					reader.Skip();
				}
			}
			throw new System.Xml.XmlException("Invalid device description: Node 'DeviceDescription' not found.");
		}

        internal static XmlDocument GetXmlDeviceDescriptionDoc(string stFile)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            // Read through a file stream: loaded by its name, the path would be taken as a URI, whose backslashes (the
            // separators of the repository's folder names) Mono turns into slashes.
            using (FileStream stream = File.OpenRead(stFile))
                xDoc.Load(stream);
            // Decryption runs only when the document contains at least one EncryptedData element;
            // otherwise the document is returned as loaded.
            XmlNodeList cEncDeviceDescriptions = xDoc.GetElementsByTagName("EncryptedData");
            if (cEncDeviceDescriptions != null && cEncDeviceDescriptions.Count > 0)
            {
                RijndaelManaged Key = new RijndaelManaged();
                Key.Key = PELTELOR.ElreVia.DeviceRepository.FileSystemRepository.DEVICEKEY;
                PELTELOR.ElreVia.DeviceRepository.FileSystemRepository.Decrypt(xDoc, Key);
            }
            return xDoc;
        }

		/// <summary>
		/// Copies the whole file into memory first so the file is closed before the returned reader
		/// is used; unlike the stream overload, this one does not decrypt EncryptedData.
		/// </summary>
		internal static System.Xml.XmlReader GetXmlDeviceDescription(string stPath)
		{
			ChunkedMemoryStream cNewStream = new ChunkedMemoryStream();
			using(FileStream cFileStream = new FileStream(stPath, FileMode.Open, FileAccess.Read))
				cFileStream.CopyTo(cNewStream);
			cNewStream.Seek(0, System.IO.SeekOrigin.Begin);
			{
				XmlTextReader reader = new XmlTextReader(cNewStream);
				reader.XmlResolver = null;
	       		while(reader.Read()) 
				{
					if(reader.NodeType == System.Xml.XmlNodeType.Element)
					{
	   					if(reader.Name.Equals("DeviceDescription"))
						{
							XmlReader cFilterReader = reader.ReadSubtree();
							cFilterReader.Read();
							return cFilterReader;
						}
						reader.Skip();
					}
				}
				throw new System.Xml.XmlException("Invalid device description: Node 'DeviceDescription' not found.");
			}
		}

		/// <summary>
		/// Expects the reader on the DeviceDescription element; the first Read moves to its first
		/// child, and the loop runs until the matching end element or the end of input.
		/// </summary>
		internal static DeviceDescription ReadDeviceDescription(System.Xml.XmlReader reader, IRepositorySource location)
		{
			DeviceDescription device = null;
			LocalizedStringTable stringTable = new LocalizedStringTable();
			LocalizedFileTable fileTable = new LocalizedFileTable(location);
			// The shared static dictionary is cleared here, so additional files from a previous
			// description are dropped.
			_dictAdditionalFiles.Clear();
			reader.Read();
			while(reader.NodeType != XmlNodeType.EndElement
				&& reader.NodeType != XmlNodeType.None)
			{
				// An entity reference is expanded and stepped into; if resolving fails, the
				// exception is ignored and the node is handled as it stands.
				if (reader.NodeType == XmlNodeType.EntityReference)
				{
					try
					{
						reader.ResolveEntity();
						reader.Read();
					}
					catch
					{}
				}
				if(reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "Files":
							XmlReader xFilesReader = reader.ReadSubtree();
							xFilesReader.Read();
							fileTable.AddFileTable(xFilesReader);
							reader.Skip();
							break;
						case "Strings":
							XmlReader xStringReader = reader.ReadSubtree();
							xStringReader.Read();
							stringTable.AddStringTable(xStringReader, true);
							reader.Skip();
							break;
						// The DeviceDescription constructor reads the subtree, which advances the
						// outer reader to the Device end element; Skip then moves past it.
						case "Device":
							XmlReader xDeviceReader = reader.ReadSubtree();
							xDeviceReader.Read();
							device = new DeviceDescription(stringTable, fileTable, xDeviceReader, location);
							if(reader.NodeType == XmlNodeType.EndElement)
								reader.Skip();
							break;
						// The outer reader, not the subtree reader, is handed to ReadModules, and
						// Modules must come after Device, since ReadModules calls device.AddModule
						// on the device built there.
						case "Modules":
							XmlReader xModulesReader = reader.ReadSubtree();
							xModulesReader.Read();
							ReadModules(device, stringTable, fileTable, reader, location);
							if(reader.NodeType == XmlNodeType.EndElement)
								reader.Skip();
							break;
						case "ImportPluginVersion":
							XmlReader xReader = reader.ReadSubtree();
							xReader.Read();
							string strInvalid = xReader.GetAttribute("DevDescInvalid");
							xReader.Read();
							if (!xReader.IsEmptyElement)
							{
								while(xReader.NodeType != XmlNodeType.EndElement
									&& xReader.NodeType != XmlNodeType.None)
								{
									if(xReader.NodeType == XmlNodeType.Text)
									{
										string strVersion = xReader.Value;
										try
										{
											device.ImportPluginVersion = new Version(strVersion);
											if (!string.IsNullOrEmpty(strInvalid))
											{
												bool invalid;
												Boolean.TryParse(strInvalid, out invalid);
												device.DevDescInvalid = invalid;
											}
										} 
										catch {}
									    xReader.Read();
									}
									else
										xReader.Skip();
								}
							}
							if(reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)
								reader.Skip();
							break;
						case "ExternalConverterPluginVersion":
				            // read encapsulated xml
				            xReader = reader.ReadSubtree();
				            xReader.Read();
				            
				            // read if device description is invalid because of external converter plugin version
				            string strExternalConverterInvalid = xReader.GetAttribute("DevDescInvalid");
				            
				            // read element content
				            xReader.Read();
							// An empty element marks the device invalid for the external converter
							// and records version 0.0.0.0.
							if (reader.IsEmptyElement == true)
							{
								reader.Read();
								device.ExternalConverterInvalid = true;
								device.ExternalConverterPluginVersion = new Version(0, 0, 0, 0);
							}

							// Set specified flag for DevDescExtGenerator to consider attribute!
							device.ExternalConverterPluginVersionSpecified = true;
							
							if (!xReader.IsEmptyElement)
							{
								while(xReader.NodeType != XmlNodeType.EndElement
									&& xReader.NodeType != XmlNodeType.None)
								{
									if(xReader.NodeType == XmlNodeType.Text)
									{
										string strVersion = xReader.Value;
										try
										{
											device.ExternalConverterPluginVersion = new Version(strVersion);
											if (!string.IsNullOrEmpty(strExternalConverterInvalid))
											{
												bool invalid;
												Boolean.TryParse(strExternalConverterInvalid, out invalid);
												device.ExternalConverterInvalid = invalid;
											}
										}
										catch {}
									    xReader.Read();
									}
									else
										xReader.Skip();
								}
							}
							if(reader.NodeType == XmlNodeType.EndElement)
								reader.Skip();
							break;
						// The guid attribute is optional; a missing or malformed guid is stored as
						// Guid.Empty. ReadElementContentAsString already moves the reader past the
						// element, so no Skip follows.
						case "AdditionalFileToImport":
							// read attribute
							string strImportGuid = reader.GetAttribute("converterFactoryGuid");
							// read file name
							string strFilename = reader.ReadElementContentAsString();
							Guid importGuid = Guid.Empty;
							if (string.IsNullOrEmpty(strImportGuid) == false)
							{
								try
								{
									importGuid = new Guid(strImportGuid);
								}
								catch
								{}
							}
							_dictAdditionalFiles.Add(strFilename, importGuid);
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else
					reader.Skip();
			}
			// A description without a Device element is rejected even if other sections were read.
			if(device == null)
				throw new XmlException("Missing node <Device>");
			// The file table gets the device's identification only after the whole description has
			// been read.
			fileTable.DeviceIdentification = device.DeviceIdentification;
			return device;
		}

		/// <summary>
		/// The loop advances only through the ModuleDescription constructor for Module elements and
		/// through Skip for every other node; the final Read moves past the Modules end element, or
		/// past the element itself when it is empty.
		/// </summary>
		private static void ReadModules(PELTELOR.ElreVia.DeviceRepository.DeviceDescription device, LocalizedStringTable stringTable, LocalizedFileTable fileTable, System.Xml.XmlReader reader, IRepositorySource location)
		{
			if(!reader.IsEmptyElement)
			{
				reader.Read();
				while(reader.NodeType != XmlNodeType.EndElement
					&& reader.NodeType != XmlNodeType.None)
				{
					if(reader.NodeType == XmlNodeType.Element
						&& reader.Name == "Module")
					{
						ModuleDescription module = new ModuleDescription(device, stringTable, fileTable, reader, location);
						device.AddModule(module);
					}
					else
						reader.Skip();
				}
			}
			reader.Read();
		}
		
		/// <summary>
		/// Holds file names mapped to converter factory guids from the most recent
		/// ReadDeviceDescription call only.
		/// </summary>
		public static LDictionary<string, Guid> AdditionalFiles
		{
			get { return _dictAdditionalFiles; }
		}
		
		private static LDictionary<string, Guid> _dictAdditionalFiles = new LDictionary<string, Guid>();
	}

	// ------------------------------------------------------------------------

	public class DeviceCollection : System.Collections.ICollection, IDeviceCollection
	{
		/// <summary>
		/// Lookup cache filled by GetDevice; the list below is the actual store and is what Count
		/// and enumeration use.
		/// </summary>
		private LDictionary<IDeviceIdentification, IDeviceDescription> _dictDevices = new LDictionary<IDeviceIdentification,IDeviceDescription>();
		private LList<IDeviceDescription> _alDevices = new LList<IDeviceDescription>();

		internal DeviceCollection()
		{}

		internal void Add(IDeviceDescription device)
		{
			this._alDevices.Add(device);
		}

		internal void AddRange(IDeviceDescription[] devices)
		{
			this._alDevices.AddRange(devices);
		}
		
		internal void AddRange(DeviceCollection devices)
		{
			this._alDevices.AddRange(devices._alDevices);
		}
		
		internal bool Contains(IDeviceDescription device)
		{
			return _alDevices.Contains(device);
		}

		/// <summary>
		/// A dictionary hit returns at once; on a miss the list is searched with
		/// DeviceIdentificationComparer, and the first device comparing equal is cached under the
		/// requested identification.
		/// </summary>
		internal IDeviceDescription GetDevice(IDeviceIdentification deviceId)
		{
			IDeviceDescription device = null;

			if(_dictDevices.TryGetValue(deviceId, out device))
				return device;

			foreach(IDeviceDescription dev in _alDevices)
			{
				if(DeviceIdentificationComparer.CompareStatic(dev.DeviceIdentification, deviceId) == 0)
				{
					_dictDevices.Add(deviceId, dev);
					return dev;
				}
			}

			return null;
		}

		/// <summary>
		/// Builds the distinct set of vendor names by using them as dictionary keys, so each vendor
		/// appears once however many devices it has.
		/// </summary>
		public string[] Vendors
		{
			get
			{
				LDictionary<string, string> dictVendors = new LDictionary<string, string>();

				foreach(IDeviceDescription description in this)
					if(!dictVendors.ContainsKey(description.DeviceInfo.Vendor))
						dictVendors[description.DeviceInfo.Vendor] = description.DeviceInfo.Vendor;

				string[] result = new string[dictVendors.Keys.Count];
				dictVendors.Keys.CopyTo(result, 0);

				return result;
			}
		}

		/// <summary>
		/// Matches the vendor with a case-sensitive Equals and returns a new collection holding the
		/// same device objects.
		/// </summary>
		public IDeviceCollection GetDevicesOfVendor(string stVendor)
		{
			DeviceCollection result = new DeviceCollection();

			foreach(IDeviceDescription description in this)
				if(description.DeviceInfo.Vendor.Equals(stVendor))
					result.Add(description);

			return result;
		}

		#region ICollection Members

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public int Count
		{
			get
			{
                return _alDevices.Count;
			}
		}

		/// <summary>
		/// Delegates to the non-generic ICollection implementation of the underlying list, so its
		/// rules on array type and bounds apply.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
            ((System.Collections.ICollection)this._alDevices).CopyTo(array, index);
		}

		public object SyncRoot
		{
			get
			{
                return ((System.Collections.ICollection)this._alDevices).SyncRoot;
			}
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return _alDevices.GetEnumerator();
		}

		#endregion
    }

}
