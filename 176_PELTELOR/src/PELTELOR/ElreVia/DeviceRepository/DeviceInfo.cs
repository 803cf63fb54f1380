/*
 * DeviceInfo turns a DeviceInfo XML element into string references, file references, category ids,
 * family names and raw custom XML. It then serves localized text through a LocalizedStringTable
 * and loads the icon and image lazily from their file references. The reading constructors run
 * ReadDeviceInfo once, which fills every field used later, and the category list falls back to a
 * caller-supplied default. ExportForDeviceCache copies the same data into device-cache objects,
 * collecting each exported StringRef in a caller list. Through AddFileType it also adds the
 * localized file names of each file to a shared file-type table.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Xml;
using FileTypeLanguageList = PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass.DeviceCacheDescriptionFileTypeLanguage;
using FileTypeNameSpace = PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass.DeviceCacheDescriptionFileType;
using PELTELOR.ElreVia.Core.Device;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Parameter;
namespace PELTELOR.ElreVia.DeviceRepository
{
	#region Device Infos

    #region class DeviceInfo

    public class DeviceInfo : IDeviceInfo4
	{		
		#region Constructors

        internal DeviceInfo(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlNode xnDeviceInfo, IRepositorySource location, int nDefaultCategory)
		{
			// An XmlNodeReader starts before its node. The first Read moves it onto the DeviceInfo
			// element that ReadDeviceInfo expects.
			XmlNodeReader qnr = new XmlNodeReader(xnDeviceInfo);
			qnr.Read();

            ReadDeviceInfo(stringTable, fileTable, qnr, location, nDefaultCategory);
		}

	    internal DeviceInfo(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location, int nDefaultCategory)
        {
            ReadDeviceInfo(stringTable, fileTable, reader, location, nDefaultCategory);
        }
		#endregion

		#region Methods

        /// <summary>
        /// The reader must be on a non-empty DeviceInfo start element; the asserts check this only
        /// in debug builds. After return, the reader sits on the node following the element's end
        /// tag.
        /// </summary>
        internal void ReadDeviceInfo(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location, int nDefaultCategory)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);
			Debug.Assert(!reader.IsEmptyElement);

			// Thrown before anything is read, so a null table leaves the reader where it was.
			if (stringTable == null)
				throw new ArgumentNullException("stringTable");

			_strings = stringTable;

			LList<int> lstCategories = new LList<int>();
			LList<string> lstFamilies = new LList<string>();

			if (!reader.IsEmptyElement)
			{
				reader.Read();

				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
                        switch (reader.Name)
						{
							case "Name": 
							{
								_name = new StringRef(reader);
								break;
							}
							case "Description":
							{
								_description = new StringRef(reader);
								break;
							}
							case "Vendor":
							{
								_vendor = new StringRef(reader);
								break;
							}
                            case "OrderNumber":
                            {
                                // ReadElementString returns the text and moves past the end tag.
                                // It throws if the element contains child elements.
                                _stOrderNumber = reader.ReadElementString();
                                break;
                            }
							case "Icon":
							{
								_iconFileRef = ReadFileRef(reader, fileTable);
								break;
							}
							case "Image":
							{
								_imageFileRef = ReadFileRef(reader, fileTable);
								break;
							}
							case "DefaultInstanceName":
							{
                                String stFixName = reader.GetAttribute("fixName");
                                if (!String.IsNullOrEmpty(stFixName))
                                {
                                    // TryParse accepts "true" or "false" in any case. Other text
                                    // such as "1" fails and sets _bFixName to false.
                                    Boolean.TryParse(stFixName, out _bFixName);
                                }
								_defaultInstanceName = new StringRef(reader);
								break;
							}
							// Each text node is trimmed and parsed as an int; a non-numeric
							// category throws from int.Parse and aborts the whole read. Several
							// Category elements add up:
							// <Category>2</Category><Category>7</Category> gives [2, 7].
							case "Category":
							{
								if (!reader.IsEmptyElement)
								{
									reader.Read();

									while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
									{
										if (reader.NodeType == XmlNodeType.Text)
										{
											string stCategory = reader.Value.Trim();
											if (stCategory != String.Empty)
											{
												lstCategories.Add(int.Parse(stCategory));
											}
										}
                                        reader.Skip();
									}
								}
								// Consumes the Category end tag, or steps past an empty Category
								// element.
								reader.Read();
								break;
							}
							case "Family":
							{
								// Each Family element adds one entry in document order, duplicates
								// included.
								lstFamilies.Add(reader.ReadElementString());
								break;
							}
							case "AdditionalFiles":
							{
								// Replaces the default empty collection. An empty AdditionalFiles
								// element yields null, so AdditionalFiles may then return null.
								_additionalFiles = ReadFileRefCollection(reader, fileTable);
								break;
							}
							case "Custom":
							{
								if (!reader.IsEmptyElement)
								{
									reader.Read();
                                    // Reset here, so a later non-empty Custom element replaces an
                                    // earlier one instead of appending to it.
                                    _stCustom = string.Empty;
									while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
									{
                                        if (reader.NodeType == XmlNodeType.CDATA)
                                        {
                                            // CDATA adds its text and child elements add their
                                            // full markup. Other nodes, such as whitespace text
                                            // and comments, are skipped.
                                            _stCustom += reader.ReadContentAsString();
                                        }
                                        else if (reader.NodeType == XmlNodeType.Element)
                                        {
                                            _stCustom += reader.ReadOuterXml();
                                        }
                                        else
                                        {
                                            reader.Skip();
                                        }
                                    }
								}
								reader.Read();
                                // Tabs are stripped from the collected text, including tabs inside
                                // CDATA content.
                                _stCustom = _stCustom.Replace("\t", "");
								break;
							}
							case "SubCategory":
							{
                                // TypeCategory is kept as text only; the export writes it only
                                // when a SubCategory string reference also exists.
                                _stTypeCategory = reader.GetAttribute("TypeCategory");
								_subCategory = new StringRef(reader);
								break;
							}
							default:
							{
								reader.Skip();
								break;
							}
						}
					}
					else
					{
						reader.Skip();
					}
				}
			}

			// Consumes the DeviceInfo end tag.
			reader.Read();

			// Example: with no Category element and nDefaultCategory 3, the result is [3]. With -1
			// the array stays empty, but never null.
			if (lstCategories.Count == 0 && nDefaultCategory >= 0)
			{
				// we must have a default category since we want the device to appear there
				lstCategories.Add(nDefaultCategory);
			}
			// The lists are copied into fixed-size arrays, which Categories and Families return
			// directly.
			_categories = new int [lstCategories.Count];
			lstCategories.CopyTo(_categories);

			_families = new string [lstFamilies.Count];
			lstFamilies.CopyTo(_families);
		}


        /// <summary>
        /// Parse failures are written to debug output and treated as an absent file, so a bad Icon
        /// or Image element does not abort reading the device.
        /// </summary>
        private IRepositoryFileReference ReadFileRef(XmlReader reader, LocalizedFileTable fileTable)
        {
            try
            {
                return new RepositoryFileReference(reader, fileTable);
            }
            catch (Exception exc)
            {
                Debug.WriteLine(exc);
                return null;
            }
        }
		
		private IRepositoryFileReferenceCollection ReadFileRefCollection(XmlReader reader, LocalizedFileTable fileTable)
		{
			try
			{
				// An empty element is skipped and null is returned; otherwise the collection
				// constructor reads the element.
				if (reader.IsEmptyElement)
					reader.Skip();
				else
					return new RepositoryFileReferenceCollection(reader, fileTable);
                return null;
			}
			catch (Exception exc)
			{
				Debug.WriteLine(exc);
				return null;
			}
		}

        #region implementation of IDeviceInfo2
		/// <summary>
		/// Groups exported file names by language: the bucket for stLanguage is found or created,
		/// then one local file entry is added. stName is split at ':', so "res:Logo" gives
		/// identifier "Logo" and sets the namespace of the whole table to "res"; the last call
		/// decides that namespace. A name without ':' sets neither.
		/// </summary>
		internal void AddFileType(FileTypeNameSpace filetypelist, string stLanguage, string stName, string stValue)
		{
			FileTypeLanguageList filetype = null;
			foreach (FileTypeLanguageList file in filetypelist.languages)
			{
				if (file.stLanguage == stLanguage)
				{
					filetype = file;
					break;
				}
			}
			if (filetype == null)
			{
				filetype = new FileTypeLanguageList();
				filetype.stLanguage = stLanguage;
				filetypelist.languages.Add(filetype);
			}
			DeviceCacheClass.FileType newitem = new DeviceCacheClass.FileType();
			newitem.fileref = DeviceCacheClass.FileTypeFileref.local;
			string[] split = stName.Split(new char[] {':'});
			if (split.Length>1)
			{
				newitem.identifier = split[1];
				filetypelist.stNameSpace = split[0];
			}
            // A null file name is stored as a single space.
            if (stValue != null)
            {
                newitem.Item = stValue;
            }
            else
            {
                newitem.Item = " ";
            }
			//avoid double entries (e.g. string vs. image named same in custom section and under AdditionalFiles)
			bool found = false;
			// Duplicates are matched on identifier, fileref and file name together. The same
			// identifier with a different file name is still added.
			foreach (DeviceCacheClass.FileType file in filetype.filelist)
			{
				if (file.identifier == newitem.identifier && file.fileref == newitem.fileref && file.Item == newitem.Item)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				filetype.filelist.Add(newitem);
			}
		}
		/// <summary>
		/// Does nothing when no Name was read, leaving info as it was given. Every exported string
		/// reference is appended to liStrings, and the per-language names of each file go through
		/// AddFileType into filetypelist.
		/// </summary>
		internal void ExportForDeviceCache(DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfo info, FileTypeNameSpace filetypelist, LList<StringRef> liStrings)
		{
			//
			//export to device cache
			//
			//mandatory elements
			if (_name == null)
			{
				return;
			}
			info.Name = new DeviceCacheClass.StringRefType();
			// String references are exported as "Namespace:Identifier" with the default text as
			// the value.
			info.Name.name = _name.Namespace+":"+_name.Identifier;
			info.Name.Value = _name.Default;
			liStrings.Add(_name);
			
			if (_description != null)
			{
				info.Description = new ElreVia.DeviceRepository.DeviceCacheClass.StringRefType();
				info.Description.name = _description.Namespace+":"+_description.Identifier;
				info.Description.Value = _description.Default;
				liStrings.Add(_description);
			}
			
			if (_vendor != null)
			{
				info.Vendor = new ElreVia.DeviceRepository.DeviceCacheClass.StringRefType();
				info.Vendor.name = _vendor.Namespace+":"+_vendor.Identifier;
				info.Vendor.Value = _vendor.Default;
				liStrings.Add(_vendor);
			}

			//optional elements

			info.OrderNumber = _stOrderNumber;

			if (_imageFileRef!=null)
			{
				// The cast to the concrete RepositoryFileReference gives access to its
				// per-language file names.
				RepositoryFileReference file = (RepositoryFileReference) _imageFileRef;
				if (file.Name != null)
				{
					info.Image = new ElreVia.DeviceRepository.DeviceCacheClass.FileRefType();
					info.Image.name = file.Name;
					info.Image.Value = file.Default;
					//Additional FileNames
					LList<string> fnames = file.GetFileName.GetLanguages;
					foreach (string stLanguage in fnames)
					{
						string fname = file.GetFileName.GetFileName(file.Name, stLanguage);
						AddFileType(filetypelist, stLanguage, file.Name, fname);
					}
				}
			}
			if (_iconFileRef!=null)
			{
				RepositoryFileReference file = (RepositoryFileReference) _iconFileRef;
				if (file.Name != null)
				{
					info.Icon = new ElreVia.DeviceRepository.DeviceCacheClass.FileRefType();
					info.Icon.name = file.Name;
					info.Icon.Value = file.Default;
					//Additional FileNames
					LList<string> fnames = file.GetFileName.GetLanguages;
					foreach (string stLanguage in fnames)
					{
						string fname = file.GetFileName.GetFileName(file.Name, stLanguage);
						AddFileType(filetypelist, stLanguage, file.Name, fname);
					}
				}
			}

			if (_defaultInstanceName!=null)
			{
				//InstanceName
				info.DefaultInstanceName = new ElreVia.DeviceRepository.DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfoDefaultInstanceName();
				info.DefaultInstanceName.name = _defaultInstanceName.Namespace+":"+_defaultInstanceName.Identifier;
				info.DefaultInstanceName.Value = _defaultInstanceName.Default;
                info.DefaultInstanceName.fixName = _bFixName;
			}
			//categories
			info.Category = _categories;
			//families
			info.Family = _families;
			//Miscellaneous
            if (!string.IsNullOrEmpty(_stCustom))
            {
                // _stCustom can hold several top-level elements, so it is parsed with Fragment
                // conformance and each top-level element is loaded into its own XmlDocument. Any
                // parse error is swallowed and info.Custom is left unset.
                try
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.ConformanceLevel = ConformanceLevel.Fragment;
                    LList<XmlElement> customList = new LList<XmlElement>();

                    using (XmlReader reader = XmlReader.Create(new StringReader(_stCustom), settings))
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                XmlDocument document = new XmlDocument();
                                // ReadSubtree covers exactly one element. After it is loaded, the
                                // outer Read loop continues with the following nodes.
                                document.Load(reader.ReadSubtree());
                                customList.Add(document.DocumentElement);
                            }
                        }
                    }

                    XmlElement[] custom = new XmlElement[customList.Count];
                    customList.CopyTo(custom);
                    info.Custom = new ElreVia.DeviceRepository.DeviceCacheClass.CustomType();
                    info.Custom.Any = custom;
                }
                catch { }
            }

			//additional files
			if (_additionalFiles != null && _additionalFiles.FileRefKeys.Length>0)
			{
                // The array has one slot per key. A key whose lookup throws or yields null leaves
                // its slot null, while nIndex still advances, so slot positions match key
                // positions.
                info.AdditionalFiles = new ElreVia.DeviceRepository.DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfoFile[_additionalFiles.FileRefKeys.Length];
				string[] keys = _additionalFiles.FileRefKeys;
				int nIndex = 0;
                foreach (string key in keys)
				{
					RepositoryFileReference file = null;
					try
					{
						if (_additionalFiles is RepositoryFileReferenceCollection)
						{
							file = (RepositoryFileReference)(_additionalFiles as RepositoryFileReferenceCollection).GetFileRef(key);
						}
						else
						{
							file = (RepositoryFileReference) _additionalFiles[key];
						}
					}
					catch {};
					if (file!=null)
					{
						ElreVia.DeviceRepository.DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfoFile addfile = new ElreVia.DeviceRepository.DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfoFile();
						info.AdditionalFiles[nIndex] = addfile;
						addfile.key = key;
						addfile.name = file.Name;
						addfile.Value = file.Default;
						//Additional FileNames
						LList<string> fnames = file.GetFileName.GetLanguages;
						foreach (string stLanguage in fnames)
						{
							string fname = file.GetFileName.GetFileName(file.Name, stLanguage);
							AddFileType(filetypelist, stLanguage, file.Name, fname);
						}
					}
					nIndex ++;
				}
			}

            // SubCategory is exported only when both the TypeCategory text and the SubCategory
            // string reference were read.
            if (_stTypeCategory != null && _subCategory != null)
            {
                info.SubCategory = new ElreVia.DeviceRepository.DeviceCacheClass.DeviceCacheDescriptionDevicesDeviceDeviceInfoSubCategory();
                info.SubCategory.TypeCategory = _stTypeCategory;
                info.SubCategory.name = _subCategory.Namespace + ":" + _subCategory.Identifier;
                info.SubCategory.Value = _subCategory.Default;
                liStrings.Add(_subCategory);
            }
		}
        #endregion
		#endregion //Methods

		#region Properties

        #region implementing IDeviceInfo2
		
		public string Name
		{
			get 
			{
				// The text is resolved through the shared string table from the stored reference.
				return _strings.GetString(_name);
			}
		}
		
		public string Description
		{
			get
			{
				return _strings.GetString(_description);
			}
		}
		
		public string Vendor
		{
			get
			{
                // The vendor text is compared lowercased and with spaces removed, so spellings
                // that differ only in case or spacing all map to the single fixed spelling below.
                string stVendor = _strings.GetString(_vendor);
                // replace old vendor naming with the new one
                if (stVendor.ToLowerInvariant().Replace(" ", "") == "exampleautomationvendor")
                {
                    stVendor = "Example Automation Vendor";
                }
                return stVendor;
			}
		}
		
		public int[] Categories
		{
			get
			{
				return _categories;
			}
        }

        public string SubCategory
        {
            get
            {
                return _strings.GetString(_subCategory);
            }
        }

        public string TypeCategory
        {
            get
            {
                return _stTypeCategory;
            }
        }

        public string OrderNumber
        {
            get
            {
                return _stOrderNumber;
            }
        }

        public Icon Icon
        {
            get
            {
                // The icon is loaded once and cached. A malformed file, a null stream or an
                // exception clears _iconFileRef, so later calls return null without trying again.
                if (_icon == null)
                {

                    try
                    {
                        if (_iconFileRef != null && !string.IsNullOrEmpty(_iconFileRef.Name))
                        {
                            using (Stream iconStream = _iconFileRef.OpenFileStream())
                            {
                                if (iconStream != null)
                                {
                                    Boolean bIsIco = GraphicsHelper.IsWellformedIcon(iconStream);

                                    if (!bIsIco)
                                    {
                                        Debug.WriteLine("Icon is not well-formed");
                                        _iconFileRef = null;
                                        _icon = null;
                                    }
                                    else
                                    {
                                        _icon = new Icon(iconStream);
                                        // An icon that is not 16×16 is reloaded from the start of
                                        // the stream, since the first Icon constructor has already
                                        // read it, this time asking for a 16×16 entry. If that
                                        // fails or still gives another size, the icon is scaled to
                                        // 16.
                                        if (_icon.Height != 16 || _icon.Width != 16)
                                        {
                                            try
                                            {
                                                iconStream.Position = 0;
                                                _icon = new Icon(iconStream, 16, 16);
                                            }
                                            catch
                                            {
                                            }
                                            if (_icon.Height != 16 || _icon.Width != 16)
                                            {
                                                _icon = GraphicsHelper.ScaleIcon(_icon, 16);
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    _iconFileRef = null;
                                    _icon = null;
                                }
                            }
                            
                        }
                    }
                    catch (Exception exc)
                    {
                        Debug.WriteLine(exc);
                        _iconFileRef = null;
                        _icon = null;
                    }
                    
                }
                return _icon;
            }
        }

        public Image Image
        {
            get
            {
                if (_image == null)
                {

                    try
                    {
                        if (_imageFileRef != null)
                        {
                            using (Stream imageStream = _imageFileRef.OpenFileStream())
                            {
                                if (imageStream != null)
                                {
                                    // GDI+ needs the source stream for the whole life of an image
                                    // made by Image.FromStream. The picture is therefore drawn
                                    // into a new Bitmap and the original is disposed, so the
                                    // cached image stays usable after the stream is closed.
                                    Image converter = Image.FromStream(imageStream);
                                    _image = new Bitmap(converter.Width, converter.Height);

                                    using (Graphics graph = Graphics.FromImage(_image))
                                    {
                                        graph.DrawImage(converter, 0, 0, converter.Width, converter.Height);
                                    }
                                    converter.Dispose();
                                }
                                else
                                {
                                    _image = null;
                                    _imageFileRef = null;
                                }
                            }
                        }
                    }

                    catch 
                    {
                        // Clearing the reference keeps later calls from trying the load again.
                        _imageFileRef = null;
                    }

                }
                return _image;
            }
        }

        public IRepositoryFileReferenceCollection AdditionalFiles
        {
            get
            {
                return _additionalFiles;
            }
        }
        
		public string DefaultInstanceName
		{
			get
			{
				if (_defaultInstanceName != null)
				{
					return _strings.GetString(_defaultInstanceName);
				}
				else
				{
					// Returns null, not an empty string, when no DefaultInstanceName was read.
					return null;
				}
			}
		}

		public bool FixName
		{
			get
			{
				return _bFixName;
			}
		}
		
		public string[] Families
		{
			get 
			{ 
				return _families;
			}
		}

		public string Custom
		{
			get 
			{
                return _stCustom;
			}
        }

        #endregion

        #endregion
		
		#region helper methods
		/// <summary>
		/// After disposal, the next Icon access reloads from the file reference if that reference
		/// is still set.
		/// </summary>
		public void DestroyIcon()
		{
			if (_icon != null)
			{
				_icon.Dispose(); 
				_icon = null;
			}
		}
		
		/// <summary>
		/// After disposal, the next Image access reloads from the file reference if that reference
		/// is still set.
		/// </summary>
		public void DestroyImage()
		{
			if (_image != null)
			{
				_image.Dispose();
				_image = null;
			}
		}
		#endregion

		#region Fields

		private StringRef _name = null;
		private StringRef _description = null;
		private StringRef _vendor = null;
		private StringRef _defaultInstanceName = null;
		private StringRef _subCategory = null;
		private string _stTypeCategory = null;
        private string _stCustom = "";
        private string _stOrderNumber = "";
        private bool _bFixName = false;

        private IRepositoryFileReference _iconFileRef = null;
		private IRepositoryFileReference _imageFileRef = null;

		private Icon _icon = null;
		private Image _image = null;

        /// <summary>
        /// Starts as an empty collection, so AdditionalFiles is non-null unless an empty
        /// AdditionalFiles element was read.
        /// </summary>
        private IRepositoryFileReferenceCollection _additionalFiles = new RepositoryFileReferenceCollection();
		/// <summary>
		/// Set at the end of ReadDeviceInfo, together with _families, and never null after a
		/// completed read.
		/// </summary>
		private int[] _categories;
		private string[] _families;

		private LocalizedStringTable _strings;

		#endregion
	}
    #endregion
    #endregion
}
