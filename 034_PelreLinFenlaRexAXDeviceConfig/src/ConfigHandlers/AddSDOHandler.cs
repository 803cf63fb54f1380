/*
 * Adds SDO entries to a device connector's host parameter set as struct parameters in an "SDOs"
 * section. Process reads each parameter set's JSON lists and first calls UpdateParameterSDOIndex,
 * which rebases the indices of SDOs already on the connector to the device's slot. It then shifts
 * each new SDO index by the same ranges and skips any that HasSDO already finds. Each remaining
 * SDO gets the next id, starting from the first free one; AddParameter creates the parameter and
 * SetSDOElements fills its fields, and the stored SDO count is then raised by the number added.
 * Every scan walks ids upward from SDO_START_ID and stops at the first id not present, so only
 * that contiguous run is treated as the SDO list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using Newtonsoft.Json;


namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    /// <summary>
    /// ConfigHandlerFactory finds this handler in the plug-in cache as an IDeviceConfigHandler and
    /// keys it by OperationType.
    /// </summary>
    [TypeGuid("{2AAD385C-DA37-43F0-B0EE-E2C25F8AE73C}")]
    internal class AddSDOHandler : IAddSDOHandler, IDeviceConfigHandler
    {
        #region class SDOSElemAttr
        /// <summary>
        /// Values that SetSDOElements writes into one SDO struct parameter. Process always sets the
        /// flags to false, Line to 0 and Transition to TRANSITION_VALUE, so only index, subindex,
        /// value, size and the slot flag vary.
        /// </summary>
        private sealed class SDOSElementAttr
        {
            public int Index { get; set; }
            public int Subindex { get; set; }
            public string Value { get; set; }
            public int Size { get; set; }
            public bool AbortIfError { get; set; }
            public bool JumpToLine { get; set; }
            public int Line { get; set; }
            public int Transition { get; set; }
            public bool CompleteAccess { get; set; }
            public bool DependonSlot { get; set; }
        }
        #endregion

        #region class SDOSParameterAttr

        /// <summary>
        /// Arguments for AddParameter: target connector, parameter id, name and description (turned
        /// into string refs), access rights, channel type, IEC type name and section name. An empty
        /// section name puts the parameter in no section.
        /// </summary>
        public sealed class SDOSParameterAttr
        {
            public IConnector Connector { get; set; }
            public long LId { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public AccessRight OnlineAccess { get; set; }
            public AccessRight OfflineAccess { get; set; }
            public ChannelType ChannelType { get; set; }
            public string StrType { get; set; }
            public string StrSectionName { get; set; }
        }

        #endregion
        /// <summary>
        /// Keys read from an operation parameter set (sdos, increment) and from each JSON object in
        /// those lists. Each SDO object needs index, subindex, name, value, size and both access
        /// keys, and dependon_slot is optional. A missing required key makes the dictionary indexer
        /// throw KeyNotFoundException.
        /// </summary>
        private const string PARAM_SDOS = "sdos";
        private const string PARAM_INCREMENT = "increment";
        private const string PARAM_INCREMENT_MIN_INDEX = "min_index";
        private const string PARAM_INCREMENT_MAX_INDEX = "max_index";
        private const string PARAM_INCREMENT_VALUE = "offset";
        private const string PARAM_INDEX = "index";
        private const string PARAM_SUBINDEX = "subindex";
        private const string PARAM_NAME = "name";
        private const string PARAM_VALUE = "value";
        private const string PARAM_ONLINEACCESS = "online_access";
        private const string PARAM_OFFLINEACCESS = "offline_access";
        private const string PARAM_SIZE = "size";
        private const string PARAM_DEPENDON_SLOT = "dependon_slot";

        private const long SDO_START_ID = 1627394048;              //ID_TP_DRVP031_SDO(0x61001000)
        private const long NUMBER_OF_SDO_ID = 1627389952;          //ID_TP_DRVP311_DRV_NUMBER_OF_SDOS(0x61000000)

        /// <summary>
        /// Type and section given to every SDO parameter that Process creates, plus the name of the
        /// count parameter kept at NUMBER_OF_SDO_ID.
        /// </summary>
        private const string SDO_STRUCT_TYPE = "localTypes:Struct_SDOParameters";
        private const string PARAMETER_SECTION_NAME = "SDOs";
        private const string PARAMETER_NAME_NUMBER_OF_SDO = "Number of SDO";
        private const int TRANSITION_VALUE = 0;
        /// <summary>
        /// HasSDO treats any stored SDO with this index as a duplicate, whatever its subindex.
        /// </summary>
        private const int PARAM_W3_DRVP312_INDEX = 0x230C; // Dec Index: 8972.

        /// <summary>
        /// Key under which ConfigHandlerFactory stores this handler.
        /// </summary>
        public string OperationType
        {
            get { return "AddSDO"; }
        }

        /// <summary>
        /// No checks are done here, so malformed input shows up as exceptions in Process.
        /// </summary>
        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        { }

        /// <summary>
        /// Each parameter set names a connector, a JSON list of SDOs and an optional JSON list of
        /// index increment ranges. Any exception ends processing and goes on to the caller; the
        /// device is still saved in finally, so earlier changes are kept.
        /// </summary>
        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            // Null when the object at this Guid is not a device, in which case the finally block
            // does not save.
            IDeviceObject device = ConfigHelper.GetDeviceObject2Modify(projectHandle, deviceObject.MetaObject.ObjectGuid);
            
            try
            {
                foreach (IConfigParamSet paramSet in op.ParamSetList)
                {
                    List<Dictionary<string, string>> sdos = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(paramSet.GetValue(PARAM_SDOS));
                    // Optional ranges; each gives min_index, max_index and an offset that is
                    // multiplied by the slot index.
                    List<Dictionary<string, string>> incrementList = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(paramSet.GetValue(PARAM_INCREMENT));
                    // A set whose sdos value deserialises to null is skipped entirely.
                    if (sdos != null)
                    {
                        int connId = Convert.ToInt32(paramSet.GetValue(DeviceConfigDataBase.PARAM_CONN_ID), CultureInfo.InvariantCulture);
                        IConnector conn = APEnvironment.DeviceObjectHelper.GetConnector(device, connId);
                        // An unknown connector id skips the set without error.
                        if (conn != null)
                        {
                            // First free id at or above SDO_START_ID. New SDOs take this id and
                            // the ones after it, one per SDO actually added.
                            long id = GetAvailableSDOId(conn);
                            int count = 0;
                            IParameter param = null;
                            int slotIndex;

                            // The device's node Index in the project structure is the slot number
                            // used for every index shift below.
                            slotIndex = APEnvironment.PSHelper.FindNode(deviceObject.MetaObject.ObjectGuid, deviceObject.MetaObject.ProjectHandle).Index;

                            IList<IndexIncrementInfo> incrementRangesList = GetIncrementRanges(incrementList);
                            // Set the SDO Index of slot before updating the device
                            UpdateParameterSDOIndex(conn, slotIndex, incrementRangesList);
                            foreach (Dictionary<string, string> oneSDO in sdos)
                            {
                                // Index and subindex are IEC integer literals converted by
                                // ConfigHelper.ConvertFromIECValue. The access rights are plain
                                // integers cast to AccessRight.
                                int index = Convert.ToInt32(ConfigHelper.ConvertFromIECValue(oneSDO[PARAM_INDEX]), CultureInfo.InvariantCulture);
                                int subIndex = Convert.ToInt32(ConfigHelper.ConvertFromIECValue(oneSDO[PARAM_SUBINDEX]), CultureInfo.InvariantCulture);
                                AccessRight onlineAccess = (AccessRight)Convert.ToInt32(oneSDO[PARAM_ONLINEACCESS], CultureInfo.InvariantCulture);
                                AccessRight offlineAccess = (AccessRight)Convert.ToInt32(oneSDO[PARAM_OFFLINEACCESS], CultureInfo.InvariantCulture);
                                bool dependOnSlot = false;
                                // Each range containing the index adds slotIndex * Offset, tested
                                // in list order against the possibly already shifted value.
                                // Example: min 8192, max 8703, offset 512, slot 2 turns index 8200
                                // into 9224.
                                foreach(IndexIncrementInfo indexInfo in incrementRangesList)
                                 {
                                     if (indexInfo.MinRangeValue <= index && index <= indexInfo.MaxRangeValue)
                                     {
                                         index = index + (slotIndex * indexInfo.Offset);
                                     }
                                 }

                                if (oneSDO.ContainsKey(PARAM_DEPENDON_SLOT))
                                {
                                    dependOnSlot = Convert.ToBoolean(oneSDO[PARAM_DEPENDON_SLOT], CultureInfo.InvariantCulture);
                                }

                                // If the SDO is already present, nothing is added and neither
                                // count nor id advances.
                                if (!HasSDO(conn, index, subIndex, incrementRangesList))
                                {
                                    SDOSParameterAttr param0 = new SDOSParameterAttr
                                    {
                                        Connector = conn,
                                        LId = id,
                                        Name = oneSDO[PARAM_NAME],
                                        Description = String.Empty,
                                        OnlineAccess = onlineAccess,
                                        OfflineAccess = offlineAccess,
                                        ChannelType = ChannelType.None,
                                        StrType = SDO_STRUCT_TYPE,
                                        StrSectionName = PARAMETER_SECTION_NAME
                                    };
                                    // A null result leaves count and id unchanged, so the next SDO
                                    // reuses this id.
                                    param = AddParameter(param0);

                                    if (param != null)
                                    {
                                        // Set its value
                                        SDOSElementAttr value = new SDOSElementAttr
                                        {
                                            Index = index,
                                            Subindex = subIndex,
                                            Value = oneSDO[PARAM_VALUE],
                                            Size = int.Parse(oneSDO[PARAM_SIZE], CultureInfo.InvariantCulture),
                                            AbortIfError = false,
                                            JumpToLine = false,
                                            DependonSlot = dependOnSlot,
                                            Line = 0,
                                            Transition = TRANSITION_VALUE,
                                            CompleteAccess = false
                                        };
                                        SetSDOElements(param, value);
                                        // count feeds the stored total, and id moves on so the
                                        // next new SDO gets its own parameter id.
                                        ++count;
                                        ++id;
                                    }
                                }
                                else
                                {
                                    // Get the existing one
                                    param = GetSDO(conn, index, subIndex);
                                }
                            }

                            // Skipped when nothing was added, so the stored count is not
                            // rewritten.
                            if (count > 0)
                            {
                                // Update number of SDO
                                int num = count + int.Parse(conn.HostParameterSet.GetParameter(NUMBER_OF_SDO_ID).Value, CultureInfo.InvariantCulture);
                                // num is computed from the old parameter's value before
                                // AddSectionParameter removes and re-creates it, then the new
                                // parameter takes the total. Example: 3 stored and 2 added gives
                                // "5".
                                AddSectionParameter(conn, NUMBER_OF_SDO_ID, PARAMETER_NAME_NUMBER_OF_SDO, PARAMETER_NAME_NUMBER_OF_SDO,
                                    AccessRight.None, AccessRight.ReadWrite, ChannelType.None, "std:UINT",
                                    PARAMETER_SECTION_NAME).Value = num.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (device != null)
                {
                    APEnvironment.ObjectMgr.SetObject(device.MetaObject, true, null);
                }
            }
        }

        /// <summary>
        /// Rebases the Index of each stored SDO that lies in an increment range to the given slot.
        /// The distance above MinRangeValue is reduced modulo 512 and the slot offset is added
        /// back. Example: min 8192, index 9232, slot 1, offset 512 gives remainder 16 and a new
        /// index of 8720. Only the first matching range applies, and the result is written as a
        /// decimal string.
        /// </summary>
        private void UpdateParameterSDOIndex(IConnector connector, int slotIndex, IList<IndexIncrementInfo> incrementRangesList)
        {
            var deviceNodeConverter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // Walks ids from SDO_START_ID until the first missing id.
            for (long hostParamId = SDO_START_ID; connector.HostParameterSet.Contains(hostParamId); hostParamId++)
            {
                IParameter parameter = connector.HostParameterSet.GetParameter(hostParamId);
                IDataElement Index = ((IDataElement)parameter).SubElements["Index"];
                IDataElement Subindex = ((IDataElement)parameter).SubElements["Subindex"];

                if (Index != null && Subindex != null)
                {
                    object index, subIndex;
                    try
                    {
                        TypeClass typeClass;
                        deviceNodeConverter.GetInteger(Index.Value, out index, out typeClass);
                        deviceNodeConverter.GetInteger(Subindex.Value, out subIndex, out typeClass);
                    }
                    catch (Exception)
                    {
                        // An unreadable value skips this parameter instead of ending the rebase.
                        continue;
                    }

                    foreach (IndexIncrementInfo indexIncrement in incrementRangesList)
                    {
                        int indexValue = Convert.ToInt32(index);
                        int subIndexValue = Convert.ToInt32(subIndex);
                        if (indexValue >= indexIncrement.MinRangeValue && indexValue <= indexIncrement.MaxRangeValue)
                        {
                                int multiplicationRemainder = ((Convert.ToInt32(index) - indexIncrement.MinRangeValue) % 512);
                                    Index.Value = (indexIncrement.MinRangeValue + multiplicationRemainder + (slotIndex * indexIncrement.Offset)).ToString(CultureInfo.InvariantCulture);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds range records from the optional increment list; each value is an IEC integer
        /// literal. A null list yields an empty list, so no index is shifted anywhere.
        /// </summary>
        private IList<IndexIncrementInfo> GetIncrementRanges(List<Dictionary<string, string>> increment)
        {
            IList<IndexIncrementInfo> indexIncrementList = new List<IndexIncrementInfo>();

            if(increment != null)
            {
                foreach(Dictionary<string, string> inc in increment)
                {
                    int offsetValue = Convert.ToInt32(ConfigHelper.ConvertFromIECValue(inc[PARAM_INCREMENT_VALUE]), CultureInfo.InvariantCulture);
                    int minRangeIndex = Convert.ToInt32(ConfigHelper.ConvertFromIECValue(inc[PARAM_INCREMENT_MIN_INDEX]), CultureInfo.InvariantCulture);
                    int maxRangeIndex = Convert.ToInt32(ConfigHelper.ConvertFromIECValue(inc[PARAM_INCREMENT_MAX_INDEX]), CultureInfo.InvariantCulture);

                    indexIncrementList.Add(new IndexIncrementInfo()
                    {
                        MaxRangeValue = maxRangeIndex,
                        MinRangeValue = minRangeIndex,
                        Offset = offsetValue
                    });
                }
            }
            return indexIncrementList;
        }

        /// <summary>
        /// Returns the first id from SDO_START_ID upward that the host parameter set does not
        /// contain; with no SDOs yet, that is SDO_START_ID itself.
        /// </summary>
        public long GetAvailableSDOId(IConnector connector)
        {
            long id = SDO_START_ID;
            for (; connector.HostParameterSet.Contains(id); id++)
            { }
            return id;
        }

        

        /// <summary>
        /// Returns the first stored SDO whose parsed Index and Subindex equal the given pair, or
        /// null. Parameters lacking those sub-elements, or with values that cannot be parsed, are
        /// passed over.
        /// </summary>
        private IParameter GetSDO(IConnector connector, int index, int subIndex)
        {
            var deviceNodeConverter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            for (long hostParamId = SDO_START_ID; connector.HostParameterSet.Contains(hostParamId); hostParamId++)
            {
                IParameter parameter = connector.HostParameterSet.GetParameter(hostParamId);
                IDataElement Index = ((IDataElement)parameter).SubElements["Index"];
                IDataElement Subindex = ((IDataElement)parameter).SubElements["Subindex"];

                if (Index != null && Subindex != null)
                {
                    object index1, subIndex1;
                    try
                    {
                        TypeClass typeClass;
                        deviceNodeConverter.GetInteger(Index.Value, out index1, out typeClass);
                        deviceNodeConverter.GetInteger(Subindex.Value, out subIndex1, out typeClass);
                    }
                    catch
                    {
                        continue;
                    }

                    if (Convert.ToInt32(index1, CultureInfo.InvariantCulture) == index && Convert.ToInt32(subIndex1, CultureInfo.InvariantCulture) == subIndex)
                    {
                        return parameter;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True when a stored SDO matches both index and subindex. For PARAM_W3_DRVP312_INDEX, an
        /// entry with that index matches on any subindex, so Process adds no second SDO with that
        /// index.
        /// </summary>
        private bool HasSDO(IConnector connector, int index, int subIndex, IList<IndexIncrementInfo> incrementRangesList)
        {
            bool result = false;
            var deviceNodeConverter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            for (long hostParamId = SDO_START_ID; connector.HostParameterSet.Contains(hostParamId); hostParamId++)
            {
                IParameter parameter = connector.HostParameterSet.GetParameter(hostParamId);
                IDataElement Index = ((IDataElement)parameter).SubElements["Index"];
                IDataElement Subindex = ((IDataElement)parameter).SubElements["Subindex"];

                if (Index != null && Subindex != null)
                {
                    object index1, subIndex1;
                    try
                    {
                        TypeClass typeClass;
                        deviceNodeConverter.GetInteger(Index.Value, out index1, out typeClass);
                        deviceNodeConverter.GetInteger(Subindex.Value, out subIndex1, out typeClass);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    if (index == PARAM_W3_DRVP312_INDEX && Convert.ToInt32(index1, CultureInfo.InvariantCulture) == index)
                    {
                        result = true;
                        break;
                    }

                    if (Convert.ToInt32(index1, CultureInfo.InvariantCulture) == index && Convert.ToInt32(subIndex1, CultureInfo.InvariantCulture) == subIndex)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the SDO struct fields. Index is written as UINT and Subindex as USINT in
        /// hexadecimal IEC form, booleans go through the same converter, Value is taken as given,
        /// and the other numbers become invariant decimal strings.
        /// </summary>
        private void SetSDOElements(IDataElement parameter, SDOSElementAttr param)
        {
            var converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            parameter.SubElements["Index"].Value = converter.GetInteger(param.Index, TypeClass.UINT);
            parameter.SubElements["Subindex"].Value = converter.GetInteger(param.Subindex, TypeClass.USINT);
            parameter.SubElements["Value"].Value = param.Value;
            parameter.SubElements["Size"].Value = param.Size.ToString(CultureInfo.InvariantCulture);
            parameter.SubElements["AbortIfError"].Value = converter.GetBoolean(param.AbortIfError);
            parameter.SubElements["JumpToLine"].Value = converter.GetBoolean(param.JumpToLine);
            parameter.SubElements["Line"].Value = param.Line.ToString(CultureInfo.InvariantCulture);
            parameter.SubElements["Transition"].Value = param.Transition.ToString(CultureInfo.InvariantCulture);
            parameter.SubElements["CompleteAccess"].Value = converter.GetBoolean(param.CompleteAccess);
            // DependOnSlot is written only when the struct type has that field; otherwise the flag
            // is dropped.
            if(parameter.SubElements.Contains("DependOnSlot"))
                parameter.SubElements["DependOnSlot"].Value = converter.GetBoolean(param.DependonSlot);
        }

        /// <summary>
        /// Overload that takes the next free SDO id itself; a null connector returns null.
        /// </summary>
        public IParameter AddParameter(IConnector connector, string name, string description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string strType, string strSectionName)
        {
            if (connector == null)
            {
                return null;
            }
            long lId = GetAvailableSDOId(connector);
            SDOSParameterAttr param = new SDOSParameterAttr
            {
                Connector = connector,
                LId = lId,
                Name = name,
                Description = description,
                OnlineAccess = onlineAccess,
                OfflineAccess = offlineAccess,
                ChannelType = channelType,
                StrType = strType,
                StrSectionName = strSectionName
            };
            return AddParameter(param);
        }

        /// <summary>
        /// Creates a parameter at param.LId, replacing any parameter already at that id. Returns
        /// null if the connector is null, its host set is not an IParameterSet2, or a named section
        /// can be neither found nor created. Any failure while removing or adding is rethrown as a
        /// new InvalidOperationException.
        /// </summary>
        public IParameter AddParameter(SDOSParameterAttr param)
        {
            if (param.Connector == null)
            {
                return null;
            }
            IParameterSet2 hostParamSet = null;
            IStringTable stringTable = null;
            try
            {
                // A failed cast or access is swallowed; hostParamSet stays null and the method
                // returns null below.
                hostParamSet = (IParameterSet2)param.Connector.HostParameterSet;
                stringTable = hostParamSet.StringTable;
            }
            catch
            {
            }
            if (hostParamSet == null)
            {
                return null;
            }
            IParameterSection2 parameterSection = null;
            if (!string.IsNullOrEmpty(param.StrSectionName))
            {
                parameterSection = GetOrCreateSection(hostParamSet, null, param.StrSectionName);
                if (parameterSection == null)
                {
                    return null;
                }
            }
            IStringRef name = stringTable.CreateStringRef(string.Empty, string.Empty, param.Name);
            IStringRef desc = stringTable.CreateStringRef(string.Empty, string.Empty, param.Description);

            try
            {
                // Removing first lets the same id be re-added with the new type and section.
                if (hostParamSet.Contains(param.LId))
                {
                    hostParamSet.RemoveParameter(param.LId);
                }
                return hostParamSet.AddParameter(param.LId, name, desc, param.OnlineAccess, param.OfflineAccess, param.ChannelType, param.StrType, parameterSection);
            }
            catch
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Looks up a section by name among the top-level sections, or among subsection's children
        /// when subsection is given, and adds it with an empty description if missing. Returns null
        /// when the section is not found and the set has no string table.
        /// </summary>
        private IParameterSection2 GetOrCreateSection(IParameterSet2 param, IParameterSection2 subsection, string stName)
        {
            IParameterSection2[] sections;
            if (subsection == null)
            {
                sections = param.GetTopLevelSections();
            }
            else
            {
                sections = subsection.SubSections;
            }
            IParameterSection2 parameterSection = this.FindSection(sections, stName);
            if (parameterSection == null && param.StringTable != null)
            {
                IStringTable stringTable = param.StringTable;
                if (subsection == null)
                {
                    parameterSection = param.AddParameterSection(stringTable.CreateStringRef(string.Empty, string.Empty, stName), stringTable.CreateStringRef(string.Empty, string.Empty, string.Empty), -1);
                }
                else
                {
                    parameterSection = subsection.AddSubSection(stringTable.CreateStringRef(string.Empty, string.Empty, stName), stringTable.CreateStringRef(string.Empty, string.Empty, string.Empty), -1);
                }
            }
            return parameterSection;
        }

        /// <summary>
        /// Like AddParameter but with an id chosen by the caller. The section is searched only
        /// among top-level sections and is never created; if none matches sectionName, null is
        /// passed as the section.
        /// </summary>
        public IParameter AddSectionParameter(IConnector connector, long lId, string name, string description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string strType, string sectionName)
        {
            IParameterSet2 val = connector.HostParameterSet as IParameterSet2;
            IStringTable stringTable = val.StringTable;
            IStringRef name2 = stringTable.CreateStringRef(string.Empty, string.Empty, name);
            IStringRef desc = stringTable.CreateStringRef(string.Empty, string.Empty, description);

            var sections = val.GetTopLevelSections();
            var section = FindSection(sections, sectionName);
            try
            {
                if (val.Contains(lId))
                {
                    val.RemoveParameter(lId);
                }
                return val.AddParameter(lId, name2, desc, onlineAccess, offlineAccess, channelType, strType, section);
            }
            catch
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Returns the first section whose Name equals stName, or null, including for an empty
        /// array.
        /// </summary>
        private IParameterSection2 FindSection(IParameterSection2[] sections, string stName)
        {
            foreach (IParameterSection2 section in sections)
            {
                if (section.Name == stName)
                {
                    return section;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// An inclusive index range from MinRangeValue to MaxRangeValue and the index shift applied per
    /// slot.
    /// </summary>
    public class IndexIncrementInfo
    {
        public int MinRangeValue { get; set; }
        public int MaxRangeValue { get; set; }
        public int Offset { get; set; }
    }
}
