/*
 * Reads an EtherCAT device description XML for a project device, and optionally for its coupler,
 * and builds a flat list of object-dictionary items from it. Open must run first: it resets and
 * fills shared state (_device, _parentEcatInfoDevice, _modules, _slotDataList, the slot
 * increments, vendor id, product code and revision), and GetObjectDirectory and VendorSpecificInfo
 * later read that state. GetObjectDirectory reads the chosen device's profile dictionary, either
 * inline or from a separate dictionary file. When module descriptions exist, it then walks the
 * device's parent connectors, adapters and plugged modules, reads each module's dictionary and
 * moves slot-dependent indices by slot. ReadDictionary and its helpers turn XML objects into
 * ODItem trees, expanding data types, arrays, enum texts, limits and bit-packed default data.
 * Exceptions during opening or building are caught, so callers see only false or a partial list.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.ESIParser
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    using PelreLin.FenlaRex.CoEParameterEditor.ESIParser.EtherCATInfoClass;
    using PelreLin.FenlaRex.CoEParameterEditor.Itf;

    [TypeGuid("{958FB684-ECC7-456F-9DA0-64F3B24D79F9}")]
    public partial class ESIFileParser : IEsiParser
    {
        #region [Private members]

        /// <summary>
        /// Module descriptions from the most recent Open. The stream overload resets this to null
        /// first, and GetObjectDirectory walks connectors only when it is set.
        /// </summary>
        private EtherCATInfoDescriptionsModule[] _modules;
        /// <summary>
        /// One entry per Slot element, in document order. GetObjectDirectoryFromConnectors looks
        /// entries up by the count of matching parent connectors. The list starts empty, so until
        /// slots are read every lookup misses and UpdateModuleInfo falls back to the device-wide
        /// increments.
        /// </summary>
        private List<SlotData> _slotDataList = new List<SlotData>();
        /// <summary>
        /// Filled on first use by the ConverterFromIEC property.
        /// </summary>
        private IConverterFromIEC _converterFromIEC;
        /// <summary>
        /// Bit widths of the unsigned integer types: 8, 16, 32 and 64.
        /// </summary>
        private readonly int USINT_LEN = sizeof(byte) * 8;
        private readonly int UINT_LEN = sizeof(UInt16) * 8;
        private readonly int UDINT_LEN = sizeof(UInt32) * 8;
        private readonly int ULINT_LEN = sizeof(UInt64) * 8;

        /// <summary>
        /// Written by GetProductCodeRevisionNoFromDevObj each time CanDeviceFound runs, and
        /// compared with each XML device entry. It keeps the values of the last project device that
        /// was matched against.
        /// </summary>
        private uint _uiProductCode;
        /// <summary>
        /// Device-wide slot increments from the Slots element. UpdateModuleInfo uses them when no
        /// per-slot SlotData exists for a slot.
        /// </summary>
        private uint _slotIndexIncrement;
        private uint _slotPdoIncrement;
        private uint _uiRevision;
        /// <summary>
        /// Parsed from the Vendor Id in the stream overload of Open.
        /// </summary>
        private uint _uiVendorId;
        /// <summary>
        /// The device entry chosen by the last Open, or null when none matched. GetObjectDirectory
        /// returns an empty list while this is null.
        /// </summary>
        private EtherCATInfoDescriptionsDevice _device;
        
        // Parent ECAT info device. Use this when the child device does not support the Common Descriptions.
        private EtherCATInfoDescriptionsDevice _parentEcatInfoDevice;

        /// <summary>
        /// Connector module type accepted, together with 65, when reading product code and
        /// revision. The two constants that follow are the host parameter ids holding those values.
        /// </summary>
        public static readonly int LOGICAL_TYPE = 151;
        public static readonly uint PARAM_PRODUCT_CODE = 0x40100102;
        public static readonly uint PARAM_REV_NUMBER = 0x40100103;

        #endregion
        
        /// <summary>
        /// The cast to ILanguageModelManager21 throws InvalidCastException if the manager does not
        /// implement that interface. Once created, the converter is reused for the life of this
        /// parser.
        /// </summary>
        private IConverterFromIEC ConverterFromIEC =>
            _converterFromIEC ?? (_converterFromIEC = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC());

        #region [XmlParser]

        /// <summary>
        /// The caller must make sure device.Slots is not null. Each count and increment is parsed
        /// with GetHexValue and keeps its default value when it is missing or unparsable. The
        /// result is empty when there are no Slot elements.
        /// </summary>
        private List<SlotData> GetSlotsData(DeviceType device)
        {
            var slotDataList = new List<SlotData>();
            // Holds the device-wide values that every SlotData built in GetSlotData inherits
            // before its own overrides are applied.
            var slotsData = new SlotsData();
            uint hexValue;
            if (GetHexValue(device.Slots.MaxSlotCount, out hexValue))
            {
                slotsData.MaxSlotCount = hexValue;
            }
            if (GetHexValue(device.Slots.MaxSlotGroupCount, out hexValue))
            {
                slotsData.MaxSlotGroupCount = hexValue;
            }
            if (GetHexValue(device.Slots.SlotPdoIncrement, out hexValue))
            {
                slotsData.SlotPdoIncrement = hexValue;
            }
            if (GetHexValue(device.Slots.SlotGroupPdoIncrement, out hexValue))
            {
                slotsData.SlotGroupPdoIncrement = hexValue;
            }
            if (GetHexValue(device.Slots.SlotIndexIncrement, out hexValue))
            {
                slotsData.SlotIndexIncrement = hexValue;
            }
            if (GetHexValue(device.Slots.SlotGroupIndexIncrement, out hexValue))
            {
                slotsData.SlotGroupIndexIncrement = hexValue;
            }
            if (device.Slots.Slot != null)
            {
                GetSlotData(slotDataList, slotsData, device.Slots.Slot);
            }

            return slotDataList;
        }

        /// <summary>
        /// Builds one SlotData per Slot element, in the order given. Each entry first copies the
        /// device-wide increments and is then overridden by the slot's own values.
        /// </summary>
        private void GetSlotData(ICollection<SlotData> slotDataList, SlotsData slotsData, SlotType[] slotType)
        {
            foreach (SlotType type in slotType)
            {
                var slotData = new SlotData
                                   {
                                       SlotPdoIncrement = slotsData.SlotPdoIncrement,
                                       SlotGroupPdoIncrement = slotsData.SlotGroupPdoIncrement,
                                       SlotIndexIncrement = slotsData.SlotIndexIncrement,
                                       SlotGroupIndexIncrement = slotsData.SlotGroupIndexIncrement
                                   };
                uint hexValue;
                if (GetHexValue(type.MinInstances, out hexValue))
                {
                    slotData.MinInstances = hexValue;
                }
                if (GetHexValue(type.MaxInstances, out hexValue))
                {
                    slotData.MaxInstances = hexValue;
                }

                // Must run after the initializer above; otherwise the slot's own increments would
                // be replaced by the device-wide ones.
                GetSlotIncrementInfo(type, slotData);

                if (GetHexValue(type.SlotGroup, out hexValue))
                {
                    slotData.SlotGroup = hexValue;
                }
                // Only the first Name element is used; any localized alternatives are ignored.
                if (type.Name != null && type.Name.Length > 0)
                {
                    slotData.SlotName = type.Name[0].Value;
                }

                slotDataList.Add(slotData);
            }
        }

        /// <summary>
        /// Overrides only the increments the slot actually specifies, so missing ones keep the
        /// inherited device-wide value.
        /// </summary>
        private void GetSlotIncrementInfo(SlotType slotType2, SlotData slotData)
        {
            uint hexValue;
            if (GetHexValue(slotType2.SlotPdoIncrement, out hexValue))
            {
                slotData.SlotPdoIncrement = hexValue;
            }
            if (GetHexValue(slotType2.SlotGroupPdoIncrement, out hexValue))
            {
                slotData.SlotGroupPdoIncrement = hexValue;
            }
            if (GetHexValue(slotType2.SlotIndexIncrement, out hexValue))
            {
                slotData.SlotIndexIncrement = hexValue;
            }
            if (GetHexValue(slotType2.SlotGroupIndexIncrement, out hexValue))
            {
                slotData.SlotGroupIndexIncrement = hexValue;
            }
        }

        /// <summary>
        /// Returns false with 0 for null or empty text or for text that does not parse. The text is
        /// upper-cased; if it contains "#X", that marker is removed wherever it appears and the
        /// rest is parsed as hex. For example, "#x1F" becomes "1F", which gives 31. Text without
        /// the marker is parsed as decimal, so "12" gives 12.
        /// </summary>
        private bool GetHexValue(string stValue, out uint uiValue)
        {
            uiValue = 0;
            if (string.IsNullOrEmpty(stValue))
            {
                return false;
            }

            stValue = stValue.ToUpperInvariant();
            if (stValue.Contains("#X"))
            {
                stValue = stValue.Replace("#X", "");
                return uint.TryParse(stValue, NumberStyles.HexNumber, null, out uiValue);
            }

            return uint.TryParse(stValue, out uiValue);
        }

        /// <summary>
        /// Only parent connectors of the module-parent type count. The n-th such connector is
        /// paired with the n-th SlotData, so the connector order has to match the order of the Slot
        /// elements. A null device adds nothing.
        /// </summary>
        private void GetObjectDirectoryFromConnectors(IDeviceObject deviceObject, List<SlotData> slotDataList, List<IODItem> itemList, IODCategory rootCategory)
        {
            if (deviceObject == null)
            {
                return;
            }

            uint slotDataIndex = 0;
            foreach (IConnector devConnector in deviceObject.Connectors)
            {
                if (devConnector.ConnectorRole == ConnectorRole.Parent && 
                    devConnector.ModuleType == Constants.ETC_MODULE_PARENT_CONNECTOR)
                {
                    GetObjectDirectoryFromAdapters(deviceObject, slotDataList, itemList, slotDataIndex, devConnector, rootCategory);
                    slotDataIndex++;
                }
            }
        }

        /// <summary>
        /// Every module under one connector shares that connector's SlotData. When the list has
        /// fewer entries than connectors (for example, 2 entries and a third connector), the lookup
        /// gives null and UpdateModuleInfo uses the device-wide increments instead.
        /// </summary>
        private void GetObjectDirectoryFromAdapters(
            IObject deviceObject, 
            List<SlotData> slotDataList, 
            List<IODItem> itemList, 
            uint slotDataIndex, 
            IConnector devConnector,
            IODCategory rootCategory)
        {
            foreach (IAdapter adapter in devConnector.Adapters)
            {
                // Module entries equal to Guid.Empty are skipped.
                foreach (Guid moduleGuid in adapter.Modules.Where(g => !g.Equals(Guid.Empty)))
                {
                    SlotData ecatSlotData = null;
                    if (slotDataList.Count > slotDataIndex)
                    {
                        ecatSlotData = slotDataList[(int) slotDataIndex];
                    }

                    // Both lookups below use the same project handle as the device object.
                    int handle = deviceObject.MetaObject.ProjectHandle;
                    IPSNode node = APEnvironment.PSHelper.FindNode(moduleGuid, handle);
                    if (node == null)
                    {
                        continue;
                    }

                    // The slot position passed on is the project node's Index, not slotDataIndex;
                    // it feeds both the index calculation and the category id.
                    uint index = (uint) node.Index;
                    IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, moduleGuid);
                    if (metaObject == null)
                    {
                        continue;
                    }

                    IDeviceObject moduleDevObj = metaObject.Object as IDeviceObject;
                    if (moduleDevObj == null)
                    {
                        continue;
                    }

                    GetObjectDirectoryFromModule(itemList, index, ecatSlotData, moduleDevObj, rootCategory);
                }
            }
        }

        /// <summary>
        /// For each module connector that carries a module identity matching a module description,
        /// reads that module's inline dictionary. A module described only by a file name, not an
        /// inline dictionary, adds nothing here.
        /// </summary>
        private void GetObjectDirectoryFromModule(List<IODItem> itemList, uint slotIndex, SlotData curSlotData, IDeviceObject moduleDevObj, IODCategory rootCategory)
        {
            foreach (IConnector mConnector in moduleDevObj.Connectors)
            {
                uint moduleIdentity;
                EtherCATInfoDescriptionsModule etherCATModule;
                if (TryGetModuleID(mConnector, out moduleIdentity) && 
                    TryFoundECATModule(moduleIdentity, out etherCATModule) &&
                    etherCATModule != null)
                {
                    if (etherCATModule.Profile != null)
                    {
                        var dictionary = etherCATModule.Profile.Item as DictionaryType;
                        if (dictionary != null)
                        {
                            // A fresh list ensures that only this module's items get slot-adjusted
                            // and tagged before they are appended to the shared result.
                            var moduleItemList = new List<IODItem>();
                            ReadDictionary(dictionary, moduleItemList);

                            if (moduleItemList.Any())
                            {
                                // A category id is allocated only when the module actually
                                // contributed items.
                                var categoryId = GetUniqueCategoryId(rootCategory, slotIndex);
                                UpdateModuleInfo(slotIndex, curSlotData, moduleItemList, categoryId, moduleDevObj.MetaObject.ObjectGuid, mConnector.ConnectorId);
                                itemList.AddRange(moduleItemList);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts at -2000000000 plus the slot index and counts up until no category in the tree
        /// has that id. For example, slot 3 starts at -1999999997; if that id is already present,
        /// the next candidate is -1999999996. The tree is not changed here, so identical calls
        /// against an unchanged tree return the same id.
        /// </summary>
        private int GetUniqueCategoryId(IODCategory category, uint slotIndex)
        {
            var categoryId = -2000000000 + (int) slotIndex;
            while (IsUniqueCategoryId(category, categoryId) == false)
            {
                categoryId++;
            }

            return categoryId;
        }

        /// <summary>
        /// Depth-first search over the category and its subcategories. It returns false as soon as
        /// any node has the id.
        /// </summary>
        private bool IsUniqueCategoryId(IODCategory category, int categoryId)
        {
            if (category.Id.Equals(categoryId))
            {
                return false;
            }

            if (category.SubCategories != null && category.SubCategories.Any())
            {
                foreach (var subCategory in category.SubCategories)
                {
                    if (IsUniqueCategoryId(subCategory, categoryId) == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Requires _modules to be non-null, which GetObjectDirectory checks before this path is
        /// reached. The identity text is rewritten from "#x…" to the "16#…" form before conversion,
        /// so "#x00001234" becomes "16#00001234". The first description whose converted identity
        /// equals the connector's value wins. The converter's success flag is not checked.
        /// </summary>
        private bool TryFoundECATModule(uint moduleIdentity, out EtherCATInfoDescriptionsModule etherCATModule)
        {
            etherCATModule = null;
            foreach (EtherCATInfoDescriptionsModule module in _modules)
            {
                if (module.Type != null)
                {
                    string moduleIdentStr = module.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                    uint result;
                    ConvertHelper.TryConvertToUInt32(ConverterFromIEC, moduleIdentStr, out result);
                    if (moduleIdentity == result)
                    {
                        etherCATModule = module;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reports true only for a connector of the K-bus module type that has the identity host
        /// parameter. The true result reflects that the parameter exists, not whether its value
        /// converted.
        /// </summary>
        private bool TryGetModuleID(IConnector mConnector, out uint moduleIdentity)
        {
            moduleIdentity = 0;
            if (mConnector.ModuleType == Constants.ETC_MODULE_K_BUS &&
                mConnector.HostParameterSet.Contains(Constants.ETC_MODULE_IDENTITY))
            {
                ConvertHelper.TryConvertToUInt32(
                    ConverterFromIEC, 
                    mConnector.HostParameterSet.GetParameter(Constants.ETC_MODULE_IDENTITY).Value,
                    out moduleIdentity);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only items flagged DependsOnSlot are changed; other module items keep their dictionary
        /// index. Without per-slot data, the fallback takes the device-wide increments read by
        /// Open.
        /// </summary>
        private void UpdateModuleInfo(uint slotIndex, SlotData curSlotData, List<IODItem> moduleItemList, int categoryId, Guid objectGuid, int connectorId)
        {
            curSlotData = curSlotData ?? new SlotData { SlotIndexIncrement = _slotIndexIncrement, SlotPdoIncrement = _slotPdoIncrement };
            foreach (var odItem in moduleItemList)
            {
                if (odItem.DependsOnSlot)
                {
                    // The dictionary index must be saved before it is overwritten, because
                    // ComputeModuleIndex takes that original index as its last argument.
                    odItem.DefaultIndex = odItem.Index;
                    odItem.Index = Utility.ComputeModuleIndex(slotIndex, curSlotData.SlotIndexIncrement,
                                                              curSlotData.SlotPdoIncrement, odItem.Index);
                    odItem.CategoryIdList.Add(categoryId);
                    odItem.DeviceObjectGuid = objectGuid;
                    odItem.SlotIndexIncrement = curSlotData.SlotIndexIncrement;
                    odItem.SlotPdoIncrement = curSlotData.SlotPdoIncrement;
                    odItem.ConnectorId = connectorId;
                    // Sub-items take the parent's already moved index and the same slot data,
                    // category and connector, so an object and its entries stay together.
                    foreach (var subOdItem in odItem.SubItems)
                    {
                        subOdItem.DependsOnSlot = odItem.DependsOnSlot;
                        subOdItem.DefaultIndex = odItem.DefaultIndex;
                        subOdItem.Index = odItem.Index;
                        subOdItem.CategoryIdList.Add(categoryId);
                        subOdItem.DeviceObjectGuid = objectGuid;
                        subOdItem.SlotIndexIncrement = curSlotData.SlotIndexIncrement;
                        subOdItem.SlotPdoIncrement = curSlotData.SlotPdoIncrement;
                        subOdItem.ConnectorId = odItem.ConnectorId;
                    }
                }
            }
        }

        #endregion

        #region [Public Methods]

        /// <summary>
        /// The values below reflect the last Open. They are zero until a file has been read.
        /// </summary>
        public uint SlotIndexIncrement => _slotIndexIncrement;

        public uint SlotPdoIncrement => _slotPdoIncrement;

        public uint ProductCode => _uiProductCode;

        public uint RevisionNo => _uiRevision;

        public uint VendorId => _uiVendorId;
        /// <summary>
        /// Set to the Physics of each matching device entry that UpdateDeviceInfo visits, so after
        /// Open it holds the last one matched.
        /// </summary>
        public string Physics { get; set; }

        /// <summary>
        /// An empty path makes the full overload read the XML file attached to the device.
        /// </summary>
        public bool Open(IDeviceObject deviceObject)
        {
            return Open(deviceObject, string.Empty);
        }

        public bool Open(IDeviceObject moduleObject, IDeviceObject couplerObject)
        {
            return Open(moduleObject, couplerObject, string.Empty);
        }

        /// <summary>
        /// Resets both device fields, then reads the coupler's attached file before matching the
        /// module. The coupler must be read first: the module match falls back to the coupler's
        /// entry when the module's own entry has no Profile. Any exception, including one from
        /// opening filePath, ends in false.
        /// </summary>
        public bool Open(IDeviceObject moduleObject, IDeviceObject couplerObject, string filePath)
        {
            _device = null;
            _parentEcatInfoDevice = null;
            try
            {
                var moduleStream = string.IsNullOrEmpty(filePath) ? OpenXMLFile(moduleObject) : File.OpenRead(filePath);
                if (moduleStream == null)
                {
                    return false;
                }

                // A null coupler, or one with no attached file, simply leaves no parent device to
                // fall back on.
                var couplerStream = OpenXMLFile(couplerObject);
                if (couplerStream != null)
                {
                    // ParseEtherCATInfo closes the coupler stream itself. The module stream is
                    // closed later, when it is parsed.
                    var info = ParseEtherCATInfo(couplerStream);
                    _parentEcatInfoDevice = UpdateDeviceInfo(couplerObject, info);
                }

                return Open(moduleStream, couplerObject);
            }
            catch (Exception excep) when (excep.Message != null)
            {
            }
            return false;
        }

        /// <summary>
        /// Clears only _device. A parent device kept from an earlier coupler-aware Open can still
        /// be returned by UpdateDeviceInfo as the fallback.
        /// </summary>
        public bool Open(IDeviceObject deviceObject, string filePath)
        {
            _device = null;
            try
            {
                var stream = string.IsNullOrEmpty(filePath) ? OpenXMLFile(deviceObject) : File.OpenRead(filePath);
                if (stream == null)
                {
                    return false;
                }

                return Open(stream, deviceObject);
            }
            catch (Exception excep) when (excep.Message != null)
            {
            }
            return false;
        }
        
        /// <summary>
        /// Returns true only when a device entry was chosen. Vendor id and modules are taken even
        /// when no device matches. Slot data and the slot increments are replaced only when the
        /// chosen device has a Slots element; otherwise they keep their earlier values.
        /// </summary>
        private bool Open(Stream input, IDeviceObject deviceObject)
        {
            var succeeded = false;

            _modules = null;
            EtherCATInfo info = ParseEtherCATInfo(input);
            if (info != null && info.Descriptions != null)
            {
                if (info.Vendor != null && info.Vendor.Id != null)
                {
                    // The vendor id text is converted to IEC form before it is parsed into a
                    // number.
                    string vendorId = ConvertHelper.ConvertToIEC(info.Vendor.Id);
                    ConvertHelper.TryConvertToUInt32(
                        ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC(),
                        vendorId,
                        out _uiVendorId);
                }

                if (info.Descriptions.Modules != null)
                {
                    _modules = info.Descriptions.Modules;
                }

                if (info.Descriptions.Devices != null)
                {
                    _device = UpdateDeviceInfo(deviceObject, info);
                    if (_device != null)
                    {
                        succeeded = true;
                    }
                }

                if (_device != null && _device.Slots != null)
                {
                    _slotDataList = GetSlotsData(_device);
                    uint uiValue;
                    if (GetHexValue(_device.Slots.SlotIndexIncrement, out uiValue))
                    {
                        _slotIndexIncrement = uiValue;
                    }
                    if (GetHexValue(_device.Slots.SlotPdoIncrement, out uiValue))
                    {
                        _slotPdoIncrement = uiValue;
                    }
                }
            }
            return succeeded;
        }
        
        /// <summary>
        /// Makes at most two passes over the device entries. The first accepts only an exact
        /// product code and revision match. The second runs only if the first found nothing, and
        /// also accepts revisions listed under HideType. Within a pass, the first match that has a
        /// Profile is returned at once. For example, entries A (match, no Profile) and B (match,
        /// with Profile) return B. With only A, the method falls back to _parentEcatInfoDevice, or
        /// null.
        /// </summary>
        private EtherCATInfoDescriptionsDevice UpdateDeviceInfo(IDeviceObject deviceObject, EtherCATInfo info)
        {
            bool found = false;

            bool hideType = false;
            while (true)
            {
                foreach (var device in info.Descriptions.Devices)
                {
                    if (CanDeviceFound(deviceObject, device, hideType))
                    {
                        Physics = device.Physics;
                        found = true;
                        // Prefer to use the child device if it supports the Common Descriptions.
                        if (device.Profile != null)
                        {
                            return device;
                        }
                    }
                }

                // Stops after the second pass, or after the first pass when something matched
                // without a Profile, so hidden revisions are never consulted once an exact match
                // exists.
                if (hideType || found)
                {
                    break;
                }

                hideType = true;
            }

            if (_parentEcatInfoDevice != null)
            {
                // Use the parent device if the child is not support the Common Descriptions.
                return _parentEcatInfoDevice;
            }

            return null;
        }
        
        /// <summary>
        /// Returns null when the root element is not EtherCATInfo. The stream is closed in every
        /// case, including when deserialization throws; the exception still propagates to the
        /// caller.
        /// </summary>
        private EtherCATInfo ParseEtherCATInfo(Stream stream)
        {
            try
            {
                var settings = new XmlReaderSettings {IgnoreComments = true};

                using (var reader = XmlReader.Create(stream, settings))
                {
                    var serializer = new XmlSerializer(typeof(EtherCATInfo));
                    if (serializer.CanDeserialize(reader))
                    {
                        var obj = serializer.Deserialize(reader);
                        return obj as EtherCATInfo;
                    }
                }
            }
            finally
            {
                stream.Close();
            }
            return null;
        }

        /// <summary>
        /// Prefers the chosen device's vendor-specific elements, then the parent device's. It never
        /// returns null; with neither available it returns an empty array.
        /// </summary>
        public XmlElement[] VendorSpecificInfo
        {
            get
            {
                if (_device != null && _device.Info != null && _device.Info.VendorSpecific != null)
                {
                    return _device.Info.VendorSpecific.Any;
                }
                if (_parentEcatInfoDevice != null && 
                    _parentEcatInfoDevice.Info != null && 
                    _parentEcatInfoDevice.Info.VendorSpecific != null)
                {
                    return _parentEcatInfoDevice.Info.VendorSpecific.Any;
                }

                return new XmlElement[] { };
            }
        }

        /// <summary>
        /// Reading information from Ecat XML file.
        /// </summary>
        /// <returns>The stream of the file, or null if there is none</returns>
        private Stream OpenXMLFile(IDeviceObject deviceObject)
        {
            // The caller owns the returned stream. The parse methods close it.
            Stream stream = null;
            if (deviceObject != null && deviceObject.DeviceInfo != null)
            {
                // When this entry is null, no stream is opened and null is returned.
                var devicefile = deviceObject.DeviceInfo.AdditionalFiles[Constants.FILEKEY_COMMON_XML];
                if (devicefile != null)
                {
                    stream = devicefile.OpenFileStream();
                }
            }

            return stream;
        }
        
        /// <summary>
        /// Same as OpenXMLFile but for the separate dictionary file. It is used when a profile
        /// refers to its dictionary by name instead of embedding it.
        /// </summary>
        private Stream OpenDictXMLFile(IDeviceObject deviceObject)
        {
            Stream stream = null;

            if (deviceObject != null && deviceObject.DeviceInfo != null)
            {
                var devicefile = deviceObject.DeviceInfo.AdditionalFiles[Constants.FILEKEY_COMMON_XML_DICT];
                if (devicefile != null)
                {
                    stream = devicefile.OpenFileStream();
                }
            }

            return stream;
        }

        /// <summary>
        /// Deserializes an EtherCATDict document and adds the items of its dictionary to itemList.
        /// It adds nothing when the root does not match or the dictionary is missing. The finally
        /// block closes the stream on every path, including the early returns.
        /// </summary>
        internal void ReadDictDescription(Stream stream, ICollection<IODItem> itemList)
        {
            try
            {
                using (var xmlTextReader = new XmlTextReader(stream))
                {
                    var xmlSerializer = new XmlSerializer(typeof(EtherCATDict));
                    if (!xmlSerializer.CanDeserialize(xmlTextReader))
                    {
                        return;
                    }

                    var etherCATMod = xmlSerializer.Deserialize(xmlTextReader);
                    if (!(etherCATMod is EtherCATDict))
                    {
                        return;
                    }

                    var dict = etherCATMod as EtherCATDict;
                    if (dict.Dictionary != null)
                    {
                        ReadDictionary(dict.Dictionary, itemList);
                    }
                }
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Reloads the project device's product code and revision into the shared fields on every
        /// call, then compares them with the XML entry's type. The hidden-revision path is tried
        /// only in the second pass and only for entries that list HideType.
        /// </summary>
        private bool CanDeviceFound(IDeviceObject deviceObject, DeviceType device, bool hideType)
        {
            var converter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();

            GetProductCodeRevisionNoFromDevObj(deviceObject, converter);

            uint uiProductCode;
            uint uiRevision;
            GetProductCodeRevisionNoFromECATDevice(device, converter, out uiProductCode, out uiRevision);
            
            if (_uiProductCode == uiProductCode && _uiRevision == uiRevision)
            {
                return true;
            }

            return device.HideType != null && hideType && CanHiddenDeviceFound(device, converter, uiProductCode);
        }

        /// <summary>
        /// Accepts the entry when the product codes match and one of its HideType revisions equals
        /// the project revision. For example, with an entry of revision 3 that hides revisions 1
        /// and 2, a project at revision 2 fails the first pass (3 ≠ 2) and matches here through the
        /// second HideType.
        /// </summary>
        private bool CanHiddenDeviceFound(DeviceType device, IConverterFromIEC converterFromIec, uint uiProductCode)
        {
            foreach (DeviceTypeHideType hidetype in device.HideType)
            {
                if (hidetype.RevisionNo != null)
                {
                    var convertedRevisionNo = ConvertHelper.ConvertToIEC(hidetype.RevisionNo);
                    uint result;
                    ConvertHelper.TryConvertToUInt32(converterFromIec, convertedRevisionNo, out result);
                    if (_uiProductCode == uiProductCode && _uiRevision == result)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// device.Type must not be null. A missing product code or revision is converted from the
        /// text "0" instead.
        /// </summary>
        private static void GetProductCodeRevisionNoFromECATDevice(DeviceType device, IConverterFromIEC converterFromIec, out uint uiProductCode, out uint uiRevision)
        {
            string productCode = "0";
            if (!string.IsNullOrEmpty(device.Type.ProductCode))
            {
                productCode = ConvertHelper.ConvertToIEC(device.Type.ProductCode);
            }

            string reviNo = "0";
            if (!string.IsNullOrEmpty(device.Type.RevisionNo))
            {
                reviNo = ConvertHelper.ConvertToIEC(device.Type.RevisionNo);
            }

            ConvertHelper.TryConvertToUInt32(converterFromIec, productCode, out uiProductCode);
            ConvertHelper.TryConvertToUInt32(converterFromIec, reviNo, out uiRevision);
        }

        /// <summary>
        /// Scans every connector of type 65 or LOGICAL_TYPE, so a later connector's parameters
        /// overwrite an earlier one's. If no connector has them, the fields keep their previous
        /// values.
        /// </summary>
        private void GetProductCodeRevisionNoFromDevObj(IDeviceObject deviceObject, IConverterFromIEC converterFromIec)
        {
            foreach (IConnector mConnector in deviceObject.Connectors)
            {
                if (mConnector.ModuleType == 65 || mConnector.ModuleType == LOGICAL_TYPE)
                {
                    if (mConnector.HostParameterSet.Contains(PARAM_PRODUCT_CODE))
                    {
                        ConvertHelper.TryConvertToUInt32(
                            converterFromIec,
                            mConnector.HostParameterSet.GetParameter(PARAM_PRODUCT_CODE).Value,
                            out _uiProductCode);
                    }
                    if (mConnector.HostParameterSet.Contains(PARAM_REV_NUMBER))
                    {
                        ConvertHelper.TryConvertToUInt32(
                            converterFromIec,
                            mConnector.HostParameterSet.GetParameter(PARAM_REV_NUMBER).Value,
                            out _uiRevision);
                    }
                }
            }
        }

        /// <summary>
        /// The type check comes first, so a string type is never treated as an enum. For enums only
        /// the first byte is used; for example, bytes {0x02, 0x00} give "2". Any other type has its
        /// raw bytes turned into IEC text by Utility. item.DataType must be set before the call.
        /// </summary>
        private void GetDefaultData(byte[] byDataArray, ODItem item)
        {
            if (item.DataType.IndexOf("STRING", StringComparison.OrdinalIgnoreCase) > -1)
            {
                item.DefaultValue = System.Convert.ToString(Utility.ConvertRawData(item.DataType, byDataArray), CultureInfo.InvariantCulture);
            }
            else if (item.EnumTexts.Count > 0)
            {
                int enumVal = byDataArray[0];
                item.DefaultValue = enumVal.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                item.DefaultValue = Utility.ConvertToIEC(byDataArray);
            }
        }

        /// <summary>
        /// Items and ItemsElementName are parallel arrays: the i-th kind tells how to read the i-th
        /// value. Later entries overwrite earlier ones. bHasDefault becomes true for a DefaultData
        /// or DefaultValue entry at this level; defaults found through a matching SubItem do not
        /// set it.
        /// </summary>
        private void GetObjectInfoType(object[] items, ItemsChoiceType1[] ItemInfo, ODItem item, out bool bHasDefault)
        {
            bHasDefault = false;
            if (items == null)
            {
                return;
            }
            for (var i = 0; i < items.Length; i++)
            {
                switch (ItemInfo[i])
                {
                    case ItemsChoiceType1.DefaultData:
                        // A hard cast: a DefaultData value that is not a byte array throws
                        // InvalidCastException here.
                        GetDefaultData((byte[]) items[i], item);
                        bHasDefault = true;
                        break;
                    case ItemsChoiceType1.MaxData:
                    {
                        var maxValue = items[i] as byte[];
                        if (maxValue == null)
                        {
                            break;
                        }
                        item.MaxValue = Utility.ConvertToIEC(maxValue);
                        break;
                    }
                    case ItemsChoiceType1.MinData:
                    {
                        var minValue = items[i] as byte[];
                        if (minValue == null)
                        {
                            break;
                        }
                        item.MinValue = Utility.ConvertToIEC(minValue);
                        break;
                    }
                    case ItemsChoiceType1.DefaultValue:
                        {
                            item.DefaultValue = (string) items[i];
                            item.DefaultValue = ConvertHelper.ConvertToIEC(item.DefaultValue);
                            bHasDefault = true;
                            break;
                        }
                    case ItemsChoiceType1.MaxValue:
                    {
                        var maxValue = items[i] as string;
                        if (maxValue == null)
                        {
                            break;
                        }
                        item.MaxValue = ConvertHelper.ConvertToIEC(maxValue);
                        break;
                    }
                    case ItemsChoiceType1.MinValue:
                    {
                        var minValue = items[i] as string;
                        if (minValue == null)
                        {
                            break;
                        }
                        item.MinValue = ConvertHelper.ConvertToIEC(minValue);
                        break;
                    }
                    case ItemsChoiceType1.SubItem:
                    {
                        // Only the SubItem entry whose trimmed name equals the item's name,
                        // ignoring case, is applied. For example, " gain " matches "Gain". Its
                        // nested info can overwrite defaults and limits set at object level.
                        var subItemInfo = (ObjectInfoTypeSubItem) items[i];
                        if (!string.IsNullOrWhiteSpace(subItemInfo.Name) && !string.IsNullOrWhiteSpace(item.Name) &&
                            subItemInfo.Name.Trim().Equals(item.Name.Trim(), StringComparison.OrdinalIgnoreCase) && subItemInfo.Info != null)
                        {
                            bool _;
                            GetObjectInfoType(subItemInfo.Info.Items, subItemInfo.Info.ItemsElementName, item, out _);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads only properties named exactly "CategoryId" (case-sensitive), whose value is a
        /// comma-separated list. A part that does not parse adds 0, so "3,abc,7" adds 3, 0 and 7.
        /// Surrounding spaces are accepted by int.TryParse, and duplicates are added as they are.
        /// </summary>
        private void GetCategoryIdProperty(PropertyType[] properties, IODItem item)
        {
            if (properties == null)
            {
                return;
            }
            foreach (var property in properties)
            {
                if (string.Equals(property.Name, "CategoryId", StringComparison.InvariantCulture))
                {
                    foreach (var value in property.Value.Split(','))
                    {
                        int result;
                        int.TryParse(value, out result);
                        item.CategoryIdList.Add(result);
                    }
                }
            }
        }

        /// <summary>
        /// Sub-item counterpart of GetObjectInfoType. A DefaultString is stored unchanged, a
        /// DefaultValue is converted to IEC text, and there are no byte limits, nested sub-items or
        /// default flag. Later entries overwrite earlier ones.
        /// </summary>
        private void GetSubItemInfo(object[] items, ItemsChoiceType[] ItemInfo, ODItem item)
        {
            if (items == null)
            {
                return;
            }
            for (var i = 0; i < items.Length; i++)
            {
                switch (ItemInfo[i])
                {
                    case ItemsChoiceType.DefaultData:
                        GetDefaultData((byte[]) items[i], item);
                        break;
                    case ItemsChoiceType.DefaultString:
                    {
                        var defaultString = items[i] as string;
                        if (defaultString == null)
                        {
                            break;
                        }
                        item.DefaultValue = defaultString;
                        break;
                    }
                    case ItemsChoiceType.DefaultValue:
                    {
                        var defaultValue = items[i] as string;
                        if (defaultValue == null)
                        {
                            break;
                        }
                        item.DefaultValue = defaultValue;
                        item.DefaultValue = ConvertHelper.ConvertToIEC(item.DefaultValue);
                        break;
                    }
                    case ItemsChoiceType.MaxValue:
                    {
                        var maxValue = items[i] as string;
                        if (maxValue == null)
                        {
                            break;
                        }
                        item.MaxValue = ConvertHelper.ConvertToIEC(maxValue);
                        break;
                    }
                    case ItemsChoiceType.MinValue:
                    {
                        var minValue = items[i] as string;
                        if (minValue == null)
                        {
                            break;
                        }
                        item.MinValue = ConvertHelper.ConvertToIEC(minValue);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A null path makes profile dictionaries that are referenced by name come from the
        /// device's attached dictionary file.
        /// </summary>
        public IList<IODItem> GetObjectDirectory(IDeviceObject deviceObject, IODCategory rootCategory)
        {
            return GetObjectDirectory(deviceObject, rootCategory, null);
        }

        /// <summary>
        /// Depends on a prior successful Open. Device profile items come first and module items
        /// after them. An exception stops the build and returns whatever was collected up to that
        /// point.
        /// </summary>
        public IList<IODItem> GetObjectDirectory(IDeviceObject deviceObject, IODCategory rootCategory, string filePath)
        {
            var itemList = new List<IODItem>();
            if (_device == null)
            {
                return itemList;
            }

            try
            {
                if (_device.Profile != null)
                {
                    foreach (var deviceTypeProfile in _device.Profile)
                    {
                        GetObjectDirectoryFromDevice(deviceObject, filePath, itemList, deviceTypeProfile);
                    }
                }

                if (_modules != null)
                {
                    GetObjectDirectoryFromConnectors(deviceObject, _slotDataList, itemList, rootCategory);
                }
            }
            catch (Exception excep) when (excep.Message != null)
            {
            }
            return itemList;
        }

        /// <summary>
        /// A profile item is either a string, meaning a separate dictionary file, or an inline
        /// dictionary. For the string case, the stream comes from filePath when given, otherwise
        /// from the device's attached dictionary file.
        /// </summary>
        private void GetObjectDirectoryFromDevice(IDeviceObject deviceObject, string filePath, ICollection<IODItem> itemList, ProfileType deviceTypeProfile)
        {
            DictionaryType dictionary;
            var filePathProfile = deviceTypeProfile.Item as string;
            if (filePathProfile != null)
            {
                var stream = string.IsNullOrEmpty(filePath) ? OpenDictXMLFile(deviceObject) : File.OpenRead(filePath);
                if (stream != null)
                {
                    ReadDictDescription(stream, itemList);
                }
            }
            else
            {
                dictionary = deviceTypeProfile.Item as DictionaryType;
                if (dictionary != null)
                {
                    ReadDictionary(dictionary, itemList);
                }
            }
        }

        /// <summary>
        /// Adds nothing unless both Objects and DataTypes are present. Types are keyed by name; a
        /// duplicate name makes Dictionary.Add throw, which is caught, so the first definition
        /// wins. Each object then produces exactly one item from CreateItem.
        /// </summary>
        internal void ReadDictionary(DictionaryType dictionary, ICollection<IODItem> itemList)
        {
            if (dictionary == null || dictionary.Objects == null)
            {
                return;
            }

            var dataTypes = new Dictionary<string, DataTypeType>();

            if (dictionary.DataTypes == null)
            {
                return;
            }

            foreach (var dataType in dictionary.DataTypes)
            {
                if (string.IsNullOrEmpty(dataType.Name))
                {
                    continue;
                }
                try
                {
                    dataTypes.Add(dataType.Name, dataType);
                }
                catch (Exception excep) when (excep.Message != null)
                {
                }
            }

            // Fetched once so that every CreateItem call shares the same converter.
            var converterFromIec = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();
            foreach (var obj in dictionary.Objects)
            {
                itemList.Add(CreateItem(obj, dataTypes, converterFromIec));
            }
        }

        /// <summary>
        /// The sub-index is converted to IEC form and parsed as a 16-bit value; on failure it is
        /// left unset. Access flags are upper-cased before the write check, so "rw" becomes "RW"
        /// and the item is writable.
        /// </summary>
        private ODItem CreateSubItem(SubItemType subItemType, IConverterFromIEC converterFromIec)
        {
            var item = new ODItem();
            ushort result;
            if (subItemType.SubIdx != null && ConvertHelper.TryConvertToUInt16(converterFromIec, ConvertHelper.ConvertToIEC(subItemType.SubIdx), out result))
            {
                item.SubIndex = result;
            }
            if (subItemType.Name != null)
            {
                item.Name = subItemType.Name;
            }
            GetComment(item, subItemType.Comment);
            if (subItemType.Flags != null)
            {
                if (subItemType.Flags.Access != null && subItemType.Flags.Access.Value != null)
                {
                    item.Flags = subItemType.Flags.Access.Value.ToUpperInvariant();
                }
                item.IsWritable = item.Flags.Contains(@"W");
            }
            // BitSize is cast to uint without a range check.
            item.Size = (uint) subItemType.BitSize;
            if (subItemType.Type != null)
            {
                item.DataType = subItemType.Type;
            }
            if (subItemType.Property != null)
            {
                GetCategoryIdProperty(subItemType.Property, item);
            }
            return item;
        }

        /// <summary>
        /// Leaves any existing comment unchanged when the XML has no Comment element.
        /// </summary>
        private void GetComment(ODItem item, NameType[] comments)
        {
            if (comments == null)
            {
                return;
            }
            item.Comment = GetLocalizationText(comments);
        }

        /// <summary>
        /// Creates one array element from the template sub-item. The total bit size is split
        /// evenly, so a 64-bit array of 4 elements gives 16-bit elements. The category list is
        /// copied so that changes to one element do not reach the template or its siblings.
        /// </summary>
        private ODItem CreateSubODItem(ODItem subItem, ObjectType obj, string baseType, ushort subIndex, uint bitSize, uint numElements)
        {
            var odItem = new ODItem
                             {
                                 Index = subItem.Index,
                                 DefaultIndex = subItem.Index,
                                 Name = subItem.Name,
                                 Flags = subItem.Flags,
                                 DataType = baseType,
                                 IsWritable = subItem.IsWritable,
                                 IsMappable = subItem.IsMappable,
                                 Size = (uint) (bitSize/numElements),
                                 SubIndex = subIndex,
                                 CategoryIdList = new List<int>(subItem.CategoryIdList)
                             };
            if (obj.Info != null)
            {
                // The object's Info items are indexed by sub-index position. When the entry at
                // that position is a SubItem, its name and info replace the template's.
                if (obj.Info.Items.Length > odItem.SubIndex)
                {
                    var subItemInfo = obj.Info.Items[odItem.SubIndex] as ObjectInfoTypeSubItem;
                    if (subItemInfo != null)
                    {
                        odItem.Name = subItemInfo.Name;
                        if (subItemInfo.Info != null)
                        {
                            bool _;
                            GetObjectInfoType(subItemInfo.Info.Items, subItemInfo.Info.ItemsElementName, odItem, out _);
                        }
                    }
                }
            }
            // Generic element names become a numbered label with three hex digits; for example,
            // sub-index 10 becomes "SubIndex 00A".
            if (odItem.Name == "Elements")
            {
                odItem.Name = string.Format(CultureInfo.InvariantCulture, @"SubIndex {0:X03}", odItem.SubIndex);
            }
            return odItem;
        }

        /// <summary>
        /// Returns without adding anything when the sub-item's type is not in the type map.
        /// Elements defaults to 1 when the ArrayInfo has none. Elements get consecutive sub-indices
        /// starting at the caller's counter, which advances through ref; for example, a start of 1
        /// and 3 elements gives sub-indices 1, 2 and 3 and leaves the counter at 4.
        /// </summary>
        private void BuildDataTypeArray(IODItem parentItem, ODItem subItem, ObjectType obj, IDictionary<string, DataTypeType> dataTypes, IConverterFromIEC converterFromIec, ref ushort subIndex)
        {
            DataTypeType dataType;
            if (!dataTypes.TryGetValue(subItem.DataType, out dataType))
            {
                return;
            }
            uint arraySize = 1;
            var baseType = string.Empty;
            var bitSize = (uint)dataType.BitSize;
            if (dataType.BaseType != null)
            {
                baseType = dataType.BaseType;
            }
            foreach (var dtItem in dataType.Items)
            {
                var info = dtItem as ArrayInfoType;
                if (info == null)
                {
                    continue;
                }
                if (info.Elements != null)
                {
                    ConvertHelper.TryConvertToUInt32(converterFromIec, ConvertHelper.ConvertToIEC(info.Elements), out arraySize);
                }
                for (uint i = 0; i < arraySize; i++)
                {
                    var odItem = CreateSubODItem(subItem, obj, baseType, subIndex, bitSize, arraySize);

                    parentItem.SubItems.Add(odItem);
                    subIndex++;
                }
            }
        }

        /// <summary>
        /// Walks the SubItem entries of the object's data type and adds sub-items to item. Each one
        /// inherits the object's index and the union of both category lists, so no id appears
        /// twice. Array types are expanded into elements. Other entries are added only when their
        /// sub-index is above 0, so sub-index 0 never becomes a sub-item here.
        /// </summary>
        private void BuildDataTypeSubItems(IODItem item, ObjectType obj, DataTypeType dataType, IDictionary<string, DataTypeType> dataTypes, IConverterFromIEC converterFromIec)
        {
            if (dataType.Items == null)
            {
                return;
            }

            ushort subIndex = 0;
            foreach (var dtItem in dataType.Items)
            {
                var subItemType = dtItem as SubItemType;
                if (subItemType == null)
                {
                    continue;
                }
                var subItem = CreateSubItem(subItemType, converterFromIec);
                subItem.Index = item.Index;
                subItem.DefaultIndex = item.DefaultIndex;
                subItem.CategoryIdList = item.CategoryIdList.Union(subItem.CategoryIdList).ToList();
                // Type names starting with "DT" and ending with "ARR" are treated as arrays and
                // expanded by BuildDataTypeArray.
                if (subItem.DataType.StartsWith(@"DT", StringComparison.OrdinalIgnoreCase) && subItem.DataType.EndsWith(@"ARR", StringComparison.OrdinalIgnoreCase))
                {
                    BuildDataTypeArray(item, subItem, obj, dataTypes, converterFromIec, ref subIndex);
                }
                else if (subItem.SubIndex > 0)
                {
                    if (subItemType.Items != null)
                    {
                        // Sub-item-level info is applied first, so the object-level info further
                        // down can overwrite it.
                        GetSubItemInfo(subItemType.Items, subItemType.ItemsElementName, subItem);
                    }

                    DataTypeType subDataType;
                    // A "DT" type found in the map supplies enum texts and its base type. Only the
                    // first text for each enum value is kept.
                    if (subItem.DataType.StartsWith(@"DT", StringComparison.OrdinalIgnoreCase) && dataTypes.TryGetValue(subItem.DataType, out subDataType))
                    {
                        if (subDataType.Items != null)
                        {
                            foreach (var item1 in subDataType.Items)
                            {
                                var infoType = item1 as EnumInfoType;
                                if (infoType != null && !subItem.EnumTextList.ContainsKey(infoType.Enum))
                                {
                                    subItem.EnumTextList.Add(infoType.Enum, GetLocalizationText(infoType.Text));
                                }
                            }
                        }
                        if (subDataType.BaseType != null)
                        {
                            subItem.DataType = subDataType.BaseType;
                        }
                    }

                    if (obj.Info != null)
                    {
                        bool hasDefault;
                        // Matches this sub-item by name inside the object's info. A default given
                        // at object level for the whole record is replaced below by this
                        // sub-item's slice of it.
                        GetObjectInfoType(obj.Info.Items, obj.Info.ItemsElementName, subItem, out hasDefault);
                        // Extracts BitSize bits starting at BitOffs from each DefaultData block
                        // into a new array, aligned to bit 0. For example, BitOffs 16 and BitSize
                        // 8 copy byte 2 of the data into arrData[0]. Bits past the end of the data
                        // stay 0.
                        if (hasDefault && dataType.Items != null)
                        {
                            if (dataType.Items.Any(dtItem => dtItem is SubItemType))
                            {
                                for (var j = 0; j < obj.Info.Items.Length; j++)
                                {
                                    if (obj.Info.ItemsElementName[j] == ItemsChoiceType1.DefaultData)
                                    {
                                        var data = (byte[]) obj.Info.Items[j];
                                        var arrData = new byte[(subItemType.BitSize + 7)/8];
                                        for (var i = 0; i < subItemType.BitSize; i++)
                                        {
                                            var byArrPos = i/8;
                                            var curBitSrcIndex = i + subItemType.BitOffs;
                                            var byRefBitPos = curBitSrcIndex/8;
                                            var byBitrefMask = 1 << (curBitSrcIndex%8);
                                            if (data.Length > byRefBitPos && (data[byRefBitPos] & byBitrefMask) != 0)
                                            {
                                                arrData[byArrPos] |= (byte) (1 << (i%8));
                                            }
                                        }
                                        GetDefaultData(arrData, subItem);
                                    }
                                }
                            }
                        }
                    }

                    // A type that still starts with "DT" here had no base type to resolve to, so
                    // it is cleared instead of keeping the type name.
                    if (subItem.DataType.StartsWith(@"DT", StringComparison.OrdinalIgnoreCase))
                    {
                        subItem.DataType = string.Empty;
                    }

                    item.SubItems.Add(subItem);
                }
                // Counts every SubItem entry, including ones skipped above and arrays already
                // counted inside BuildDataTypeArray.
                ++subIndex;
            }
        }

        /// <summary>
        /// Returns the first text whose LcId matches the current UI culture according to
        /// Utility.IsSameCulture. An LcId that does not parse is compared as 0. An empty array
        /// makes the fallback index throw.
        /// </summary>
        private string GetLocalizationText(NameType[] nameTypes)
        {
            var cultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;

            foreach (var nameType in nameTypes)
            {
                int lanuageId;
                int.TryParse(nameType.LcId, out lanuageId);
                if (Utility.IsSameCulture(cultureInfo, lanuageId))
                {
                    return nameType.Value;
                }
            }

            // Use the first one when no text matches the current culture.
            return nameTypes[0].Value;
        }

        #endregion
    }
}
