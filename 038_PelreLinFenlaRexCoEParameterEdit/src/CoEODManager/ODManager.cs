/*
 * Builds and holds a device's object dictionary (OD) and copies it to and from XML files. Load
 * opens the device's ESI data with an ESIFileParser (for a K-bus module, together with its parent
 * coupler) and reads categories from the first vendor-specific node or, failing that, from a file
 * in the ESI extension folder. It then keeps the identity values and slot increments and files
 * each object and subitem into an index-sorted map. Reload runs Load again for the remembered
 * device or module. Export writes the identity attributes and every object to a file, and Import
 * checks a file's identity against the loaded values before remapping and applying each object.
 * Import and Export rely on identity fields that stay zero until a Load succeeds.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService;
using PelreLin.FenlaRex.CoEParameterEditor.CoEParameters;
using PelreLin.FenlaRex.CoEParameterEditor.ESIParser;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEODManager
{
    public class ODManager : IODManager
    {
        /// <summary>
        /// Holds only top-level entries, keyed by object index; subitems live in each entry's
        /// SubItemObjects. The list is sorted, so Export writes objects in ascending index order.
        /// </summary>
        private readonly SortedList<uint, IODTreeItemObject> _allItemObjects = new SortedList<uint, IODTreeItemObject>();
        /// <summary>
        /// Load clears its subcategories; LoadCategories seeds its category map with this object
        /// under its own Id.
        /// </summary>
        private readonly IODCategory _rootCategory = new ODCategory();

        /// <summary>
        /// The identity values are copied from the parser by Load; Export writes all three, and
        /// Import compares vendor id and product code.
        /// </summary>
        private uint _uiRevisionNo;
        private uint _uiVendorId;
        private uint _uiProductcode;

        /// <summary>
        /// The slot increments are copied from the parser and passed to the index remapping during
        /// Import.
        /// </summary>
        private uint _slotIndexIncrement;
        private uint _slotPdoIncrement;

        /// <summary>
        /// Remembered so Reload can repeat Load with the same connector.
        /// </summary>
        private int _connectorId;

        /// <summary>
        /// After a K-bus module load this holds the coupler, because the coupler supplies paths and
        /// the object directory.
        /// </summary>
        private IDeviceObject _deviceObject = null;
        /// <summary>
        /// Set only when a K-bus module is loaded; once set, Reload loads this module instead of
        /// _deviceObject.
        /// </summary>
        private IDeviceObject _moduleObject = null;

        #region Members

        /// <summary>
        /// Returns the live sorted list itself, so callers see changes made by later loads.
        /// </summary>
        public IDictionary<uint, IODTreeItemObject> ODItemObjects
        {
            get { return _allItemObjects; }
        }

        public IODCategory RootCategory
        {
            get { return _rootCategory; }
        }

        public uint SlotIndexIncrement { get { return _slotIndexIncrement; } }
        public uint SlotPdoIncrement { get { return _slotPdoIncrement; } }

        /// <summary>
        /// Set from ExtendedObjectInfo.Load at the end of a successful Load.
        /// </summary>
        public int? SelectedCategoryID
        {
            get;
            private set;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sub-index 0 returns the top-level entry; any other sub-index is searched linearly among
        /// that entry's children. For example, (0x1018, 2) finds entry 0x1018 and then the child
        /// whose SubIndex is 2. Returns null if the index or the sub-index is absent.
        /// </summary>
        public IODTreeItemObject FindItemObject(uint index, ushort subIndex)
        {
            IODTreeItemObject tmp;
            if (_allItemObjects.TryGetValue(index, out tmp))
            {
                if (subIndex == 0)
                {
                    return tmp;
                }
                else
                {
                    foreach (IODTreeItemObject element in tmp.SubItemObjects)
                    {
                        if (element.Item.SubIndex == subIndex)
                        {
                            return element;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A subitem is attached only if its parent index is already in the map, otherwise it is
        /// dropped. A top-level item is added only if its index is new, so the first item with a
        /// given index wins. Any added item with no category ids gets the ids 0 and -3.
        /// </summary>
        private void AddObject(IODItem item)
        {
            IODTreeItemObject itemObject = null;

            _allItemObjects.TryGetValue(item.Index, out itemObject);
            if (item.SubIndex > 0)
            {
                if (itemObject != null)
                {
                    itemObject.SubItemObjects.Add(new ODTreeItemObject(item));
                    if (item.CategoryIdList.Count == 0)
                    {
                        item.CategoryIdList.Add(0);
                        item.CategoryIdList.Add(-3);
                    }
                }
            }
            else if (itemObject == null)
            {
                _allItemObjects.Add(item.Index, new ODTreeItemObject(item));
                if (item.CategoryIdList.Count == 0)
                {
                    item.CategoryIdList.Add(0);
                    item.CategoryIdList.Add(-3);
                }
            }
        }

        protected bool TryGetExtendedESIPaths(IDeviceObject deviceObject, out string xmlFilePath, out string dictFilePath)
        {
            xmlFilePath = string.Empty;
            dictFilePath = string.Empty;

            if (deviceObject == null || null == deviceObject.DeviceInfo ||
                null == deviceObject.DeviceIdentification)
            {
                return false;
            }

            string esiExtensionFolder = APEnvironment.FileHelper.GetSystemPath(Constants.ESI_EXTENSION_FOLDER_KEY);
            if (string.IsNullOrEmpty(esiExtensionFolder))
            {
                return false;
            }
            string path = System.IO.Path.Combine(esiExtensionFolder, deviceObject.DeviceIdentification.Id, deviceObject.DeviceIdentification.Version);
            if (!System.IO.Directory.Exists(path))
            {
                return false;
            }

            IRepositoryFileReference2 xmlReference = deviceObject.DeviceInfo.AdditionalFiles[Constants.FILEKEY_COMMON_XML] as IRepositoryFileReference2;
            if (xmlReference != null)
            {
                xmlFilePath = System.IO.Path.Combine(path, System.IO.Path.GetFileName(xmlReference.GetFilePath));
            }
            else
            {
                xmlFilePath = string.Empty;
            }
            IRepositoryFileReference2 dictReference = deviceObject.DeviceInfo.AdditionalFiles[Constants.FILEKEY_COMMON_XML_DICT] as IRepositoryFileReference2;
            if (dictReference != null)
            {
                dictFilePath = System.IO.Path.Combine(path, System.IO.Path.GetFileName(dictReference.GetFilePath));
            }
            else
            {
                dictFilePath = string.Empty;
            }

            // File.Exists returns false for an empty string, so a missing XML reference yields
            // false.
            return System.IO.File.Exists(xmlFilePath);
        }

        /// <summary>
        /// Fetches the device again by its GUID so Load works on the current instance. If no device
        /// or module was ever loaded, Load receives null and returns false.
        /// </summary>
        public bool Reload()
        {
            if (_deviceObject != null)
            {
                _deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(_deviceObject.MetaObject.ObjectGuid);
            }
            if (_moduleObject == null)
            {
                return Load(_deviceObject, _connectorId);
            }

            return Load(_moduleObject, _connectorId);
        }

        /// <summary>
        /// Both collections are cleared before the parser opens, so a failed load leaves them empty
        /// while the identity fields keep their earlier values.
        /// </summary>
        public bool Load(IDeviceObject deviceObject, int connectorId)
        {
            if (deviceObject == null)
            {
                return false;
            }
            _allItemObjects.Clear();
            _rootCategory.SubCategories.Clear();

            IEsiParser parser = new ESIFileParser();
            IDeviceObject deviceObjForPath = deviceObject;
            bool bOpenSccess = false;
            // A K-bus module is opened together with its parent coupler, and the coupler then
            // serves as the path object for the object directory and the extended info.
            if (deviceObject.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS)
            {
                IDeviceObject coupler = APEnvironment.DeviceObjectHelper.GetDeviceObject(deviceObject.MetaObject.ParentObjectGuid, deviceObject.MetaObject.ProjectHandle);
                bOpenSccess = parser.Open(deviceObject, coupler);
                deviceObjForPath = coupler;
                _moduleObject = deviceObject;
            }
            else
            {
                bOpenSccess = parser.Open(deviceObject);
            }
            if (!bOpenSccess)
            {
                return false;
            }

            // The connector and device are stored only after the parser has opened.
            this._connectorId = connectorId;
            this._deviceObject = deviceObjForPath;
            string dictFilePath = null;
            // dictFilePath stays null when the vendor-specific info already holds categories.
            // LoadByFilePath also returns true when no extended files exist, and in that case the
            // load goes on with the parser as first opened.
            if (!LoadCategories(parser))
            {
                if (!LoadByFilePath(deviceObject, parser, out dictFilePath))
                {
                    return false;
                }
            }

            // These values are read after any reopen, so they come from the extended file when
            // that file was used.
            this._uiVendorId = parser.VendorId;
            this._uiProductcode = parser.ProductCode;
            this._uiRevisionNo = parser.RevisionNo;
            this._slotIndexIncrement = parser.SlotIndexIncrement;
            this._slotPdoIncrement = parser.SlotPdoIncrement;

            // Each item is added before its SubItems, so AddObject finds the parent when attaching
            // them.
            IEnumerable<IODItem> odList = parser.GetObjectDirectory(deviceObjForPath, this.RootCategory, dictFilePath);
            foreach (IODItem item in odList)
            {
                AddObject(item);
                foreach (IODItem subitem in item.SubItems)
                {
                    AddObject(subitem);
                }
            }

            // Category selection and further object data are handled by ExtendedObjectInfo, which
            // receives this manager.
            ExtendedObjectInfo extInfo = new ExtendedObjectInfo(this, deviceObjForPath, connectorId);
            this.SelectedCategoryID = extInfo.Load();

            return true;
        }

        /// <summary>
        /// Returns false only when extended files exist and reopening the parser with them fails.
        /// The paths are looked up for the object passed in (the module itself for a K-bus module),
        /// and the coupler is fetched again for the reopen.
        /// </summary>
        private bool LoadByFilePath(IDeviceObject deviceObject, IEsiParser parser, out string dictFilePath)
        {
            string xmlFilePath;
            if (TryGetExtendedESIPaths(deviceObject, out xmlFilePath, out dictFilePath))
            {
                bool bOpenSccess = false;
                if (deviceObject.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS)
                {
                    IDeviceObject coupler = APEnvironment.DeviceObjectHelper.GetDeviceObject(deviceObject.MetaObject.ParentObjectGuid, deviceObject.MetaObject.ProjectHandle);
                    bOpenSccess = parser.Open(deviceObject, coupler, xmlFilePath);
                }
                else
                {
                    bOpenSccess = parser.Open(deviceObject, xmlFilePath);
                }

                if (!bOpenSccess)
                {
                    return false;
                }
                // The result is ignored, so a file without categories still counts as a successful
                // load.
                LoadCategories(parser);
            }

            return true;
        }

        /// <summary>
        /// Reads only the first vendor-specific node, and returns true if it holds at least one
        /// category element. An empty array gives false.
        /// </summary>
        private bool LoadCategories(IEsiParser parser)
        {
            if (parser.VendorSpecificInfo.Length == 0)
            {
                return false;
            }
            bool bSuccess = false;
            // Seeding the map with the root lets categories whose ParentId equals the root's Id
            // hang directly under it.
            Dictionary<int, IODCategory> categoryMap = new Dictionary<int, IODCategory>()
            {
                {_rootCategory.Id, _rootCategory}
            };
            foreach (XmlNode element in parser.VendorSpecificInfo[0].ChildNodes)
            {
                if (element.NodeType == XmlNodeType.Element && element.Name == Constants.XML_ELEMENT_CATEGORY)
                {
                    LoadCategory(element as XmlElement, categoryMap);
                    bSuccess = true;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Each child attaches to whatever object the map holds for its ParentId at that moment. If
        /// none exists yet, a placeholder with that Id is created and registered, but it is not
        /// added under the root. When the real category arrives later, it replaces the map entry
        /// but does not take over children already attached to the placeholder.
        /// </summary>
        private void LoadCategory(XmlElement categoryElement, IDictionary<int, IODCategory> categoryMap)
        {
            ODCategory category = new ODCategory();
            category.Load(categoryElement);
            IODCategory parentCategory = null;
            if (!categoryMap.TryGetValue(category.ParentId, out parentCategory))
            {
                parentCategory = new ODCategory()
                {
                    Id = category.ParentId,
                };
                categoryMap.Add(category.ParentId, parentCategory);
            }
            parentCategory.SubCategories.Add(category);
            if (!categoryMap.ContainsKey(category.Id))
            {
                categoryMap.Add(category.Id, category);
            }
            else
            {
                categoryMap[category.Id] = category;
            }
        }

        /// <summary>
        /// Persists through ExtendedObjectInfo for the given device and connector, independent of
        /// the stored _connectorId.
        /// </summary>
        public void Save(IDeviceObject deviceObject, int connectorId)
        {
            ExtendedObjectInfo extInfo = new ExtendedObjectInfo(this, deviceObject, connectorId);
            extInfo.Save();
        }

        /// <summary>
        /// Without the module identity attribute, the file matches only a device that is not a
        /// K-bus module. With the attribute, it matches only a K-bus module whose connector
        /// identity is equal, ignoring case. A non-K-bus device with the attribute never matches.
        /// </summary>
        private bool ModuleIdentCheck(IDeviceObject devObject, XDocument xmlDoc)
        {
            bool isIdentical = false;
            XAttribute moduleIdentAttribute = xmlDoc.Root.Attribute(Constants.XML_ATTRIBUTE_MODULE_IDENT);
            if (moduleIdentAttribute == null)
            {
                return devObject.DeviceIdentification.Type != Constants.ETC_MODULE_K_BUS;
            }

            if (devObject.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS)
            {
                string strModuleIdentAtr = moduleIdentAttribute.Value;
                string strModuleIdentDev;
                if (TryGetModuleID(devObject, out strModuleIdentDev))
                {
                    if (string.Compare(strModuleIdentAtr, strModuleIdentDev, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        isIdentical = true;
                    }
                }
            }
            return isIdentical;
        }

        /// <summary>
        /// An element without an index element is skipped entirely and nothing is applied.
        /// Otherwise the exported index is remapped using the device node index and the slot
        /// increments, and the sub-index is remapped using the original exported index, not the new
        /// one. Changed values are written back into the element before SetObjectProperties applies
        /// it.
        /// </summary>
        private void GetElementValue(XElement objElement, IDeviceObject devObject, IPSNode ipsNode, IConverterFromIEC converterFromIec,
            IConverterToIEC converterToIEC, IValidationResult result)
        {
            ICoEParametersModelFilter coeService = APEnvironment.CoEParametersModelFilterFactory.GetCoEParametersModel(devObject);
            XElement indexElement = objElement.Element(Constants.XML_ELEMENT_INDEX);
            if (indexElement == null)
            {
                return;
            }
            uint uiIndexExport;
            ConvertHelper.TryConvertToUInt32(converterFromIec, indexElement.Value, out uiIndexExport);
            uint uiNewIndex = coeService.GetParameterIndex(devObject, (uint)ipsNode.Index, _slotIndexIncrement, _slotPdoIncrement, uiIndexExport);
            if (uiNewIndex != uiIndexExport)
            {
                // The converter Import passes in uses hexadecimal display mode, so a rewritten
                // index takes that form, while a rewritten sub-index is written as a plain
                // decimal.
                indexElement.Value = converterToIEC.GetInteger(uiNewIndex, TypeClass.UINT);
            }

            XElement subIndexElement = objElement.Element(Constants.XML_ELEMENT_SUBINDEX);
            if (subIndexElement != null)
            {
                ushort subIndexExport;
                ConvertHelper.TryConvertToUInt16(converterFromIec, subIndexElement.Value, out subIndexExport);
                ushort uiNewSubIndex = coeService.GetParameterSubIndex(devObject, (uint)ipsNode.Index, uiIndexExport, subIndexExport);
                if (uiNewSubIndex != subIndexExport)
                {
                    subIndexElement.Value = uiNewSubIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
            // update all items related.
            ExtendedObjectInfo.SetObjectProperties(this, objElement, result);
        }

        /// <summary>
        /// A null device returns false without a warning. Malformed XML gives the invalid archive
        /// message, and any other exception gives the import failure message followed by the
        /// exception text.
        /// </summary>
        public bool Import(IDeviceObject devObject, string filePath, IValidationResult result)
        {
            try
            {
                if (devObject == null)
                {
                    return false;
                }
                XDocument xmlDoc = XDocument.Load(filePath);
                if (!IsValidFile(xmlDoc))
                {
                    Utility.AddWarningMessage(result, Resource.INVALID_ARCHIVE_FILE_MSG);
                    return false;
                }
                ILanguageModelManager21 languageModelMgr = (ILanguageModelManager21)APEnvironment.LanguageModelMgr;
                IConverterFromIEC converterFromIEC = languageModelMgr.GetConverterFromIEC();
                IConverterToIEC converterToIEC = languageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                // IsValidFile has already ensured that both attributes exist, so .Value is not
                // read from a missing attribute.
                string vendorIndex = xmlDoc.Root.Attribute(Constants.XML_ATTRIBUTE_VENDOR_ID).Value;
                uint importVendorId;
                ConvertHelper.TryConvertToUInt32(converterFromIEC, vendorIndex, out importVendorId);
                string productCode = xmlDoc.Root.Attribute(Constants.XML_ATTRIBUTE_PRODUCT_CODE).Value;
                uint importProductCode;
                ConvertHelper.TryConvertToUInt32(converterFromIEC, productCode, out importProductCode);
                // The revision number is not compared; only vendor id, product code and module
                // identity must match.
                if (!(importVendorId == _uiVendorId && importProductCode == _uiProductcode && ModuleIdentCheck(devObject, xmlDoc)))
                {
                    Utility.AddWarningMessage(result, Resource.ERROR_PRODUCT_CODE_MISMATCH);
                    return false;
                }
                // The project node's Index feeds the index remapping of every object element.
                IPSNode deviceObjKnode = APEnvironment.PSHelper.FindNode(devObject.MetaObject.ObjectGuid);
                // Descendants finds object elements at any depth below the root, not only direct
                // children.
                IEnumerable<XElement> modulesElements = xmlDoc.Descendants(Constants.XML_ELEMENT_ODITEM_OBJ);
                foreach (XElement objElement in modulesElements)
                {
                    GetElementValue(objElement, devObject, deviceObjKnode, converterFromIEC, converterToIEC, result);
                }
                return true;
            }
            catch (XmlException)
            {
                Utility.AddWarningMessage(result, Resource.INVALID_ARCHIVE_FILE_MSG);
                return false;
            }
            catch (Exception e)
            {
                Utility.AddWarningMessage(result, Resource.OD_IMPORT_FAILURE + Environment.NewLine + e.Message);
                return false;
            }
        }
        /// <summary>
        /// The root's local name is compared ignoring case, and both vendor id and product code
        /// attributes are required. Revision and module identity are optional here.
        /// </summary>
        public static bool IsValidFile(XDocument xmlDoc)
        {
            if (xmlDoc == null)
            {
                return false;
            }

            if (string.Compare(xmlDoc.Root.Name.LocalName, Constants.XML_ELEMENT_ROOT, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            if (xmlDoc.Root.Attribute(Constants.XML_ATTRIBUTE_VENDOR_ID) == null ||
                xmlDoc.Root.Attribute(Constants.XML_ATTRIBUTE_PRODUCT_CODE) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Takes the first connector that is a K-bus module and carries the identity parameter. If
        /// there is none, it yields "" and false.
        /// </summary>
        private bool TryGetModuleID(IDeviceObject devObj, out string moduleIdentity)
        {
            moduleIdentity = "";
            foreach (IConnector connector in devObj.Connectors)
            {
                if (connector.ModuleType == Constants.ETC_MODULE_K_BUS &&
                    connector.HostParameterSet.Contains((long)Constants.ETC_MODULE_IDENTITY))
                {
                    moduleIdentity = connector.HostParameterSet.GetParameter((long)Constants.ETC_MODULE_IDENTITY).Value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Identity values are written as UDINT using the hexadecimal converter, matching the
        /// converter Import reads them with. The module identity is written only for a K-bus module
        /// with a non-empty value, which is what ModuleIdentCheck expects on import.
        /// </summary>
        public bool Export(IDeviceObject devObject, string filePath, IValidationResult result)
        {
            try
            {
                if (devObject == null)
                {
                    return false;
                }
                XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));
                XElement root = new XElement(Constants.XML_ELEMENT_ROOT);
                doc.Add(root);
                // An existing file is removed first; the new content is saved only after every
                // object has been exported.
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                IConverterToIEC converterToIEC = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                doc.Root.Add(new XAttribute(Constants.XML_ATTRIBUTE_VENDOR_ID, converterToIEC.GetInteger(_uiVendorId, TypeClass.UDINT)));
                doc.Root.Add(new XAttribute(Constants.XML_ATTRIBUTE_PRODUCT_CODE, converterToIEC.GetInteger(_uiProductcode, TypeClass.UDINT)));
                doc.Root.Add(new XAttribute(Constants.XML_ATTRIBUTE_REVISION, converterToIEC.GetInteger(_uiRevisionNo, TypeClass.UDINT)));

                string moduleIdentity;
                if (devObject.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS && TryGetModuleID(devObject, out moduleIdentity)
                    && !string.IsNullOrEmpty(moduleIdentity))
                {
                    doc.Root.Add(new XAttribute(Constants.XML_ATTRIBUTE_MODULE_IDENT, moduleIdentity));
                }
                ICoEParametersModelFilter coeService = APEnvironment.CoEParametersModelFilterFactory.GetCoEParametersModel(devObject);
                // The iteration follows the sorted keys, so the file lists objects by ascending
                // index.
                foreach (KeyValuePair<uint, IODTreeItemObject> item in _allItemObjects)
                {
                    ExtendedObjectInfo.ExportTreeItemObject(coeService, devObject, doc.Root, item.Value);
                }
                doc.Save(filePath);
                return true;
            }
            catch (Exception e)
            {
                Utility.AddWarningMessage(result, Resource.OD_EXPORT_FAILURE + Environment.NewLine + e.Message);
                return false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Each call returns a new, empty manager that holds nothing until Load is called.
    /// </summary>
    [TypeGuid("BAB7D0C6-D449-4B59-811B-D635A1B3D326")]
    public class ODManagerFactory : IODManagerFactory
    {
        public IBaseODManager Create()
        {
            return new ODManager();
        }
    }
}
