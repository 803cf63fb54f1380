/*
 * Reads the startup SDO list of one connector of a device from that connector's host parameter set
 * into SDOItem lists, and writes the list back. Each SDO occupies one structured parameter at a
 * base address plus its position, plus an optional extended parameter at a second base plus the
 * same position. The extended parameter holds values the structure cannot: complete-access, real
 * and array values. A count parameter bounds both reading and deleting. Saving first deletes the
 * stored entries and then rewrites every item. For K-bus modules, SDOs of the associated drive
 * that resolve to this module's object dictionary entries are merged into the main list.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceEditor;
    using ESIParser;
    using Itf;
    using PelreLin.FenlaRex.AXDeviceConfig.Itf;
    using PelreLin.FenlaRex.CommonUtilities;
    internal partial class StartupParametersModel
    {
        /// <summary>
        /// Object dictionary used to resolve index/subindex pairs to items, and the source of the
        /// slot index and PDO increments used when translating stored indexes.
        /// </summary>
        private readonly IODManager _odManager;
        /// <summary>
        /// Only the connector whose id equals this value is read, cleared or written.
        /// </summary>
        private readonly Int32 _connectorId;
        /// <summary>
        /// Main list. It is cleared and refilled by every load, and it is the only list that Save
        /// writes back.
        /// </summary>
        public List<SDOItem> _sdoItemList = new List<SDOItem>();
        /// <summary>
        /// Drive SDOs, filled only for K-bus modules. Its entries reach the configuration only when
        /// LoadSDOFromDrive also adds them to the main list.
        /// </summary>
        public List<SDOItem> _sdoItemListDrive = new List<SDOItem>();
        /// <summary>
        /// Bits per byte. Item sizes are handled in bits: an array of 3 bytes gets Size 24, and the
        /// extended type is derived as Size / 8.
        /// </summary>
        private const UInt16 BYTE_LEN = 8;

        #region Constructors
        /// <summary>
        /// Startup Parameters model construtor
        /// </summary>
        internal StartupParametersModel(IODManager odManager, IConnectorEditorFrame connectorEditor, Int32 connectorId)
        {
            this._odManager = odManager;
            this._connectorId = connectorId;
            // The device object is loaded immediately, so the model holds the stored SDOs as soon
            // as it is constructed.
            IDeviceObject devObj = connectorEditor.GetAssociatedDeviceObject(false);
            // Passing true allows the drive merge, which still only happens for K-bus modules with
            // a drive object.
            this.LoadSDOFromConfig(devObj, true);
        }
        #endregion

        /// <summary>
        /// Save SDO data into configuration
        /// </summary>
        public void Save(IDeviceObject devObj)
        {
            // Only the main list is saved, which includes any drive SDOs merged into it during
            // loading.
            this.SaveSDOToConfig(devObj, this._sdoItemList);
        }

        #region Load and save SDO contents from/to Configuration
        /// <summary>
        /// Clears the target list, then reads each SDO slot of the matching connector. Slots whose
        /// access right shares no bit with READWRITE are skipped and consume no line number. Index
        /// and subindex are translated through the CoE model filter, and type and enumeration texts
        /// are taken from the object dictionary. Every other field comes from the structure's
        /// sub-elements and, last, from the extended parameter.
        /// </summary>
        private void LoadSDOFromConnector(IDeviceObject devObj, ICollection<SDOItem> sdoItemsList)
        {
            sdoItemsList.Clear();
            UInt32 curModuleIndex = 0;
            // The module position in the project tree feeds the index translation. It stays 0 when
            // no node is found.
            IPSNode pNode = APEnvironment.PSHelper.FindNode(devObj.MetaObject.ObjectGuid, devObj.MetaObject.ProjectHandle);
            if (pNode != null)
            {
                curModuleIndex = (UInt32)pNode.Index;
            }
            // Maps the stored index and subindex to the ones actually used for this module
            // position.
            ICoEParametersModelFilter coeModel = APEnvironment.CoEParametersModelFilterFactory.GetCoEParametersModel(devObj.DeviceIdentification.Type, devObj.DeviceIdentification.Id);

            foreach (IConnector con in devObj.Connectors)
            {
                if (con.ConnectorId.Equals(this._connectorId))
                {
                    //Read SDOs data
                    if (!con.HostParameterSet.Contains(1627394048L))
                    {
                        // Without the first SDO slot the method returns at once, leaving the list
                        // empty because it was cleared above.
                        return;
                    }

                    // Stays 0 when the count parameter is missing, empty or unparsable, so no slot
                    // is read.
                    Int32 sdoNum = 0;
                    IConverterFromIEC convertFrom = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();
                    if (con.HostParameterSet.Contains(1627389952L))
                    {
                        String strNumSdos = con.HostParameterSet.GetParameter(1627389952L).Value;
                        if (!String.IsNullOrEmpty(strNumSdos))
                        {
                            Int32.TryParse(strNumSdos, out sdoNum);
                        }
                    }

                    // Line numbers start at 1 and are given only to accepted items. With slots 0,
                    // 1 and 2 and slot 1 skipped, the lines are 1 and 2.
                    UInt32 index = 1;
                    // Position of the first slot whose section is named "SDOs". findIndex makes
                    // sure only that first match is recorded. Stored jump lines are rebased by
                    // this value.
                    Int32 indexStart = 0;
                    Boolean findIndex = false;
                    for (Int32 i = 0; i < sdoNum; i++)
                    {
                        // Slots are contiguous: slot i lives at the first-slot address plus i.
                        Int64 address = 1627394048L + i;
                        IParameter sdoparameter = con.HostParameterSet.GetParameter(address);
                        if (sdoparameter != null && sdoparameter.Section != null && sdoparameter.Section.Name == "SDOs" && !findIndex)
                        {
                            indexStart = i;
                            findIndex = true;
                        }
                        try
                        {
                            // Any exception raised while reading this slot is caught below, so one
                            // broken slot does not stop the others.
                            if ((sdoparameter != null) && (((Int32)sdoparameter.GetAccessRight(false) & (Int32)AccessRight.READWRITE) > 0))
                            {
                                SDOItem item = new SDOItem();
                                AccessRight accessRight = sdoparameter.GetAccessRight(false);
                                //set readonly
                                item.ReadOnly = accessRight == AccessRight.READONLY;
                                // DefaultIndex keeps the index as stored, and Index holds the
                                // translated one. Save writes DefaultIndex back whenever it is
                                // non-zero, so the stored form survives a round trip.
                                String strValue = sdoparameter.SubElements["Index"].Value;
                                if (!String.IsNullOrEmpty(strValue))
                                {
                                    UInt32 uiValue;
                                    ConvertHelper.TryConvertToUInt32(convertFrom, strValue, out uiValue);
                                    item.DefaultIndex = uiValue;
                                    item.Index = coeModel.GetParameterIndex(devObj, curModuleIndex, this._odManager.SlotIndexIncrement, this._odManager.SlotPdoIncrement, uiValue);
                                }

                                strValue = sdoparameter.SubElements["Subindex"].Value;
                                if (!String.IsNullOrEmpty(strValue))
                                {
                                    UInt16 uiValue;
                                    ConvertHelper.TryConvertToUInt16(convertFrom, strValue, out uiValue);
                                    // The subindex is translated using the already translated
                                    // Index, so the index has to be read first.
                                    item.SubIndex = coeModel.GetParameterSubIndex(devObj, curModuleIndex, item.Index, uiValue);
                                }
                                //according to SDO index to get parameter item
                                IODItemObject odItemObj = this._odManager.FindItemObject(item.Index, item.SubIndex);
                                // A found dictionary entry supplies the data type and enumeration
                                // texts. Without one, the item can only be shown, not edited.
                                if (odItemObj != null)
                                {
                                    item.DataType = odItemObj.Item.DataType;
                                    //set enumeration text
                                    foreach (KeyValuePair<Int32, String> kv in odItemObj.Item.EnumTexts)
                                    {
                                        // Duplicate keys are skipped, because Add on a dictionary
                                        // throws when the key already exists.
                                        if (!item.EnumTextList.ContainsKey(kv.Key))
                                        {
                                            item.EnumTextList.Add(kv.Key, kv.Value);
                                        }
                                    }
                                }
                                else
                                {
                                    //Disable this item becase no od item
                                    item.ReadOnly = true;
                                }

                                strValue = sdoparameter.SubElements["Size"].Value;
                                if (!String.IsNullOrEmpty(strValue))
                                {
                                    UInt16 uiValue;
                                    ConvertHelper.TryConvertToUInt16(convertFrom, strValue, out uiValue);
                                    item.Size = uiValue;
                                }

                                IDataElement dataElement = sdoparameter.SubElements["Value"];
                                if (dataElement != null && !String.IsNullOrEmpty(dataElement.Value))
                                {
                                    strValue = dataElement.Value;
                                    // The stored value is converted by ConvertSDOValueFromConfig,
                                    // which receives the item as filled so far. SetExtendedValue
                                    // may later replace this value.
                                    item.Value = ConvertSDOValueFromConfig(item, strValue);
                                }

                                strValue = sdoparameter.SubElements["Value"].DefaultValue;
                                if (!String.IsNullOrEmpty(strValue))
                                {
                                    item.DefaultValue = strValue;
                                }

                                strValue = sdoparameter.SubElements["AbortIfError"].Value;
                                if (!String.IsNullOrEmpty(strValue))
                                {
                                    // These flags are written upper-case ("TRUE"/"FALSE") on save
                                    // and parsed back with the IEC converter here.
                                    item.AbortOnError = convertFrom.GetBoolean(strValue);
                                }

                                strValue = sdoparameter.SubElements["JumpToLine"].Value;
                                if (!String.IsNullOrEmpty(strValue))
                                {
                                    item.JumpLineWhenError = convertFrom.GetBoolean(strValue);
                                }

                                strValue = sdoparameter.SubElements["Line"].Value;
                                if (!String.IsNullOrEmpty(strValue))
                                {
                                    UInt16 uiValue;
                                    ConvertHelper.TryConvertToUInt16(convertFrom, strValue, out uiValue);
                                    item.JumpLine = uiValue;
                                    if (item.JumpLineWhenError)
                                    {
                                        // The jump target is rebased only when jumping is enabled.
                                        // A stored Line of 5 with indexStart 2 becomes 3.
                                        item.JumpLine = (UInt32)((Int32)item.JumpLine - indexStart);
                                    }
                                }

                                if (sdoparameter.SubElements.Contains("Transition"))
                                {
                                    // Only the enumeration's visible name is kept; on save it is
                                    // matched back against the enumeration values by that name.
                                    if (sdoparameter.SubElements["Transition"].IsEnumeration)
                                    {
                                        item.Transition = sdoparameter.SubElements["Transition"].EnumerationValue.VisibleName;
                                    }
                                }

                                if (sdoparameter.SubElements.Contains("CompleteAccess"))
                                {
                                    Boolean isComplete;
                                    // Boolean.TryParse accepts "True"/"False" in any case, which
                                    // matches how these flags are written on save. A failed parse
                                    // yields false.
                                    Boolean.TryParse(sdoparameter.SubElements["CompleteAccess"].Value, out isComplete);
                                    item.CompleteAccess = isComplete;
                                }

                                if (sdoparameter.SubElements.Contains("DependOnSlot"))
                                {
                                    Boolean isDepdent;
                                    Boolean.TryParse(sdoparameter.SubElements["DependOnSlot"].Value, out isDepdent);
                                    item.DependsOnSlot = isDepdent;
                                }

                                if (sdoparameter.SubElements.Contains("DependOnSlotGroup"))
                                {
                                    Boolean isDepdent;
                                    Boolean.TryParse(sdoparameter.SubElements["DependOnSlotGroup"].Value, out isDepdent);
                                    item.DependsOnSlotGroup = isDepdent;
                                }

                                // The line number is consumed here, before the extended value is
                                // read, so a failure in SetExtendedValue leaves a gap in the
                                // numbering.
                                item.Line = index++;
                                item.Name = sdoparameter.VisibleName;
                                item.Comment = sdoparameter.Description;

                                // Runs after the structure fields, so an extended parameter
                                // overrides Value, DefaultValue and possibly DataType. It uses the
                                // raw slot i, not the line number.
                                this.SetExtendedValue(con, i, item);

                                sdoItemsList.Add(item);
                            }
                        }
                        catch (Exception ex) when (ex != null)
                        {
                            // The failing slot is logged and left out of the list, and the loop
                            // continues with the next slot.
                            APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each drive SDO whose translated index/subindex is not already in the module list,
        /// looks up the dictionary entry. If that entry belongs to this module's device object, the
        /// drive item is marked slot-dependent, takes the entry's indexes and is appended. The same
        /// SDOItem instance then sits in both lists, so edits through one list show in the other.
        /// </summary>
        private void LoadSDOFromDrive(IObject moduleDevObj, IList<SDOItem> driveSDOsList, List<SDOItem> moduleSDOsList)
        {
            for (Int32 i = 0; i < driveSDOsList.Count; i++)
            {
                SDOItem driveSDO = driveSDOsList[i];

                // Duplicates are detected on the translated Index and SubIndex, so a module SDO
                // always wins over a drive SDO for the same entry.
                if (moduleSDOsList.Find(x => x.Index == driveSDO.Index && x.SubIndex == driveSDO.SubIndex) == null)
                {
                    IODItemObject itemObject = this._odManager.FindItemObject(driveSDO.Index, driveSDO.SubIndex);
                    if (itemObject != null)
                    {
                        // Drive SDOs that resolve to entries of other objects are ignored.
                        if (itemObject.Item.DeviceObjectGuid.Equals(moduleDevObj.MetaObject.ObjectGuid))
                        {
                            driveSDO.DependsOnSlot = true;
                            driveSDO.Index = itemObject.Item.Index;
                            driveSDO.DefaultIndex = itemObject.Item.DefaultIndex;
                            moduleSDOsList.Add(driveSDO);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Can be called again to reload. Both lists are cleared by LoadSDOFromConnector before
        /// they are refilled, except that the drive list keeps its old contents when no drive
        /// object is found.
        /// </summary>
        public void LoadSDOFromConfig(IDeviceObject devObj, Boolean bLoadDriveSDO)
        {
            this.LoadSDOFromConnector(devObj, this._sdoItemList);
            if (bLoadDriveSDO && devObj.DeviceIdentification.Type == Constants.ETC_MODULE_K_BUS)
            {
                IDeviceObject driveObj =  Utility.GetDriveDeviceObject(devObj);
                if (driveObj != null)
                {
                    // The drive's own connector is read with this model's connector id and object
                    // dictionary before merging.
                    this.LoadSDOFromConnector(driveObj, this._sdoItemListDrive);
                    this.LoadSDOFromDrive(devObj, this._sdoItemListDrive, this._sdoItemList);
                }
            }
        }

        /// <summary>
        /// Reads the extended parameter at the second base address plus slot i. Brackets are
        /// stripped, so "[1,2,3]" becomes "1,2,3", undoing the wrapping done in SaveSDOItem. The
        /// element's base type, when it has one, replaces the data type taken from the object
        /// dictionary.
        /// </summary>
        private void SetExtendedValue(IConnector con, Int32 i, ODItem sdoItem)
        {
            Int64 address = 1628442624L + i;
            if (con.HostParameterSet.Contains(address))
            {
                IParameter extendedValue = con.HostParameterSet.GetParameter(address);
                if (!String.IsNullOrEmpty(extendedValue.Value))
                {
                    sdoItem.Value = extendedValue.Value.Replace("[", String.Empty).Replace("]", String.Empty);
                }
                if (!String.IsNullOrEmpty(extendedValue.DefaultValue))
                {
                    sdoItem.DefaultValue = extendedValue.DefaultValue.Replace("[", String.Empty).Replace("]", String.Empty);
                }
                if ((extendedValue as IDataElement2) != null && ((extendedValue as IDataElement2).HasBaseType))
                {
                    sdoItem.DataType = extendedValue.BaseType;
                }
            }
        }

        /// <summary>
        /// Deletes the stored SDOs first, then finds the parameter set of the matching connector.
        /// It writes the count and saves each item at address 0, 1, 2 and so on in list order.
        /// Because of this, the stored order and line numbering follow the list order rather than
        /// the items' Line values.
        /// </summary>
        private void SaveSDOToConfig(IDeviceObject devObj, IList<SDOItem> itemsList)
        {
            IParameterSet2 paramSet = null;
            IStringTable strTable = null;
            //Delete old SDOs
            this.DeleteSDOConfig(devObj);

            try
            {
                foreach (IConnector con in devObj.Connectors)
                {
                    if (con.ConnectorId.Equals(this._connectorId))
                    {
                        // When several connectors match, the last one's parameter set is used.
                        paramSet = (IParameterSet2)con.HostParameterSet;
                        strTable = paramSet.StringTable;
                    }
                }
            }
            catch (Exception ex) when (ex != null)
            {
                // A failure here is only logged. paramSet then stays null, so nothing is rewritten
                // even though the old entries were already deleted.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            }

            if (paramSet != null)
            {
                // The "SDOs" top-level section is reused when present and created otherwise.
                // Nothing is written when it cannot be obtained.
                IParameterSection2 sdosection = this.GetOrCreateSection(paramSet, null, "SDOs");
                if (sdosection != null && strTable != null)
                {
                    //Get reference string
                    IStringRef refString = strTable.CreateStringRef(String.Empty, String.Empty, String.Empty);
                    //Get sdo comment string
                    IStringRef sdoCommentString = strTable.CreateStringRef(String.Empty, String.Empty, "Number of SDO");
                    IParameter sdonumber;
                    if (!paramSet.Contains(1627389952L))
                    {
                        // The count parameter is created once and reused afterwards, so repeated
                        // saves only update its value.
                        sdonumber = paramSet.AddParameter(1627389952L, sdoCommentString, refString, AccessRight.READONLY, AccessRight.READWRITE, ChannelType.None, "std:UINT", sdosection);
                    }
                    else
                    {
                        sdonumber = paramSet.GetParameter(1627389952L);
                    }
                    //set number of sdo items
                    sdonumber.Value = itemsList.Count.ToString(CultureInfo.InvariantCulture);
                    // The address always equals the loop position, so the item at list position 2
                    // goes to the first slot base plus 2.
                    Int32 iAddress = 0;
                    for (Int32 i = 0; i < itemsList.Count; i++)
                    {
                        SDOItem item = itemsList[i];
                        this.SaveSDOItem(item, iAddress, paramSet, sdosection);
                        iAddress++;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the stored count before removing the count parameter, because the count bounds the
        /// loop that removes both the structured and the extended parameter of each slot. With no
        /// count parameter, or an unparsable one, no slot is removed.
        /// </summary>
        private void DeleteSDOConfigFromConnector(IConnector con)
        {
            Int32 iNum = 0;
            //Delete sdo num
            if (con.HostParameterSet.Contains(1627389952L))
            {
                String strNum = con.HostParameterSet.GetParameter(1627389952L).Value;
                if (!String.IsNullOrEmpty(strNum))
                {
                    Int32.TryParse(strNum, out iNum);
                }

                con.HostParameterSet.RemoveParameter(1627389952L);
            }

            for (Int32 i = 0; i < iNum; i++)
            {
                Int64 iAddress = 1627394048L + i;
                if (con.HostParameterSet.Contains(iAddress))
                {
                    con.HostParameterSet.RemoveParameter(iAddress);
                }
                iAddress = 1628442624L + i;
                if (con.HostParameterSet.Contains(iAddress))
                {
                    con.HostParameterSet.RemoveParameter(iAddress);
                }
            }
        }

        /// <summary>
        /// Clears SDO parameters only on the connector with this model's id.
        /// </summary>
        private void DeleteSDOConfig(IDeviceObject devObj)
        {
            foreach (IConnector con in devObj.Connectors)
            {
                if (con.ConnectorId.Equals(this._connectorId))
                {
                    if (!con.HostParameterSet.Contains(1627394048L))
                    {
                        // When the first slot is absent, the method returns without removing
                        // anything, including the count parameter.
                        return;
                    }

                    this.DeleteSDOConfigFromConnector(con);
                }
            }
        }

        /// <summary>
        /// Get section or create a new section 
        /// </summary>
        /// <param name="param">parameter set</param>
        /// <param name="subsection">sub parameter section. if the value is null, the section is parent section</param>
        /// <param name="stName">section name. If the section don't exist</param>
        /// <returns>parameter section</returns>
        private IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, String stName)
        {
            // A null subsection means top-level sections are searched and created. Otherwise the
            // subsection's children are used.
            IParameterSection2[] sections = subsection == null ? param.GetTopLevelSections() : subsection.SubSections;
            IParameterSection2 section = this.FindSection(sections, stName);

            // A new section is created only when none matches and a string table exists. Otherwise
            // the result stays null.
            if (section == null && param.StringTable != null)
            {
                IStringTable strTable = param.StringTable;
                if (subsection == null)
                {
                    //add a new section
                    section = param.AddParameterSection(strTable.CreateStringRef("", "", stName), strTable.CreateStringRef("", "", ""), -1);
                }
                else
                {
                    section = subsection.AddSubSection(strTable.CreateStringRef("", "", stName), strTable.CreateStringRef("", "", ""), -1);
                }
            }
            return section;
        }

        /// <summary>
        /// Returns the first section whose Name equals stName, or null when there is none or the
        /// array is empty.
        /// </summary>
        private IParameterSection2 FindSection(IParameterSection2[] sections, String stName)
        {
            foreach (IParameterSection2 ps in sections)
            {
                if (ps.Name == stName)
                    return ps;
            }

            return null;
        }

        /// <summary>
        /// Sub-elements the parameter does not have are skipped without error, so a structure type
        /// lacking a field still saves the rest.
        /// </summary>
        private void SetSubElementValue(IDataElement parameter, String elementName, String value)
        {
            if (parameter.SubElements.Contains(elementName))
            {
                parameter.SubElements[elementName].Value = value;
            }
        }

        /// <summary>
        /// Fills the structure's sub-elements from the item using a hexadecimal IEC converter. The
        /// stored index is DefaultIndex when it is non-zero, and the translated Index otherwise.
        /// Complete-access, real and array items get an empty Value, because their value goes to
        /// the extended parameter.
        /// </summary>
        private void SetParameterSubElement(IDataElement parameter, SDOItem item, Boolean realFlag, Boolean arrayFlag)
        {
            IConverterToIEC convert = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            UInt32 index = item.DefaultIndex != 0 ? item.DefaultIndex : item.Index;
            this.SetSubElementValue(parameter, "Index", convert.GetInteger(index, TypeClass.UInt));
            this.SetSubElementValue(parameter, "Subindex", convert.GetInteger(item.SubIndex, TypeClass.USInt));
            this.SetSubElementValue(parameter, "Size", item.Size.ToString(CultureInfo.InvariantCulture));
            if (!item.CompleteAccess && !realFlag && !arrayFlag)
            {
                this.SetSubElementValue(parameter, "Value", this.ConvertSDOValueToConfig(item));
            }
            else
            {
                this.SetSubElementValue(parameter, "Value", String.Empty);
            }
            // AbortIfError and JumpToLine are written upper-case for the IEC converter, while the
            // following flags keep bool's "True"/"False" for Boolean.TryParse on load.
            this.SetSubElementValue(parameter, "AbortIfError", item.AbortOnError.ToString(CultureInfo.InvariantCulture).ToUpperInvariant());
            this.SetSubElementValue(parameter, "JumpToLine", item.JumpLineWhenError.ToString(CultureInfo.InvariantCulture).ToUpperInvariant());
            // JumpLine is written as held, while loading subtracts indexStart when jumping is
            // enabled.
            this.SetSubElementValue(parameter, "Line", item.JumpLine.ToString(CultureInfo.InvariantCulture));
            this.SetSubElementValue(parameter, "CompleteAccess", item.CompleteAccess.ToString(CultureInfo.InvariantCulture));
            this.SetSubElementValue(parameter, "DependOnSlot", item.DependsOnSlot.ToString(CultureInfo.InvariantCulture));
            this.SetSubElementValue(parameter, "DependOnSlotGroup", item.DependsOnSlotGroup.ToString(CultureInfo.InvariantCulture));
            if (parameter.SubElements.Contains("Transition"))
            {
                IDataElement transition = parameter.SubElements["Transition"];
                if (transition.IsEnumeration)
                {
                    // The enumeration value is chosen by visible name. When no value matches, the
                    // element keeps its current value.
                    foreach (IEnumerationValue enumVal in (transition as IEnumerationDataElement).EnumerationValues)
                    {
                        if (enumVal.VisibleName == item.Transition)
                        {
                            transition.EnumerationValue = enumVal;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps REAL or REAL32 to "std:REAL", and REAL64 or LREAL to "std:LREAL". Any other text
        /// gives an empty string. Callers pass the type upper-cased.
        /// </summary>
        private String GetRealTypeString(String type)
        {
            String retType = String.Empty;
            if (type == "REAL" || type == "REAL32")
            {
                retType = "std:REAL";
            }
            else if(type == "REAL64" || type == "LREAL")
            {
                retType = "std:LREAL";
            }

            return retType;
        }

        /// <summary>
        /// Uses the item's name, or, when the name is exactly empty, a hexadecimal "index:subindex"
        /// text built with the IEC converter.
        /// </summary>
        private String GetItemName(IODItem item)
        {
            String strName = item.Name;
            IConverterToIEC convert= ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            if (strName == String.Empty)
            {
                String strIndex = convert.GetInteger(item.Index, TypeClass.UInt);
                String strSubIndex = convert.GetInteger(item.SubIndex, TypeClass.USInt);
                strName = strIndex + ":" + strSubIndex;
            }

            return strName;
        }

        /// <summary>
        /// Treats any data type containing "ARRAY" (any case) as an array. It also overwrites Size
        /// with the comma-separated element count times 8: "1,2,3" gives 24 and a single value
        /// gives 8.
        /// </summary>
        private Boolean IsArrayType(ODItem item)
        {
            Boolean isArrayType = false;
            if (item.DataType.ToUpper(CultureInfo.InvariantCulture).Contains("ARRAY"))
            {
                String[] strArray = item.Value.Split(',');
                item.Size = (UInt32)(strArray.Length * BYTE_LEN);
                isArrayType = true;
            }

            return isArrayType;
        }

        /// <summary>
        /// Any type containing "REAL" in any case counts, so both REAL and LREAL types select the
        /// extended parameter.
        /// </summary>
        private Boolean IsRealType(IODItem item)
        {
            Boolean isRealType = item.DataType.ToUpperInvariant().Contains("REAL");

            return isRealType;
        }

        /// <summary>
        /// Writes one item: the structured parameter at the first base plus iAddress, then the
        /// extended parameter at the second base plus iAddress when needed. IsArrayType runs before
        /// SetParameterSubElement so the recomputed bit size is what gets stored.
        /// </summary>
        private void SaveSDOItem(SDOItem item, Int32 iAddress, IParameterSet2 paramset, IParameterSection section)
        {
            String strName = this.GetItemName(item);
            Boolean arrayFlag = this.IsArrayType(item);
            Boolean realFlag = this.IsRealType(item);
            IStringRef paramDes = paramset.StringTable.CreateStringRef(String.Empty, String.Empty, strName);
            IStringRef paramComment = paramset.StringTable.CreateStringRef(String.Empty, String.Empty, item.Comment);
            AccessRight itemAccessRight = item.ReadOnly ? AccessRight.READONLY : AccessRight.READWRITE;
            //Read the parameter
            Int64 iCurrent = 1627394048L + iAddress;
            IParameter param;
            if (paramset.Contains(iCurrent))
            {
                param = paramset.GetParameter(iCurrent);
                Boolean isReadOnlyChange = param.GetAccessRight(false) != AccessRight.READONLY && item.ReadOnly; //For fixing develop wrong, change the readonly property to reset the item
                // An existing parameter is removed before being added again when its access,
                // visible name or description no longer match the item.
                if (isReadOnlyChange || param.VisibleName != strName || param.Description != item.Comment)
                {
                    paramset.RemoveParameter(iCurrent);
                }
            }
            // The item's access right becomes the parameter's second access right: READONLY for
            // read-only items, READWRITE otherwise.
            param = paramset.AddParameter(iCurrent, paramDes, paramComment, AccessRight.READONLY, itemAccessRight, ChannelType.None, "localTypes:Struct_SDOParameters", section);
            this.SetParameterSubElement(param, item, realFlag, arrayFlag);

            //Read Extended SDO and set value
            iCurrent = 1628442624L + iAddress;
            // Complete-access, real and array items get an extended parameter. For any other item,
            // a leftover extended parameter at this address is removed below.
            if (item.CompleteAccess || realFlag || arrayFlag)
            {
                String typeStr;
                // Complete access takes precedence over real. A real item with complete access is
                // stored as bytes, with Size 24 giving "std:ARRAY[0..3] OF BYTE".
                if (item.CompleteAccess || arrayFlag)
                {
                    typeStr = String.Format(CultureInfo.InvariantCulture, "std:ARRAY[0..{0}] OF BYTE", item.Size / BYTE_LEN);
                }
                else
                {
                    typeStr = this.GetRealTypeString(item.DataType.ToUpperInvariant());
                }

                IParameter paramex;
                if (paramset.Contains(iCurrent))
                {
                    paramex = paramset.GetParameter(iCurrent);
                    // The stored type string lacks the "std:" prefix, so the prefix is added
                    // before comparing it with typeStr. A changed type, name or comment causes the
                    // parameter to be recreated.
                    String strType = "std:" + paramex.GetTypeString();
                    if ((paramex.VisibleName != strName) || (paramex.Description != item.Comment) || (strType != typeStr))
                    {
                        paramset.RemoveParameter(iCurrent);
                    }
                }
                paramex = paramset.AddParameter(iCurrent, paramDes, paramComment, AccessRight.READONLY, itemAccessRight, ChannelType.None, typeStr, section);
                if (paramex != null)
                {
                    if (item.CompleteAccess || arrayFlag)
                    {
                        // Byte arrays are wrapped in brackets, and SetExtendedValue strips them
                        // again on load.
                        paramex.Value = "[" + item.Value + "]";
                    }
                    else
                    {
                        paramex.Value = item.Value;
                    }
                }
            }
            else if (paramset.Contains(iCurrent))
            {
                //Delete extend parameter because the value is base type value
                paramset.RemoveParameter(iCurrent);
            }
        }
        #endregion
    }

    /// <summary>
    /// SDO item
    /// </summary>
    internal class SDOItem : ODItem
    {
        /// <summary>
        /// The 1-based position among the items accepted on load. It is not written back; the
        /// stored order comes from the list position.
        /// </summary>
        public UInt32 Line { get; set; }

        /// <summary>
        /// Stored in the "AbortIfError" sub-element as "TRUE" or "FALSE".
        /// </summary>
        public Boolean AbortOnError { get; set; }

        public Boolean JumpLineWhenError { get; set; }

        /// <summary>
        /// Read from the "Line" sub-element. It is rebased by the first SDO slot position on load
        /// when JumpLineWhenError is set.
        /// </summary>
        public UInt32 JumpLine { get; set; }

        /// <summary>
        /// Forced true when the object dictionary has no entry for the item. Saved as a READONLY
        /// versus READWRITE access right.
        /// </summary>
        public Boolean ReadOnly { get; set; }

        /// <summary>
        /// When set, the value is stored only in the extended byte-array parameter, and the
        /// structure's Value is left empty.
        /// </summary>
        public Boolean CompleteAccess { get; set; }

        /// <summary>
        /// The visible name of the chosen enumeration value, matched by name on save.
        /// </summary>
        public String Transition { get; set; }

        public SDOItem() : base() { }
    }
}
