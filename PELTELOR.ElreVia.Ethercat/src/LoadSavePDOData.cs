// Written for this build: the EtherCAT plug-in's PDO configuration of a slave connector: the PDOs (and their entries) are
// kept in the connector's host parameters in this build's own layout: a count (ETC_NUMBER_OF_PDO_ADDRESS), the n-th PDO at
// ETC_PDO_START_ADDRESS + n (structure Struct_PDO: Index, Direction (0 RX, 1 TX), Sm (-1: not assigned), ExpectedSm, SyncUnit,
// Fixed, Mandatory, EntryCount; named as the PDO) and its e-th entry at ETC_PDO_ENTRY_START_ADDRESS + n * 256 + e (structure
// Struct_PDOEntry: Index, SubIndex, Size, DataType; named as the entry) and its I/O channel at ETC_PDO_CHANNEL_START_ADDRESS +
// n * 256 + e (an output of an RX PDO, an input of a TX PDO, of the entry's type), all in the section "PDOs". SaveAllAddress tells that
// the connector keeps all PDOs of the slave (also those assigned to no sync manager), not only the assigned ones.
using System;
using System.Collections;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    internal class LoadSavePDOData
    {
        internal const string STRUCT_PDO = "Struct_PDO";
        internal const string STRUCT_PDOENTRY = "Struct_PDOEntry";
        internal const long ETC_PDO_SAVEALL_ADDRESS = ETCConstants.ETC_NUMBER_OF_PDO_ADDRESS + 1;
        const int MAX_ENTRIES = 256;

        readonly XMLFileHelper _xmlHelper;

        public LoadSavePDOData()
        {
        }

        public LoadSavePDOData(XMLFileHelper xmlHelper)
        {
            _xmlHelper = xmlHelper;
        }

        /// <summary>Whether the connector keeps all PDOs of the slave (not only those assigned to a sync manager).</summary>
        public static bool CheckSaveAllPdoItems(IConnector connector)
        {
            bool bSaveAll;
            return connector != null && bool.TryParse(connector.HostParameterSet.GetParameter(ETC_PDO_SAVEALL_ADDRESS)?.Value, out bSaveAll) && bSaveAll;
        }

        /// <summary>Adds the PDOs the connector keeps (with their entries, in their order) to the list.</summary>
        public void LoadDataFromConfig(ArrayList pdoList, IConnector connector)
        {
            IParameterSet parameters = connector?.HostParameterSet;
            if (pdoList == null || parameters == null)
                return;
            int nCount = GetInt(parameters.GetParameter(ETCConstants.ETC_NUMBER_OF_PDO_ADDRESS));
            for (int n = 0; n < nCount; n++)
            {
                IParameter parameter = parameters.GetParameter(ETCConstants.ETC_PDO_START_ADDRESS + n);
                if (parameter == null || !parameter.HasSubElements)
                    continue;
                var pdo = new PDOITEM
                {
                    uiIndex = (uint)GetLong(parameter.SubElements["Index"]),
                    sName = parameter.VisibleName ?? string.Empty,
                    Type = GetInt(parameter.SubElements["Direction"]) == 1 ? PDOTYPE.TX : PDOTYPE.RX,
                    iSm = GetInt(parameter.SubElements["Sm"]),
                    iExpectedSm = GetInt(parameter.SubElements["ExpectedSm"]),
                    iSyncUnit = GetInt(parameter.SubElements["SyncUnit"]),
                    bFixed = GetBool(parameter.SubElements["Fixed"]),
                    bMandatory = GetBool(parameter.SubElements["Mandatory"]),
                    lParameterId = parameter.Id,
                };
                int nEntries = GetInt(parameter.SubElements["EntryCount"]);
                for (int e = 0; e < nEntries; e++)
                {
                    IParameter entryParameter = parameters.GetParameter(EntryId(n, e));
                    if (entryParameter == null || !entryParameter.HasSubElements)
                        continue;
                    pdo.Entry.Add(new PDOITEMENTRY
                    {
                        uiIndex = (uint)GetLong(entryParameter.SubElements["Index"]),
                        usSubIndex = (ushort)GetLong(entryParameter.SubElements["SubIndex"]),
                        uiSize = (uint)GetLong(entryParameter.SubElements["Size"]),
                        sDataType = entryParameter.SubElements["DataType"].Value ?? string.Empty,
                        sName = entryParameter.VisibleName ?? string.Empty,
                        lParameterId = ChannelId(n, e),
                    });
                }
                pdo.iPdoEntryCount = pdo.Entry.Count;
                pdoList.Add(pdo);
            }
        }

        /// <summary>
        /// The sync manager each PDO of the direction is expected in: its own when it is one of the given sync managers (their
        /// indexes), else the first of them (-1 when there is none).
        /// </summary>
        public void SetExcpectedSyncMan(ArrayList pdoList, PDOTYPE type, ArrayList syncManagers)
        {
            foreach (PDOITEM pdo in pdoList)
            {
                if (pdo.Type != type)
                    continue;
                if (pdo.iSm >= 0 && syncManagers.Contains(pdo.iSm))
                    pdo.iExpectedSm = pdo.iSm;
                else if (pdo.iExpectedSm < 0 || !syncManagers.Contains(pdo.iExpectedSm))
                    pdo.iExpectedSm = syncManagers.Count > 0 ? (int)syncManagers[0] : -1;
            }
        }

        /// <summary>Keeps the assignment of one PDO of the list (its sync manager) in the connector; the PDO is added when the connector keeps none of its index.</summary>
        public void SaveMappingToConfig(ArrayList pdoList, PDOITEM pdo, IConnector connector)
        {
            IParameterSet parameters = connector?.HostParameterSet;
            if (parameters == null || pdo == null)
                return;
            int nCount = GetInt(parameters.GetParameter(ETCConstants.ETC_NUMBER_OF_PDO_ADDRESS));
            for (int n = 0; n < nCount; n++)
            {
                IParameter parameter = parameters.GetParameter(ETCConstants.ETC_PDO_START_ADDRESS + n);
                if (parameter != null && parameter.HasSubElements && (uint)GetLong(parameter.SubElements["Index"]) == pdo.uiIndex)
                {
                    parameter.SubElements["Sm"].Value = pdo.iSm.ToString(CultureInfo.InvariantCulture);
                    parameter.SubElements["ExpectedSm"].Value = pdo.iExpectedSm.ToString(CultureInfo.InvariantCulture);
                    return;
                }
            }
            IParameterSet2 set2 = parameters as IParameterSet2;
            if (set2 == null)
                return;
            SavePdo(set2, SectionHelper.GetOrCreateSection(set2, null, ETCConstants.ETC_PARAMETERSECTION_PDO), nCount, pdo);
            SetCount(set2, nCount + 1, CheckSaveAllPdoItems(connector));
        }

        /// <summary>Keeps all PDOs of the list (assigned or not) in the connector, in place of those it kept.</summary>
        public void SaveAllPdos(IConnector connector, ArrayList pdoList)
        {
            IParameterSet2 parameters = connector?.HostParameterSet as IParameterSet2;
            if (parameters == null || pdoList == null)
                return;
            DeletePdos(parameters);
            IParameterSection2 section = SectionHelper.GetOrCreateSection(parameters, null, ETCConstants.ETC_PARAMETERSECTION_PDO);
            int n = 0;
            foreach (PDOITEM pdo in pdoList)
                SavePdo(parameters, section, n++, pdo);
            SetCount(parameters, n, true);
        }

        static void DeletePdos(IParameterSet parameters)
        {
            int nCount = GetInt(parameters.GetParameter(ETCConstants.ETC_NUMBER_OF_PDO_ADDRESS));
            for (int n = 0; n < nCount; n++)
            {
                IParameter parameter = parameters.GetParameter(ETCConstants.ETC_PDO_START_ADDRESS + n);
                int nEntries = parameter != null && parameter.HasSubElements ? GetInt(parameter.SubElements["EntryCount"]) : 0;
                for (int e = 0; e < nEntries; e++)
                {
                    parameters.RemoveParameter(EntryId(n, e));
                    parameters.RemoveParameter(ChannelId(n, e));
                }
                parameters.RemoveParameter(ETCConstants.ETC_PDO_START_ADDRESS + n);
            }
        }

        static void SetCount(IParameterSet2 parameters, int nCount, bool bSaveAll)
        {
            IParameter count = parameters.GetParameter(ETCConstants.ETC_NUMBER_OF_PDO_ADDRESS)
                ?? AddParameter(parameters, null, ETCConstants.ETC_NUMBER_OF_PDO_ADDRESS, "NumberOfPdos", ETCConstants.ETC_IECTYPE_UINT);
            count.Value = nCount.ToString(CultureInfo.InvariantCulture);
            IParameter saveAll = parameters.GetParameter(ETC_PDO_SAVEALL_ADDRESS)
                ?? AddParameter(parameters, null, ETC_PDO_SAVEALL_ADDRESS, "SaveAllPdos", ETCConstants.ETC_IECTYPE_BOOL);
            saveAll.Value = bSaveAll ? "TRUE" : "FALSE";
        }

        static void SavePdo(IParameterSet2 parameters, IParameterSection2 section, int n, PDOITEM pdo)
        {
            IParameter parameter = AddParameter(parameters, section, ETCConstants.ETC_PDO_START_ADDRESS + n, pdo.sName, "localTypes:" + STRUCT_PDO);
            parameter.SubElements["Index"].Value = "16#" + pdo.uiIndex.ToString("X4", CultureInfo.InvariantCulture);
            parameter.SubElements["Direction"].Value = pdo.Type == PDOTYPE.TX ? "1" : "0";
            parameter.SubElements["Sm"].Value = pdo.iSm.ToString(CultureInfo.InvariantCulture);
            parameter.SubElements["ExpectedSm"].Value = pdo.iExpectedSm.ToString(CultureInfo.InvariantCulture);
            parameter.SubElements["SyncUnit"].Value = pdo.iSyncUnit.ToString(CultureInfo.InvariantCulture);
            parameter.SubElements["Fixed"].Value = pdo.bFixed ? "TRUE" : "FALSE";
            parameter.SubElements["Mandatory"].Value = pdo.bMandatory ? "TRUE" : "FALSE";
            int nEntries = Math.Min(pdo.Entry.Count, MAX_ENTRIES);
            parameter.SubElements["EntryCount"].Value = nEntries.ToString(CultureInfo.InvariantCulture);
            pdo.lParameterId = parameter.Id;
            for (int e = 0; e < nEntries; e++)
            {
                PDOITEMENTRY entry = pdo.Entry[e];
                IParameter entryParameter = AddParameter(parameters, section, EntryId(n, e), entry.sName, "localTypes:" + STRUCT_PDOENTRY);
                entryParameter.SubElements["Index"].Value = "16#" + entry.uiIndex.ToString("X4", CultureInfo.InvariantCulture);
                entryParameter.SubElements["SubIndex"].Value = entry.usSubIndex.ToString(CultureInfo.InvariantCulture);
                entryParameter.SubElements["Size"].Value = entry.uiSize.ToString(CultureInfo.InvariantCulture);
                entryParameter.SubElements["DataType"].Value = entry.sDataType ?? string.Empty;
                string stChannelType = ETCHelper.CheckDataType(entry.sDataType) ? "std:" + entry.sDataType : "std:" + ETCHelper.CheckDataType(null, entry.uiSize);
                IStringRef channelName = parameters.StringTable.CreateStringRef(string.Empty, string.Empty, entry.sName ?? string.Empty);
                IStringRef channelDescription = parameters.StringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
                IParameter channel = parameters.AddParameter(ChannelId(n, e), channelName, channelDescription, AccessRight.Read, AccessRight.Read,
                    pdo.Type == PDOTYPE.RX ? ChannelType.Output : ChannelType.Input, stChannelType, section);
                entry.lParameterId = channel.Id;
            }
        }

        static long EntryId(int nPdo, int nEntry)
        {
            return ETCConstants.ETC_PDO_ENTRY_START_ADDRESS + (long)nPdo * MAX_ENTRIES + nEntry;
        }

        internal static long ChannelId(int nPdo, int nEntry)
        {
            return ETCConstants.ETC_PDO_CHANNEL_START_ADDRESS + (long)nPdo * MAX_ENTRIES + nEntry;
        }

        static IParameter AddParameter(IParameterSet2 parameters, IParameterSection2 section, long lId, string stName, string stType)
        {
            IStringRef name = parameters.StringTable.CreateStringRef(string.Empty, string.Empty, stName ?? string.Empty);
            IStringRef description = parameters.StringTable.CreateStringRef(string.Empty, string.Empty, string.Empty);
            return parameters.AddParameter(lId, name, description, AccessRight.Read, AccessRight.ReadWrite, ChannelType.NoChannel, stType, section);
        }

        static long GetLong(IDataElement element)
        {
            string stValue = element?.Value;
            if (string.IsNullOrWhiteSpace(stValue))
                return 0;
            long lValue;
            if (long.TryParse(stValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue))
                return lValue;
            try
            {
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(stValue.Trim(), out object value, out TypeClass _);
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        static int GetInt(IDataElement element)
        {
            return (int)GetLong(element);
        }

        static bool GetBool(IDataElement element)
        {
            bool bValue;
            return bool.TryParse(element?.Value, out bValue) && bValue;
        }
    }
}
