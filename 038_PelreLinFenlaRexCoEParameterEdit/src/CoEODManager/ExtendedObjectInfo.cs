/*
 * Stores object dictionary item values as XML custom items on a device connector and reads them
 * back. Load parses each OD item custom item, first from the device's own connector and then from
 * the connectors of modules found under its EtherCAT module parent connectors. For each one it
 * finds the matching tree item in the OD manager by index and subindex, shifting the index by slot
 * for module items, and applies the decoded data and category id. Save clears the connector's
 * custom items and adds one XML item per object that is marked to save and shown by the parameter
 * model filter. Update removes custom items that no longer resolve, and Export builds the same
 * element shape for an outside document.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEODManager
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.DeviceObject;
    using Core.Interface;
    using ESIParser;
    using Itf;
    using Resources;
    using static Utility;

    public class ExtendedObjectInfo
    {
        /// <summary>
        /// Size threshold used by DataIsString: an item with no data type and a Size above 32 is
        /// treated as a raw byte array and shown as a string.
        /// </summary>
        private const UInt32 FOUR_BYTE_BIT_LEN = 32U;
        /// <summary>
        /// Connector whose custom items hold the saved XML. It is null when the lookup in the
        /// constructor finds none, and then Load returns null while Save, Update and the
        /// parameterless Clear do nothing.
        /// </summary>
        private readonly IConnector _connector;
        private readonly IODManager _odManager;

        public ExtendedObjectInfo(IODManager odManager, IDeviceObject deviceObject, int connectorId)
        {
            _odManager = odManager;
            _connector = APEnvironment.DeviceObjectHelper.GetConnector(deviceObject, connectorId);
        }

        #region Load

        /// <summary>
        /// Returns 0 on success, and null when there is no connector or when anything throws while
        /// loading. Values applied before an exception stay applied, because nothing is rolled
        /// back.
        /// </summary>
        public int? Load()
        {
            if (_connector == null)
            {
                return null;
            }

            try
            {
                // The connector's own items are loaded with no explicit guid, so any device GUID
                // comes from each item's XML attribute.
                LoadCustomItems(_connector.CustomItems);
                LoadModuleCustomItems();
                return 0;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void LoadModuleCustomItems()
        {
            // Only connectors with the Parent role whose module type equals
            // ETC_MODULE_PARENT_CONNECTOR are searched for module guids.
            var connectors = GetEtherCATModuleParentConnectors();
            if (!connectors.Any())
            {
                return;
            }

            var projHandle = APEnvironment.PSHelper.GetCurrentProjectHandle();
            foreach (var guid in GetModuleGuidList(connectors))
            {
                // A module guid with no object in the current project is skipped instead of
                // failing the load.
                if (!APEnvironment.ObjectMgr.ExistsObject(projHandle, guid))
                {
                    continue;
                }

                var pso = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, guid);
                var devObj = pso.Object as IDeviceObject;
                foreach (IConnector connector in devObj.Connectors)
                {
                    // Module items are loaded with the module's own guid, which takes precedence
                    // over any device GUID attribute stored in their XML.
                    LoadCustomItems(connector.CustomItems, guid);
                }
            }
        }

        private void LoadCustomItems(ICustomItemList customItemList, Guid? guid = null)
        {
            foreach (ICustomItem item in customItemList)
            {
                var itemName = item.Name;
                if (!string.Equals(itemName, Constants.XML_ELEMENT_ODITEM_OBJ, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Each item's Data is parsed as a complete XML document, and malformed data throws
                // out to Load, which then returns null.
                var objElement = XDocument.Parse(item.Data);

                var itemGuid = guid;
                var devGuidAttr = objElement.Root.Attribute(Constants.XML_ATTRIBUTE_DEVICE_GUID);
                // An explicit guid wins. The XML attribute is used only when no guid was passed
                // and its value parses as a GUID.
                if (itemGuid == null && devGuidAttr != null && Guid.TryParse(devGuidAttr.Value, out var devGuid))
                {
                    itemGuid = devGuid;
                }

                SetObjectProperties(_odManager, objElement.Root, null, itemGuid);
            }
        }

        /// <summary>
        /// Collects every non-empty module guid across all adapters of the given connectors, in
        /// connector and then adapter order, keeping duplicates.
        /// </summary>
        private IList<Guid> GetModuleGuidList(IList<IConnector> connectors)
        {
            var guids = new List<Guid>();
            foreach (var connector in connectors)
            {
                foreach (IAdapter adapter in connector.Adapters)
                {
                    var moduleGuids = adapter.Modules.Where(g => !g.Equals(Guid.Empty));
                    foreach (var moduleGuid in moduleGuids)
                    {
                        guids.Add(moduleGuid);
                    }
                }
            }

            return guids;
        }

        private IList<IConnector> GetEtherCATModuleParentConnectors()
        {
            var deviceObj = _connector.GetDeviceObject();
            var connectors = new List<IConnector>();
            foreach (IConnector connector in deviceObj.Connectors)
            {
                if (connector.ConnectorRole == ConnectorRole.Parent &&
                    connector.ModuleType == Constants.ETC_MODULE_PARENT_CONNECTOR)
                {
                    connectors.Add(connector);
                }
            }

            return connectors;
        }

        /// <summary>
        /// Resolves the tree item from the Index and SubIndex child elements and returns null if
        /// either element is missing. The index is converted with the language model's IEC
        /// converter. The subindex uses plain UInt16 parsing, which gives 0 when parsing fails.
        /// </summary>
        private static IODTreeItemObject FindItemObject(IBaseODManager odManager, XElement objectElement,
            Guid? guid = null)
        {
            var indexEle = objectElement.Element(Constants.XML_ELEMENT_INDEX);
            var subIndexEle = objectElement.Element(Constants.XML_ELEMENT_SUBINDEX);
            if (indexEle == null || subIndexEle == null)
            {
                return null;
            }

            var langModelMgr = APEnvironment.LanguageModelMgr;
            ConvertHelper.TryConvertToUInt32(langModelMgr.GetConverterFromIEC(), indexEle.Value, out var index);
            UInt16.TryParse(subIndexEle.Value, out var subIndex);

            // The index is adjusted for the slot only when the element carries a device GUID
            // attribute and a guid was supplied. Update calls without a guid, so its lookups
            // always use the stored index.
            if (objectElement.Attribute(Constants.XML_ATTRIBUTE_DEVICE_GUID) == null || guid == null)
            {
                return odManager.FindItemObject(index, subIndex);
            }

            // If the node for the guid cannot be found, the item is skipped rather than looked up
            // at the unadjusted index.
            if (!ComputeModuleIndex(objectElement, ref index, guid.Value))
            {
                return null;
            }

            return odManager.FindItemObject(index, subIndex);
        }

        /// <summary>
        /// Finds the project node for devGuid and replaces index with the slot-based value computed
        /// from the node's Index. It returns false and leaves index unchanged when no node exists.
        /// </summary>
        private static bool ComputeModuleIndex(XElement objectElement, ref uint index, Guid devGuid)
        {
            var node = APEnvironment.PSHelper.FindNode(devGuid);
            if (node == null)
            {
                return false;
            }

            index = ComputeModuleIndex(objectElement, index, (uint) node.Index);
            return true;
        }

        /// <summary>
        /// Returns the incoming index unchanged unless all three slot attributes are present and
        /// parse as unsigned decimal integers. Otherwise it delegates to Utility.ComputeModuleIndex
        /// with the slot index, both increments and the default index, and does not use the
        /// incoming index.
        /// </summary>
        private static uint ComputeModuleIndex(XElement objectElement, uint index, uint slotIndex)
        {
            var slotIndexIncrementAttr = objectElement.Attribute(Constants.XML_ATTRIBUTE_SLOT_INDEX_INCREMENT);
            var slotPdoIncrement = objectElement.Attribute(Constants.XML_ATTRIBUTE_SLOT_PDO_INCREMENT);
            var defaultIndexAttr = objectElement.Attribute(Constants.XML_ATTRIBUTE_DEFAULT_INDEX);
            if (slotIndexIncrementAttr == null || slotPdoIncrement == null || defaultIndexAttr == null)
            {
                return index;
            }

            if (!uint.TryParse(slotIndexIncrementAttr.Value, out var slotIndexIncrement) ||
                !uint.TryParse(slotPdoIncrement.Value, out var slotPdoInc) ||
                !uint.TryParse(defaultIndexAttr.Value, out var defaultIndex))
            {
                return index;
            }

            return Utility.ComputeModuleIndex(slotIndex, slotIndexIncrement, slotPdoInc, defaultIndex);
        }

        /// <summary>
        /// Decodes the trimmed Data text with TryReversedHexStringToByteArray and stores it on the
        /// object. When the text cannot be decoded, or the conversion overflows, the object's value
        /// is left as it was and a warning naming the item and its index is added if a result
        /// collector was given.
        /// </summary>
        private static void SetObjectPropertyFromElement(XElement dataElement, IODItemObject obj,
            IValidationResult result)
        {
            var isList = false;
            var isListAttr = dataElement.Attribute(Constants.XML_ATTRIBUTE_IS_LIST);
            if (isListAttr != null && !string.IsNullOrEmpty(isListAttr.Value))
            {
                // An empty or unparsable IsList value leaves isList false.
                bool.TryParse(isListAttr.Value, out isList);
            }

            if (TryReversedHexStringToByteArray(dataElement.Value.Trim(), out var data))
            {
                try
                {
                    // Only OverflowException is handled here, so other conversion exceptions reach
                    // the caller.
                    SetObjectValue(obj, data, isList);
                }
                catch (OverflowException)
                {
                    if (result != null)
                    {
                        var overFlowValueMsg = string.Format(CultureInfo.InvariantCulture,
                            Resource.OD_IMPORT_OVERFLOW_VALUE, obj.Item.Name,
                            BuildIndexAndSubIndex(obj.Item.Index, obj.Item.SubIndex));

                        AddWarningMessage(result, overFlowValueMsg);
                    }
                }
            }
            else if (result != null)
            {
                var valueMsg = string.Format(CultureInfo.InvariantCulture, Resource.OD_IMPORT_INVALID_VALUE,
                    obj.Item.Name, BuildIndexAndSubIndex(obj.Item.Index, obj.Item.SubIndex));

                AddWarningMessage(result, valueMsg);
            }
        }

        /// <summary>
        /// Convenience overload for callers without a module guid, so no slot-based index
        /// adjustment happens.
        /// </summary>
        public static void SetObjectProperties(IBaseODManager odManager, XElement objectElement,
            IValidationResult result)
        {
            SetObjectProperties(odManager, objectElement, result, null);
        }

        /// <summary>
        /// Data is written only to writable items, while the category attribute is applied to any
        /// item that is found. A writable item whose element has no Data child gets an empty value.
        /// </summary>
        public static void SetObjectProperties(IBaseODManager odManager, XElement objectElement,
            IValidationResult result, Guid? guid)
        {
            if (objectElement == null)
            {
                return;
            }

            var treeItemObj = FindItemObject(odManager, objectElement, guid);
            if (treeItemObj == null)
            {
                return;
            }

            if (treeItemObj.Item.IsWritable)
            {
                var dataElement = objectElement.Element(Constants.XML_ELEMENT_DATA);
                if (dataElement != null)
                {
                    SetObjectPropertyFromElement(dataElement, treeItemObj, result);
                }
                else
                {
                    // On ODItemObject, assigning Value also sets its save flag, so this empty
                    // value is persisted by the next Save.
                    treeItemObj.Value = string.Empty;
                }
            }

            var categoryAttr = objectElement.Attribute(Constants.XML_ATTRIBUTE_CATEGORY);
            if (categoryAttr != null)
            {
                // An unparsable category value adds 0 to the list. The Contains check keeps
                // duplicates from being added on repeated loads.
                int.TryParse(categoryAttr.Value, out var cateoryVal);
                if (!treeItemObj.Item.CategoryIdList.Contains(cateoryVal))
                {
                    treeItemObj.Item.CategoryIdList.Add(cateoryVal);
                }
            }
        }

        /// <summary>
        /// Returns true for list data longer than one byte, for any data type whose name contains
        /// "array" ignoring case, or for an untyped item whose Size exceeds 32.
        /// </summary>
        private static bool DataIsString(IODItemObject treeItemObject, byte[] data, bool isList)
        {
            var isListString = isList && data.Length > 1;
            var isArrayString = treeItemObject.Item.DataType.IndexOf("array", StringComparison.InvariantCultureIgnoreCase) > -1;
            var isRawByteArray
                = string.IsNullOrEmpty(treeItemObject.Item.DataType)
                && treeItemObject.Item.Size > FOUR_BYTE_BIT_LEN;
            return isListString || isArrayString || isRawByteArray;
        }

        /// <summary>
        /// Chooses how to turn decoded bytes into the display string. Empty data gives an empty
        /// string. Data classified by DataIsString becomes text through ConvertArrayToString.
        /// Untyped items go through ConvertToIEC. Typed items are converted with ConvertRawData and
        /// formatted with the invariant culture.
        /// </summary>
        private static void SetObjectValue(IODItemObject treeItemObject, byte[] data, bool isList)
        {
            if (data.Length == 0)
            {
                treeItemObject.Value = string.Empty;
                return;
            }

            if (DataIsString(treeItemObject, data, isList))
            {
                treeItemObject.Value = ConvertHelper.ConvertArrayToString(data);
            }
            else if (string.IsNullOrEmpty(treeItemObject.Item.DataType))
            {
                treeItemObject.Value = ConvertToIEC(data);
            }
            else
            {
                var rawData = ConvertRawData(treeItemObject.Item.DataType, data, true);
                var rawDataString = rawData is string
                    ? rawData as string
                    : Convert.ToString(rawData, CultureInfo.InvariantCulture);

                // Items without enum texts take the converted value as it is.
                if (treeItemObject.Item.EnumTexts == null || !treeItemObject.Item.EnumTexts.Any())
                {
                    treeItemObject.Value = rawDataString;
                }
                else
                {
                    // Macro: Disabling warning about loop variable(k) is captured in the predicate
                    // May be stale analysis, k is not captured in the anonymous predicate func.
#pragma warning disable HeapAnalyzerClosureCaptureRule
                    var keyExisted = treeItemObject.Item.EnumTexts.Keys.Any(k =>
                        string.Compare(k.ToString(CultureInfo.InvariantCulture).Trim(), rawDataString,
                            StringComparison.OrdinalIgnoreCase) == 0);
#pragma warning restore HeapAnalyzerClosureCaptureRule

                    // Enum items accept the value only when it matches a key, trimmed and ignoring
                    // case. For example, with keys 0, 1 and 2, a decoded "1" is stored, while a
                    // decoded "5" leaves Value, and its save flag, unchanged.
                    if (keyExisted)
                    {
                        treeItemObject.Value = rawDataString;
                    }
                }
            }
        }

        #endregion

        #region Save

        /// <summary>
        ///     Clear all of ODItemObject
        /// </summary>
        public void Clear()
        {
            Clear(null);
        }

        /// <summary>
        /// A null connector falls back to the editor's own connector. Every custom item on that
        /// connector is removed, including items that are not OD items.
        /// </summary>
        public void Clear(IConnector connector)
        {
            if (connector == null)
            {
                connector = _connector;
            }

            if (connector != null)
            {
                connector.CustomItems.Clear();
            }
        }

        /// <summary>
        ///     Save all of ODItemObject
        /// </summary>
        public void Save()
        {
            if (_connector == null)
            {
                return;
            }

            // Save rewrites from scratch, so objects that are no longer marked to save lose their
            // stored items.
            Clear(_connector);
            foreach (var item in _odManager.ODItemObjects)
            {
                SaveTreeItemObject(_connector, item.Value);
            }
        }

        /// <summary>
        ///     Save ODItemObject
        /// </summary>
        private void SaveTreeItemObject(IConnector connector, IODTreeItemObject treeItemObject)
        {
            // The parent is written before its sub items, and each object is checked separately
            // for being marked to save and shown.
            SaveItemObject(connector, treeItemObject);
            foreach (var subItem in treeItemObject.SubItemObjects)
            {
                SaveItemObject(connector, subItem);
            }
        }

        /// <summary>
        /// Skips objects that are not marked to save, and objects the device's parameter model
        /// filter hides.
        /// </summary>
        private void SaveItemObject(IConnector connector, IODItemObject itemObject)
        {
            if (!itemObject.IsToSave)
            {
                return;
            }

            var devObject = connector.GetDeviceObject();
            var parameterModelFilter = APEnvironment.CoEParametersModelFilterFactory.GetCoEParametersModel(devObject);
            if (!parameterModelFilter.ParameterIsShown(devObject, itemObject.Item))
            {
                return;
            }

            // The item is added only when the connector's list supports ICustomItemList2.
            // Otherwise the null-conditional call stores nothing.
            var customItemList2 = connector.CustomItems as ICustomItemList2;
            var customItem = ConvertToXmlString(itemObject);
            customItemList2?.Add(customItem, -1);
        }

        /// <summary>
        /// Category -2 is written back so that Load adds -2 to the item's category list again,
        /// which makes IsToSave true after a reload. Slot-dependent items also carry module
        /// attributes so Load can recompute their index.
        /// </summary>
        private string ConvertToXmlString(IODItemObject obj)
        {
            var objElement = ExportItemObject(obj);
            if (obj.Item.CategoryIdList.Contains(-2))
            {
                var categoryAttr = new XAttribute(Constants.XML_ATTRIBUTE_CATEGORY, -2);
                objElement.Add(categoryAttr);
            }

            if (obj.Item.DependsOnSlot)
            {
                ConvertModuleInfoToXmlString(obj, objElement);
            }

            return objElement.ToString();
        }

        /// <summary>
        /// Each module attribute is written only when it is non-empty or non-zero. Because
        /// ComputeModuleIndex needs all three numeric attributes, a zero increment or default index
        /// means Load falls back to the stored index.
        /// </summary>
        private static void ConvertModuleInfoToXmlString(IODItemObject obj, XContainer objElement)
        {
            if (obj.Item.DeviceObjectGuid != Guid.Empty)
            {
                var guidAttr =
                    new XAttribute(Constants.XML_ATTRIBUTE_DEVICE_GUID, obj.Item.DeviceObjectGuid.ToString());
                objElement.Add(guidAttr);
            }

            if (obj.Item.SlotIndexIncrement != 0)
            {
                var incAttr = new XAttribute(Constants.XML_ATTRIBUTE_SLOT_INDEX_INCREMENT,
                    obj.Item.SlotIndexIncrement.ToString(CultureInfo.InvariantCulture));
                objElement.Add(incAttr);
            }

            if (obj.Item.SlotPdoIncrement != 0)
            {
                var pdoAttr = new XAttribute(Constants.XML_ATTRIBUTE_SLOT_PDO_INCREMENT,
                    obj.Item.SlotPdoIncrement.ToString(CultureInfo.InvariantCulture));
                objElement.Add(pdoAttr);
            }

            if (obj.Item.DefaultIndex != 0)
            {
                var indexAttr = new XAttribute(Constants.XML_ATTRIBUTE_DEFAULT_INDEX,
                    obj.Item.DefaultIndex.ToString(CultureInfo.InvariantCulture));
                objElement.Add(indexAttr);
            }
        }

        #endregion

        #region Update

        /// <summary>
        ///     Update all of ODItemObject
        /// </summary>
        public void Update()
        {
            if (_connector == null)
            {
                return;
            }

            // The loop runs backwards so that RemoveAt(i) does not shift entries that have not
            // been visited yet.
            for (var i = _connector.CustomItems.Count - 1; i > -1; i--)
            {
                var item = _connector.CustomItems[i];
                var itemName = item.Name;
                if (string.Compare(itemName, Constants.XML_ELEMENT_ODITEM_OBJ,
                        StringComparison.OrdinalIgnoreCase) != 0)
                {
                    continue;
                }

                var objElement = XDocument.Parse(item.Data);

                // The lookup passes no guid, so module items are matched at their stored index,
                // not a slot-adjusted one.
                var currentItemObj = FindItemObject(_odManager, objElement.Root);
                if (currentItemObj == null)
                {
                    // Items whose index and subindex no longer resolve in the OD manager are
                    // dropped from the connector.
                    _connector.CustomItems.RemoveAt(i);
                    continue;
                }
            }
        }

        #endregion

        #region Export

        /// <summary>
        /// Does nothing when the tree item, filter or root is null. Otherwise it adds the parent
        /// and then each sub item, each only if its Size is above zero and the filter shows it for
        /// devObject.
        /// </summary>
        public static void ExportTreeItemObject(ICoEParametersModelFilter parameterModelFilter, IDeviceObject devObject,
            XContainer rootElement, IODTreeItemObject treeItemObject)
        {
            if (treeItemObject == null || parameterModelFilter == null || rootElement == null)
            {
                return;
            }

            // SI_DEVICE_STRING 0x1008 is empty string, exclude it.
            if (treeItemObject.Item.Size > 0 && parameterModelFilter.ParameterIsShown(devObject, treeItemObject.Item))
            {
                rootElement.Add(ExportItemObject(treeItemObject));
            }

            foreach (var item in treeItemObject.SubItemObjects)
            {
                if (item.Item.Size > 0 && parameterModelFilter.ParameterIsShown(devObject, item.Item))
                {
                    rootElement.Add(ExportItemObject(item));
                }
            }
        }

        /// <summary>
        /// Builds the shared element shape: Index is written in hexadecimal IEC form from
        /// DefaultIndex, not from a slot-adjusted index. SubIndex is written as is, and Data holds
        /// the hex form of the raw value. An empty value gives an empty Data element.
        /// </summary>
        private static XElement ExportItemObject(IODItemObject obj)
        {
            var objElement = new XElement(Constants.XML_ELEMENT_ODITEM_OBJ);

            //offline XML always use IEC
            var converter =
                APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

            objElement.Add(new XElement(Constants.XML_ELEMENT_INDEX,
                converter.GetInteger(obj.Item.DefaultIndex, TypeClass.UInt)));
            objElement.Add(new XElement(Constants.XML_ELEMENT_SUBINDEX, obj.Item.SubIndex));

            // Any comma marks the value as a list. For example, "1,2,3" gets raw data built by
            // GetRawData in list mode and an IsList attribute set to true.
            var isList = !string.IsNullOrEmpty(obj.Value) && obj.Value.Contains(",");
            var valueStr = string.IsNullOrEmpty(obj.Value)
                ? string.Empty
                : ConvertToHexString(GetRawData(obj.Item, obj.Value, isList));

            var dataElement = new XElement(Constants.XML_ELEMENT_DATA, valueStr);
            if (isList)
            {
                var attrList = new XAttribute(Constants.XML_ATTRIBUTE_IS_LIST, isList);
                dataElement.Add(attrList);
            }

            objElement.Add(dataElement);
            return objElement;
        }

        #endregion
    }
}
