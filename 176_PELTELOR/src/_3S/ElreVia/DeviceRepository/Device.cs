/*
 * Parses repository device descriptions from XML into in-memory descriptions for devices and their
 * modules. One forward-only reader pass through LoadFromXml fills the identification, info,
 * functional attributes, child objects, connectors, compatible versions, logical devices and
 * dependent devices. Identification elements are left to a subclass hook. The full description
 * document is loaded only on first use through DeviceNode: it reads the file, verifies a signature
 * when one is present, and hands the DeviceDescription element to ReadDeviceDescription, which
 * collects strings, the device node and each module's node. DeviceDescription owns the module
 * collection, while ModuleDescription points at its master, shares the master's module context and
 * merges its dependent devices into the master's list. Parameter set, attributes and custom items
 * come from a device object that a factory builds on first access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	using esDeviceObject = DeviceObject.IDeviceObject6;



	/// <summary>
	/// Shared state and parsing for a device or module description; subclasses decide how the
	/// identification element is read and which collection counts as the same context for module
	/// lookups.
	/// </summary>
	internal abstract class DeviceDescriptionBase : IDeviceDescription3,
        IDeviceDescription4,
        IDeviceDescription5,
        IDeviceDescription6,
        IDeviceDescription7,
        IDeviceDescription8,
        IDeviceDescription9
	{
		/// <summary>
		/// Cached identification and info instances
		/// </summary>
		public DeviceIdentification _identification = null;
		/// <summary>
		/// Set only from a DeviceInfo element; a missing element makes LoadFromXml throw once the
		/// body has been read.
		/// </summary>
		private DeviceInfo _info = null;

		/// <summary>
		/// Cached device description node
		/// </summary>
		public XmlElement _deviceNode = null;

		/// <summary>
		/// Source of this device
		/// </summary>
		public IRepositorySource _location;

		/// <summary>
		/// Stays false unless the hideInCatalogue attribute is present and equal to "1" or, in any
		/// letter case, "true".
		/// </summary>
		private bool _bHideInCatalogue = false;

		private ConnectorList _connectors = new ConnectorList();
		private LogicalDeviceList _logicalDevices = new LogicalDeviceList();

		/// <summary>
		/// Built on first access by the DeviceObject property; stays null while creation fails.
		/// </summary>
		private esDeviceObject _deviceObject = null;
		/// <summary>
		/// Functional attribute values keyed by their name attribute, read from Attribute elements
		/// inside Functional.
		/// </summary>
		private LDictionary<string, string> _htAttributes = new LDictionary<string, string>();
		private RepositoryFileReferenceCollection _fileRefs = new RepositoryFileReferenceCollection();
        /// <summary>
        /// Child object names keyed by object GUID; when a GUID appears twice, the first entry is
        /// kept.
        /// </summary>
        private LDictionary<Guid, string> _htChildObjects = new LDictionary<Guid, string>();
        /// <summary>
        /// Set once a lookup finds a device node without an ExtendedSettings element, so later
        /// calls return null without searching again.
        /// </summary>
        private bool _bHasNoExtendedSettings = false;

		/// <summary>
		/// Assigned by the subclass constructors before LoadFromXml runs, and shared with them as
		/// the table that receives string sections.
		/// </summary>
		protected LocalizedStringTable _strings;

		internal DeviceDescriptionBase() { }

        /// <summary>
        /// Expects the reader to be positioned on the description's start element, and leaves it
        /// just past the matching end element or past the element itself when it is empty. Each
        /// branch must consume exactly its own element, because the outer loop only stops on an end
        /// element or at end of input. Identification elements fall through to
        /// ReadUnhandledToplevelNode.
        /// </summary>
        internal void LoadFromXml(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, 
			IRepositorySource location, DeviceDescriptionBase owner)
		{
			// Read before the reader moves on, because attributes are only reachable while the
			// reader is positioned on the start element.
			string stHide = reader.GetAttribute("hideInCatalogue");
			_location = location;
			if (stHide != null)
			{
                if ((stHide == "1") || (stHide.ToUpperInvariant() == "TRUE"))
                {
                    _bHideInCatalogue = true;
                }
                else
                {
                    _bHideInCatalogue = false;
                }
			}
			// An empty element skips both the body and the missing-element checks below, so it
			// loads with no identification and no info.
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name)
						{
                            case "DeviceInfo":
								// The type is passed only when the identification was read earlier
								// in the element order and is not a module identification; for
								// modules, or when DeviceInfo comes before DeviceIdentification,
								// DeviceInfo receives -1.
								int type = -1;
								if (this._identification != null && !(this._identification is IModuleIdentification))
									type = _identification.Type;
								_info = new DeviceInfo(stringTable, fileTable, reader, location, type);
								break;

							case "Functional":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
									{
										if (reader.NodeType == XmlNodeType.Element)
										{
											switch (reader.Name)
											{
												case "Attribute":
													{
														string key = reader.GetAttribute("name");
														_htAttributes.Add(key, reader.ReadElementString());
													}
													break;
												case "ChildObject":
													{
														// A ChildObject is stored only when it has both a
														// non-empty ObjectName and a non-empty ObjectGuid;
														// for example, an element with only a name is parsed
														// and then dropped.
														Guid gid = Guid.Empty;
														string name = null;
														if (!reader.IsEmptyElement)
														{
															reader.Read();
															while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
															{
																if (reader.NodeType == XmlNodeType.Element)
																{
																	switch (reader.Name)
																	{
																		case "ObjectGuid":
																			// The Guid constructor throws on text that is not a
																			// GUID, and that aborts the whole load.
																			gid = new Guid(reader.ReadElementString());
																			break;
																		case "ObjectName":
																			name = reader.ReadElementString();
																			break;
																		default:
																			reader.Skip();
																			break;
																	}
																}
																else
																{
																	reader.Skip();
																}
															}
														}

														// Consumes the ChildObject end tag, or the element
														// itself when it is empty.
														reader.Read();
														if (!String.IsNullOrEmpty(name) && gid != Guid.Empty && !_htChildObjects.ContainsKey(gid))
															_htChildObjects.Add(gid, name);
													}
													break;
												default:
													reader.Skip();
													continue;
											}
										}
										else
										{
											reader.Skip();
										}
									}
									// Steps past the Functional end tag so the outer loop
									// continues with the next sibling.
									reader.Read();
								}
								else
								{
									reader.Read();
								}
								break;

                            case "Connector":
                                _connectors.Add(
                                    new Connector(stringTable, reader, owner));
                                break;

							case "CompatibleVersions":
								if (!reader.IsEmptyElement)
								{
									reader.Read();
									while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
									{
										if (reader.NodeType == XmlNodeType.Element)
										{
											switch (reader.Name)
											{
												case "Version":
													// Versions are kept as raw strings in document
													// order, and duplicates are kept too.
													_liCompatibleVersions.Add(reader.ReadElementString());
													break;
												default:
													reader.Skip();
													continue;
											}
										}
										else
										{
											reader.Skip();
										}
									}
									reader.Read();
								}
								else
								{
									reader.Read();
								}
								break;
							case "LogicalDevice":
								LogicalDevice device = new LogicalDevice(reader);
								_logicalDevices.Add(device);
								break;
							case "DependentDevice":
								{
									if (!reader.IsEmptyElement)
									{
										string stAutoInsert = reader.GetAttribute("AutoInsertDependentDevices");
										// Reset on every non-empty DependentDevice element, so the
										// last such element decides the flag; an empty element
										// leaves the flag unchanged.
										this._bAutoInsertDependentDevices = false;
										if (!String.IsNullOrEmpty(stAutoInsert))
										{
											// Boolean.TryParse accepts only "true" or "false" in
											// any letter case; a value such as "1" fails the parse
											// and leaves the flag false.
											Boolean.TryParse(stAutoInsert, out _bAutoInsertDependentDevices);
										}

										reader.Read();
										while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
										{
											if (reader.NodeType == XmlNodeType.Element && reader.Name == "DeviceIdentification")
											{
												DeviceIdentification ident = new DeviceIdentification(reader);
												if (ident != null)
												{
													_alDependentDevices.Add(ident);
												}
											}
											else
											{
												reader.Skip();
											}
										}
										reader.Read();
									}
									else
									{
										reader.Read();
									}
								}
								break;
							default:
								// The hook must consume the element itself, which is why the loop
								// continues instead of stepping past it here.
								ReadUnhandledToplevelNode(reader);
								continue;
						}
					}
					else
					{
						reader.Skip();
					}
				}

				// These checks run only when the element has content, and they throw XmlException
				// before the final Read.
				if (_identification == null)
					throw new System.Xml.XmlException("Missing element <DeviceIdentification>");
				if (_info == null)
					throw new System.Xml.XmlException("Missing element <DeviceInfo>");
			}
			reader.Read();
		}


		#region IDeviceDescription Members

		/// <summary>
		/// Identity depends only on DeviceIdentification, so two descriptions from different
		/// sources with the same identification compare equal. An argument that is not an
		/// IDeviceDescription throws ArgumentException instead of returning false.
		/// </summary>
		public override bool Equals(object obj)
		{
			IDeviceDescription dd = obj as IDeviceDescription;
			if (dd == null)
				throw new ArgumentException("'obj' is null or not of type IDeviceDescription");
			return (this.DeviceIdentification.Equals(dd.DeviceIdentification));
		}

		/// <summary>
		/// Uses the same identification as Equals, so descriptions that compare equal hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return this.DeviceIdentification.GetHashCode();
		}

		/// <summary>
		/// A null argument keeps the current collection in place.
		/// </summary>
		public void SetFileReferences(RepositoryFileReferenceCollection fileRefs)
		{
			if (fileRefs != null)
				_fileRefs = fileRefs;
		}

		public IDeviceIdentification DeviceIdentification
		{
			get { return _identification; }
		}

		public IDeviceInfo DeviceInfo
		{
			get { return _info; }
		}

		public IRepositoryFileReferenceCollection FileReferences
		{
			get { return _fileRefs; }
		}

		public IConnectorCollection Connectors
		{
			get { return _connectors; }
		}

        public IParameterSet DeviceParameterSet
		{
            // Creating the device object may fail silently, so this property and the two that
            // follow can return null.
            get {            
                if (this.DeviceObject != null)
                {
                    return this.DeviceObject.DeviceParameterSet; 
                }
                else
                {
                    return null;    
                }
            }           
		}

        public IDeviceAttributesCollection Attributes
        {
            get
            {
                if (this.DeviceObject != null)
                {
                    return this.DeviceObject.Attributes;
                }
                else
                {
                    return null;    
                }
            }
        }
      
        public bool HideInCatalogue
        {
            get { return _bHideInCatalogue; }
        }

        /// <summary>
        /// Any connector with the interface "common.logicalio" (compared in lower case) or with the
        /// Child role stops the device from being placed at top level. A device with only
        /// Parent-role connectors of other interfaces returns true, and so does a device with no
        /// connectors.
        /// </summary>
        public bool AllowTopLevel
        {
            get
            {
                if (this.Connectors != null)
                {
                    foreach (IConnector conn in this.Connectors)
                    {
                        if (conn.Interface.ToLowerInvariant().Equals("common.logicalio"))
                            return false;

                        if (conn.ConnectorRole == ConnectorRole.Child)
                            return false;
                    }
                }
                return true;
            }
        }

		public ICustomItemList CustomItems
		{
            get {
                if (this.DeviceObject != null)
                {
                    return this.DeviceObject.CustomItems;
                }
                else
                {
                    return null;
                }
            }
		}


        public global::System.Xml.XPath.XPathNavigator GetExtendedSettings(String name, String namespaceUri)
        {
            // The device node comes from the repository for this identification; only the first
            // ExtendedSettings element and its first child matching name and namespace are
            // returned.
            if (!_bHasNoExtendedSettings)
            {
                // Check for cached settings
                XmlNode node = APEnvironment.DeviceRepository.GetXmlDeviceNode(_identification);
                if (node != null)
                {
                    System.Xml.XPath.XPathNavigator deviceElem = node.CreateNavigator();

                    System.Xml.XPath.XPathNodeIterator extendedSettings = deviceElem.SelectChildren("ExtendedSettings",
                                                                            deviceElem.NamespaceURI);
                    if (extendedSettings.MoveNext())
                    {
                        System.Xml.XPath.XPathNodeIterator settings = extendedSettings.Current.SelectChildren(name, namespaceUri);
                        if (settings.MoveNext())
                        {
                            return settings.Current;
                        }

                    }
                    else
                    {
                        // A missing device node or a missing named child leaves the flag unset, so
                        // those cases are searched again on the next call.
                        _bHasNoExtendedSettings = true;
                    }
                }
            }
            return null;

        }

        /// <summary>
        /// Storage string table
        /// </summary>
		public DeviceObject.IStringTable2 StringTable
		{
			get { return _strings; }
		}

        public DeviceObject.IStringTable3 StringTable3
        {
            get { return _strings; }
        }

		#endregion


		#region Internal DeviceDescription members

		/// <summary>
		/// On first access, asks the environment's factory for an object built from type, id and
		/// version, adding the module id for module identifications. Any exception is swallowed, so
		/// the property returns null and tries again on the next access.
		/// </summary>
		internal esDeviceObject DeviceObject
		{
			get
			{
				if (_deviceObject == null)
				{
					try
					{
						IObjectFactory of = APEnvironment.CreateDeviceObjectFactory();
						if (this._identification is IModuleIdentification)
						{
							String stModuleId = ((IModuleIdentification)_identification).ModuleId;
							this._deviceObject = of.Create(this._identification.Type.ToString(), this._identification.Id, this._identification.Version, stModuleId) as esDeviceObject;
						}
						else this._deviceObject = of.Create(this._identification.Type.ToString(), this._identification.Id, this._identification.Version) as esDeviceObject;
					}
					catch
					{
					}
				}
				return _deviceObject;
			}
		}

		/// <summary>
		/// Walks the DeviceDescription element's children: Strings sections are merged into the
		/// string table, the Device element becomes this description's node, and each Module
		/// entry's node is handed to the matching module description. It then loads an optional
		/// ExternalStrings additional file the same way.
		/// </summary>
		internal void ReadDeviceDescription(XmlNode xnDescription, IRepositorySource location)
		{
			foreach (XmlNode xnSub in xnDescription)
			{
				if (xnSub.NodeType == XmlNodeType.Element)
				{
					switch (xnSub.Name)
					{
						case "Strings":
							// Read positions the node reader on the Strings element before
							// AddStringTable consumes it.
							XmlNodeReader nr = new XmlNodeReader(xnSub);
							nr.Read();
							if (_strings != null)
								_strings.AddStringTable(nr, false);
							break;

						case "Device":
							_deviceNode = (XmlElement)xnSub;
							break;

						// Modules are looked up in the shared context by a ModuleIdentification
						// made of this identification and the ModuleId text; entries without
						// ModuleId, or with no loaded module to match, are ignored.
						case "Modules":
							DeviceCollection c = this.DevicesInSameContext;
							foreach (XmlNode xnMod in xnSub.ChildNodes)
							{
								if (xnMod.NodeType == XmlNodeType.Element && xnMod.Name == "Module" && xnMod["ModuleId"] != null)
								{
									string stId = xnMod["ModuleId"].InnerText;
									ModuleIdentification id = new ModuleIdentification(this._identification, stId);

									IDeviceDescription act = c.GetDevice(id);

									if (act != null)
									{
										ModuleDescription d = (ModuleDescription)act;
										d._deviceNode = (XmlElement)xnMod;
									}
								}
							}
							break;
					}
				}
			}

			// Read external string table
			if (_info != null && _info.AdditionalFiles != null)
			{
				// Only a root element named ExternalStrings is processed; other roots are loaded
				// and then ignored.
				IRepositoryFileReference file = _info.AdditionalFiles["ExternalStrings"];
				if (file != null)
				{
					using (Stream s = file.OpenFileStream())
					{
						XmlDocument document = new XmlDocument();
						// With no resolver, the document load does not fetch external DTDs or
						// entities.
						document.XmlResolver = null;
						document.Load(s);

						XmlElement ndRoot = document.DocumentElement;
						if (ndRoot != null && string.Equals(ndRoot.Name, "ExternalStrings"))
						{
							foreach (XmlNode child in ndRoot.ChildNodes)
							{
								if (child.NodeType == XmlNodeType.Element && child.Name == "Strings")
								{
									XmlNodeReader nr = new XmlNodeReader(child);
									nr.Read();
									if (_strings != null)
										_strings.AddStringTable(nr, false);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the cached node if one exists; otherwise it loads the description file for this
		/// source and identification, then reads what ReadDeviceDescription assigned.
		/// </summary>
		internal XmlNode DeviceNode
		{
			get
			{
				if (this._deviceNode != null)
					return this._deviceNode;
				if (this._location != null)
				{
					string stPath = FileSystemRepository.GetPath(this._location, this._identification);
					if (File.Exists(stPath))
					{
						XmlDocument doc = DeviceDescriptionFile.GetXmlDeviceDescriptionDoc(stPath);

                        XmlNodeList signatureList = doc.GetElementsByTagName("Signature");
                        
                        // Verification runs only when the document contains a Signature element; a
                        // failed check throws CryptographicException and nothing is read.
                        if (signatureList != null && signatureList.Count > 0)
                        {
                            System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider(
                                new System.Security.Cryptography.CspParameters() { KeyContainerName = FileSystemRepository.SIGNATURE });

                            if (!FileSystemRepository.VerifyXml(doc, rsa))
                            {
                                throw new System.Security.Cryptography.CryptographicException("Verification failed: Document is not valid");
                            }
                        }


						// Only the first DeviceDescription element in the document is used.
						XmlNodeList meta = doc.GetElementsByTagName("DeviceDescription");
						if (meta.Count > 0)
						{
							// Load the device description data
							this.ReadDeviceDescription(meta[0], this._location);
						}
						else
						{
							throw new System.Xml.XmlException("Invalid device description: Node 'DeviceDescription' not found.");
						}
					}
					// Still null when the file does not exist or when it has no Device element, so
					// the next access loads the file again.
					return this._deviceNode;
				}
				return null;
			}
		}

		protected abstract void ReadUnhandledToplevelNode(XmlReader reader);

		protected void SetIdentification(DeviceIdentification id)
		{
			this._identification = id;
		}

		internal String GetAttribute(String stKey)
		{
			String stValue = null;
			this._htAttributes.TryGetValue(stKey, out stValue);
			return stValue;
		}

        internal LDictionary<string, string> FuncAttributes
		{
			get {return _htAttributes;}
		}

        internal LDictionary<Guid, string> FuncChildObjects
		{
			get {return _htChildObjects;}
		}


		internal LogicalDeviceList LogicalDeviceList
		{
			get { return _logicalDevices; }
		}

		#region IDeviceDescription2 Members

		/// <summary>
		/// Flattens the matching devices of every logical device into one new array, in list order;
		/// duplicates across logical devices are kept.
		/// </summary>
		public IDeviceIdentification[] MatchingLogicalDevices
		{
			get 
			{
				LList<IDeviceIdentification> al = new LList<IDeviceIdentification>();
				foreach(LogicalDevice dev in _logicalDevices)
				{
					foreach(IDeviceIdentification id in dev.MatchingDevices)
					{
						al.Add(id);
					}
				}
                IDeviceIdentification[] ret = new IDeviceIdentification[al.Count];
				al.CopyTo(ret);

				return ret;
			}
		}

		#endregion
		#endregion

		
		#region Compatible versions

		LList<string> _liCompatibleVersions = new LList<string>();

		/// <summary>
		/// Returns a new copy on each call, so changes made by the caller do not reach the stored
		/// list.
		/// </summary>
		public List<string> CompatibleVersions
		{
			get 
			{
				List<string> comp = new List<string>();
				comp.AddRange(this._liCompatibleVersions);
				return comp;
			}
		}

		/// <summary>
		/// Default versions used until a setter replaces them; nothing in this class assigns them
		/// from the XML.
		/// </summary>
		System.Version _importPlugVersion = new System.Version(3, 4, 3, 0);
		System.Version _externalConverterPlugVersion = new System.Version(3, 5, 2, 0);
		public System.Version ImportPluginVersion
		{
			get { return _importPlugVersion; }
			set { _importPlugVersion = value; }
		}

		/// <summary>
		/// Additional version attributes for internal/ external converter2.
		/// </summary>
		bool _bExternalConverterPluginVersionSpecified = false;
		bool _bExternalConverterInvalid = false;
		bool _bDevDescInvalid = false;

		public bool DevDescInvalid
		{
			get { return _bDevDescInvalid; }
			set { _bDevDescInvalid = value; }
		}

		public bool ExternalConverterPluginVersionSpecified
		{
			get { return _bExternalConverterPluginVersionSpecified; }
			set { _bExternalConverterPluginVersionSpecified = value; }
		}
		public System.Version ExternalConverterPluginVersion
		{
			get { return _externalConverterPlugVersion; }
			set { _externalConverterPlugVersion = value; }
		}
		public bool ExternalConverterInvalid
		{
			get { return _bExternalConverterInvalid; }
			set { _bExternalConverterInvalid = value; }
		}

		#endregion

		#region Dependent devices
		LList<DeviceIdentification> _alDependentDevices = new LList<DeviceIdentification>();

		/// <summary>
		/// Returns the live list, which ModuleDescription's constructor uses to append a module's
		/// dependents to its master.
		/// </summary>
		public LList<DeviceIdentification> DependentDeviceList
		{
			get
			{
				return _alDependentDevices;
			}
		}

		bool _bAutoInsertDependentDevices = false;

		#region IDeviceDescription2 Members

		/// <summary>
		/// Returns a snapshot array, unlike DependentDeviceList.
		/// </summary>
		public IDeviceIdentification[] DependentDevices
		{
			get { return _alDependentDevices.ToArray(); }
		}

		#region IDeviceDescription3 Members

        public string GetFunctionalAttribute(string stKey)
        {
            return this.GetAttribute(stKey);
        }

        internal abstract DeviceCollection DevicesInSameContext { get; }

		public bool AutoInsertDependentDevices
		{
			get { return _bAutoInsertDependentDevices; }
		}

		#endregion

		#endregion

		#endregion

	}

	#region DeviceDescription

	/// <summary>
	/// Top-level device description that owns the collection of its modules, which serves as the
	/// lookup context for itself and every module.
	/// </summary>
	internal class DeviceDescription : DeviceDescriptionBase
	{
		DeviceCollection _modules = new DeviceCollection();

		internal DeviceDescription(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location)
		{
			this._strings = stringTable;
			LoadFromXml(stringTable, fileTable, reader, location, this);
		}

		/// <summary>
		/// Rejects a module whose ModuleId already belongs to a registered module, compared with
		/// ordinal string equality and throwing Exception; a module without a ModuleIdentification
		/// is added without the check.
		/// </summary>
		internal void AddModule(ModuleDescription module)
		{
			if (module.DeviceIdentification is ModuleIdentification)
			{
				String stModuleID = (module.DeviceIdentification as ModuleIdentification).ModuleId;
				foreach (ModuleDescription dev in this._modules)
				{
					if (dev.DeviceIdentification is ModuleIdentification)
					{
						ModuleIdentification id = dev.DeviceIdentification as ModuleIdentification;
						if (id.ModuleId == stModuleID)
							throw new Exception(String.Format("ModuleID not unique '{0}'", id.ModuleId));
					}
				}
			}
			_modules.Add(module);
		}

		protected override void ReadUnhandledToplevelNode(XmlReader reader)
		{
			if (reader.Name == "DeviceIdentification")
			{
				this.SetIdentification(new DeviceIdentification(reader));
			}
			else
			{
				reader.Skip();
			}
		}

		internal override DeviceCollection DevicesInSameContext
		{
			get { return this._modules; }
		}

	}

	#endregion


	#region ModuleDescription

	/// <summary>
	/// Description of a module that belongs to a master device; its identification combines the
	/// master's identification with its own ModuleId.
	/// </summary>
	internal class ModuleDescription : DeviceDescriptionBase
	{
		private DeviceDescription _master;

		internal ModuleDescription(DeviceDescription master, LocalizedStringTable stringTable, LocalizedFileTable fileTable, 
            XmlReader reader, IRepositorySource location)
		{
			this._master = master;
			this._strings = stringTable;
			this.LoadFromXml(stringTable, fileTable, reader, location, this);

			// Runs after the load so the module's parsed dependents are appended to the master's
			// list; dependents repeated across modules appear more than once there.
			this._master.DependentDeviceList.AddRange(DependentDeviceList);
		}

		protected override void ReadUnhandledToplevelNode(XmlReader reader)
		{
			if (reader.Name == "ModuleId")
			{
				// Needs the master's identification to be set already, because the module
				// identification is built from it and the ModuleId element's inner XML.
				this.SetIdentification(new ModuleIdentification(this._master.DeviceIdentification, reader.ReadInnerXml()));
			}
			else
			{
				reader.Skip();
			}
		}

		internal override DeviceCollection DevicesInSameContext
		{
			// Sends Modules lookups in ReadDeviceDescription to the master's collection, so a
			// module can find its sibling modules.
			get { return this._master.DevicesInSameContext; }
		}

		internal DeviceDescription Master
		{
			get { return this._master; }
		}


	}

	#endregion
            
}
