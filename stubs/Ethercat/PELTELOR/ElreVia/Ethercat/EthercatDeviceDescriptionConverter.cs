// Stand-in half of the host's EtherCAT plug-in (type EthercatDeviceDescriptionConverter): compiled into part 023 beside its
// ethercatdevicedescriptionconverter.cs (the FMMU section), a plain replacement so the part compiles and runs; not the real host.
// It reads an EtherCAT slave description file (ESI) and makes one device description of the repository's format per device:
// identification (type 65, id "<vendor>_<product code>", version the revision, both hexadecimal), device info with the ESI
// file as its native description, a slave connector (module type 65) with the slave's identity and addresses, the FMMU
// section, the sync managers and the PDOs; the ESI's modules become module devices (module type 68) of a slave with slots.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Ethercat.EtherCATInfoClass;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EthercatDeviceDescriptionConverter
    {
        public const int DEVICE_TYPE_SLAVE = 65;
        public const int MODULE_TYPE_SLAVE = 65;
        public const int MODULE_TYPE_MASTER = 64;
        public const int MODULE_TYPE_MODULE = 68;
        public const int MODULE_TYPE_SLOTS = 67;
        public const string INTERFACE_ETHERCAT = "Common.EtherCAT";
        public const string INTERFACE_ETHERCAT_MODULE = "Common.EtherCAT.Module";
        public const string PREFIX_LOCAL = "local";
        public const string PREFIX_STD_BOOL = "std:BOOL";
        public const string PREFIX_STD_BYTE = "std:BYTE";
        public const string PREFIX_STD_UINT = "std:UINT";
        public const string PREFIX_STD_DWORD = "std:DWORD";
        public const string PREFIX_STD_DINT = "std:DINT";
        public const string PREFIX_STD_STRING = "std:STRING";
        /// <summary>The number of start-up commands of a module's CoE mailbox (a host parameter of its connector).</summary>
        public const long ETC_MODULE_INITCMDCOUNT = 0x41000001;
        /// <summary>The start-up commands of a module, from this id on (structure Struct_InitCmd: Index, SubIndex, Data).</summary>
        public const long ETC_MODULE_INITCMD_START = 0x41000100;

        readonly List<KeyValuePair<string, byte[]>> _descriptions = new List<KeyValuePair<string, byte[]>>();
        readonly List<ConverterMessage> _messages = new List<ConverterMessage>();
        DeviceConverterNotificationHandler _handler;

        /// <summary>A module of the description file while it is converted into a module device.</summary>
        public class ETCModuleDescription
        {
            public EtherCATInfoDescriptionsModule Module;
            public string ModuleId = string.Empty;
            public uint uiModuleIdent;
        }

        #region IDeviceDescriptionConverter

        public bool Import(Stream stream, string stStreamName)
        {
            _descriptions.Clear();
            EtherCATInfo info;
            try
            {
                var settings = new XmlReaderSettings { IgnoreComments = true, DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(stream, settings))
                    info = new XmlSerializer(typeof(EtherCATInfo)).Deserialize(reader) as EtherCATInfo;
            }
            catch (Exception ex)
            {
                AddMessage(DeviceDescriptionMessageSeverity.Error, string.Format(Strings.ErrorReadingFile, stStreamName, ex.InnerException?.Message ?? ex.Message));
                return false;
            }
            EtherCATInfoDescriptionsDevice[] devices = info?.Descriptions?.Devices;
            if (devices == null || devices.Length == 0)
            {
                AddMessage(DeviceDescriptionMessageSeverity.Error, string.Format(Strings.ErrorNoDeviceInFile, stStreamName));
                return false;
            }
            string stFileName = Path.GetFileName(stStreamName ?? string.Empty);
            foreach (EtherCATInfoDescriptionsDevice device in devices)
            {
                try
                {
                    _descriptions.Add(ConvertDevice(info, device, stFileName));
                }
                catch (Exception ex)
                {
                    AddMessage(DeviceDescriptionMessageSeverity.Error, string.Format(Strings.ErrorReadingFile, stStreamName, ex.Message));
                }
            }
            return _descriptions.Count > 0;
        }

        public int DeviceDescriptionCount
        {
            get { return _descriptions.Count; }
        }

        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            byte[] data = _descriptions[nIndex].Value;
            stream.Write(data, 0, data.Length);
            return _descriptions[nIndex].Key;
        }

        public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
        {
            _handler = handler;
            try
            {
                return Import(stream, stStreamName);
            }
            finally
            {
                _handler = null;
            }
        }

        public void CleanUp()
        {
            _descriptions.Clear();
        }

        public uint[] ResponsibleDeviceTypes
        {
            get { return new uint[] { DEVICE_TYPE_SLAVE }; }
        }

        /// <summary>A description made by another version of the plug-in is converted again.</summary>
        public bool CheckUpdateImportFile(Version pluginVersionInstalled, IDeviceDescription devdesc)
        {
            Version version = GetImportPluginVersion(devdesc);
            return version == null || pluginVersionInstalled == null || version != pluginVersionInstalled;
        }

        public void StartReImport()
        {
        }

        public void EndReImport()
        {
        }

        /// <summary>The converter keeps no version in the descriptions it makes.</summary>
        public Version GetImportPluginVersion(IDeviceDescription devdesc)
        {
            return null;
        }

        public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
        {
            return Import(stream, stStreamName);
        }

        /// <summary>The converter uses no external converter.</summary>
        public bool CheckUpdateExternalConverterFile(Version externalConverterVersion, IDeviceDescription devdesc)
        {
            return false;
        }

        public Version GetExternalConverterPluginVersion(IDeviceDescription devdesc)
        {
            return null;
        }

        public List<ConverterMessage> Messages
        {
            get { return _messages; }
        }

        #endregion

        void AddMessage(DeviceDescriptionMessageSeverity severity, string stMessage)
        {
            _messages.Add(new ConverterMessage(severity, stMessage, string.Empty));
        }

        static string Hex(string stValue)
        {
            uint uiValue;
            XMLFileHelper.GetHexValue(stValue, out uiValue);
            return uiValue.ToString("X8", CultureInfo.InvariantCulture);
        }

        static string FirstName(NameType[] names)
        {
            return names != null && names.Length > 0 ? names[0].Value ?? string.Empty : string.Empty;
        }

        /// <summary>The text, or the fallback where it is empty (the builder takes no empty string).</summary>
        static string Text(string stText, string stFallback)
        {
            return string.IsNullOrEmpty(stText) ? stFallback : stText;
        }

        /// <summary>One device of the file as a description of the repository's format (its name and XML).</summary>
        KeyValuePair<string, byte[]> ConvertDevice(EtherCATInfo info, EtherCATInfoDescriptionsDevice device, string stFileName)
        {
            IBuilder3 builder = APEnvironment.CreateDeviceDescriptionBuilder();
            builder.SetStringsNamespace(PREFIX_LOCAL);
            builder.SetTypesNamespace(PREFIX_LOCAL);
            builder.SetFilesNamespace(PREFIX_LOCAL);

            string stVendorId = info.Vendor?.Id ?? "0";
            uint uiVendorId;
            XMLFileHelper.GetHexValue(stVendorId, out uiVendorId);
            string stId = uiVendorId.ToString("X", CultureInfo.InvariantCulture) + "_" + Hex(device.Type?.ProductCode);
            string stVersion = Hex(device.Type?.RevisionNo);
            string stName = FirstName(device.Name);
            if (string.IsNullOrEmpty(stName))
                stName = device.Type?.Value ?? stId;

            IBuilderDeviceIdentification identification = builder.CreateDeviceIdentification(DEVICE_TYPE_SLAVE, stId, stVersion);
            IBuilderStringRef name = builder.AddStringRef(ETCConstants.LANG_E, "DeviceName", stName);
            IBuilderStringRef description = builder.AddStringRef(ETCConstants.LANG_E, "DeviceDescription", stName);
            IBuilderStringRef vendor = builder.AddStringRef(ETCConstants.LANG_E, "Vendor", Text(FirstName(info.Vendor?.Name), "Unknown vendor"));
            IBuilderDeviceInfo deviceInfo = builder.CreateDeviceInfo(name, description, vendor, device.Type?.Value ?? string.Empty, null, null);
            if (!string.IsNullOrEmpty(stFileName))
                deviceInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_XML, builder.AddFileRef(string.Empty, PREFIX_LOCAL, "EsiFile", stFileName));

            IBuilderDevice2 builderDevice = builder.CreateDevice2(false, identification, deviceInfo);
            var modules = new List<ETCModuleDescription>();
            if (device.Slots?.Slot != null && info.Descriptions.Modules != null)
            {
                foreach (EtherCATInfoDescriptionsModule module in info.Descriptions.Modules)
                {
                    var moduleDescription = new ETCModuleDescription { Module = module };
                    XMLFileHelper.GetHexValue(module.Type?.ModuleIdent, out moduleDescription.uiModuleIdent);
                    moduleDescription.ModuleId = moduleDescription.uiModuleIdent.ToString("X8", CultureInfo.InvariantCulture);
                    IBuilderStringRef moduleName = builder.AddStringRef(ETCConstants.LANG_E, "Module" + moduleDescription.ModuleId, Text(FirstName(module.Name), Text(module.Type?.Value, moduleDescription.ModuleId)));
                    CreateModuleDevice(builder, moduleDescription, builder.CreateDeviceInfo(moduleName, moduleName, vendor, module.Type?.Value ?? string.Empty, null, null));
                    modules.Add(moduleDescription);
                }
            }

            var connector = (IBuilderConnector2)builderDevice.AddConnector(MODULE_TYPE_SLAVE, INTERFACE_ETHERCAT, builderDevice.CreateVarAdapter());
            connector.SetConnectorRole(ConnectorRole.Child);
            connector.SetConnectorId(1);
            connector.SetHostPath(-1);
            connector.SetExplicit(false);
            connector.SetInterfaceName(builder.AddStringRef(ETCConstants.LANG_E, "EtherCATSlave", "EtherCAT slave"));
            IBuilderParameterSection general = connector.AddParameterSection(builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_GENERAL, ETCConstants.ETC_PARAMETERSECTION_GENERAL));
            AddParameter(builder, general, ETCConstants.ETC_VENDORIDSLAVE, PREFIX_STD_DWORD, "VendorId", uiVendorId.ToString(CultureInfo.InvariantCulture), false);
            AddParameter(builder, general, ETCConstants.ETC_PRODUCTCODESLAVE, PREFIX_STD_DWORD, "ProductCode", Convert.ToUInt32(stId.Substring(stId.IndexOf('_') + 1), 16).ToString(CultureInfo.InvariantCulture), false);
            AddParameter(builder, general, ETCConstants.ETC_REVNUMBEROFSLAVE, PREFIX_STD_DWORD, "RevisionNumber", Convert.ToUInt32(stVersion, 16).ToString(CultureInfo.InvariantCulture), false);
            AddParameter(builder, general, ETCConstants.ETC_PHYSADRPARAADR, PREFIX_STD_UINT, "PhysicalAddress", "1001", true);
            AddParameter(builder, general, ETCConstants.ETC_AUTOINCPARAADR, PREFIX_STD_DWORD, "AutoIncAddress", "0", true);
            if (modules.Count > 0)
                AddParameter(builder, general, ETCConstants.ETC_MODULARDEVICE, PREFIX_STD_BOOL, "ModularDevice", "TRUE", false);

            ETCDevice dev = ReadDevice(device);
            string stSm, stSu;
            int iSmOutputs, iSmInputs;
            CreateFMMU(builder, connector, general, dev, out stSm, out stSu, out iSmOutputs, out iSmInputs);
            CreateSyncManagers(builder, connector, dev);
            CreatePdos(builder, connector, dev);

            if (modules.Count > 0)
            {
                int nSlots = device.Slots.Slot.Length;
                IBuilderSlotAdapter slots = builderDevice.CreateSlotAdapter(nSlots, true);
                foreach (ETCModuleDescription module in modules)
                    slots.SetModuleList(builderDevice.CreateModuleList(builderDevice.CreateModuleDevice(module.ModuleId)));
                var moduleConnector = (IBuilderConnector2)builderDevice.AddConnector(MODULE_TYPE_SLOTS, INTERFACE_ETHERCAT_MODULE, slots);
                moduleConnector.SetConnectorRole(ConnectorRole.Parent);
                moduleConnector.SetConnectorId(2);
                moduleConnector.SetHostPath(1);
                moduleConnector.SetExplicit(false);
                moduleConnector.SetInterfaceName(builder.AddStringRef(ETCConstants.LANG_E, "EtherCATModules", "EtherCAT modules"));
            }

            using (var stream = new MemoryStream())
            {
                builder.BuildDeviceDescription(stream);
                return new KeyValuePair<string, byte[]>(stName, stream.ToArray());
            }
        }

        static IBuilderParameter AddParameter(IBuilder3 builder, IBuilderParameterSection section, long lId, string stType, string stName, string stDefault, bool bWritable)
        {
            IBuilderStringRef name = builder.AddStringRef(ETCConstants.LANG_E, stName, stName);
            IBuilderValueType value = builder.CreateValueType(stType);
            value.SetDefaultValue(stDefault);
            IBuilderParameter parameter = section.AddParameter((int)lId, stType, name, value);
            parameter.SetAttributeOfflineAccess(bWritable ? AccessRight.ReadWrite : AccessRight.READONLY);
            parameter.SetDescription(name);
            return parameter;
        }

        /// <summary>The FMMUs, sync managers and PDOs of the ESI device in the converter's model.</summary>
        internal static ETCDevice ReadDevice(EtherCATInfoDescriptionsDevice device)
        {
            var dev = new ETCDevice();
            if (device.Fmmu != null)
            {
                foreach (DeviceTypeFmmu fmmu in device.Fmmu)
                {
                    var etcFmmu = new ETCFMMU { sType = fmmu.Value ?? string.Empty, sSm = fmmu.Sm ?? string.Empty, sSu = fmmu.Su ?? string.Empty, bOpOnly = fmmu.OpOnly == "1" || string.Equals(fmmu.OpOnly, "true", StringComparison.OrdinalIgnoreCase) };
                    dev.fmmu.Add(etcFmmu);
                    if (etcFmmu.sType.ToUpperInvariant() == "MBOXSTATE")
                        dev.bhasMailboxState = true;
                }
            }
            dev.nNumberofFMMUs = dev.fmmu.Count;
            if (device.Sm != null)
            {
                foreach (DeviceTypeSm sm in device.Sm)
                {
                    dev.sm.Add(new ETCSM
                    {
                        sType = sm.Value ?? string.Empty,
                        sStartAddress = StripHex(sm.StartAddress),
                        sControlByte = StripHex(sm.ControlByte),
                        sDefaultSize = sm.DefaultSize == null ? null : DecimalText(sm.DefaultSize),
                        sEnable = sm.Enable,
                    });
                }
            }
            if (device.Su != null)
            {
                foreach (DeviceTypeSu su in device.Su)
                    dev.xSeparateSu |= su.SeparateSu == "1" || string.Equals(su.SeparateSu, "true", StringComparison.OrdinalIgnoreCase);
            }
            dev.uidefaultOutputBitsize = ReadPdos(device.RxPdo, dev.rxpdo);
            dev.uidefaultInputBitsize = ReadPdos(device.TxPdo, dev.txpdo);
            return dev;
        }

        /// <summary>Reads the PDOs; the bits of the entries of the PDOs assigned to a sync manager.</summary>
        static uint ReadPdos(PdoType[] pdos, List<RXTXPDO> list)
        {
            uint uiBits = 0;
            if (pdos == null)
                return 0;
            foreach (PdoType pdo in pdos)
            {
                var rxtx = new RXTXPDO { sIndex = pdo.Index?.Value ?? string.Empty, sName = FirstName(pdo.Name), iSm = pdo.SmSpecified ? pdo.Sm : -1, bFixed = pdo.FixedSpecified && pdo.Fixed, bMandatory = pdo.MandatorySpecified && pdo.Mandatory };
                if (pdo.Entry != null)
                {
                    foreach (PdoTypeEntry entry in pdo.Entry)
                    {
                        rxtx.Entry.Add(new XMLPDOENTRY
                        {
                            sIndex = entry.Index?.Value ?? string.Empty,
                            sSubIndex = entry.SubIndex ?? string.Empty,
                            sSize = entry.BitLen.ToString(CultureInfo.InvariantCulture),
                            sName = FirstName(entry.Name),
                            sDataType = entry.DataType?.Value ?? string.Empty,
                            sDefault = pdo.SmSpecified ? pdo.Sm.ToString(CultureInfo.InvariantCulture) : string.Empty,
                            sSU = pdo.SuSpecified ? pdo.Su.ToString(CultureInfo.InvariantCulture) : string.Empty,
                        });
                        if (pdo.SmSpecified)
                            uiBits += (uint)entry.BitLen;
                    }
                }
                list.Add(rxtx);
            }
            return uiBits;
        }

        static string StripHex(string stValue)
        {
            if (stValue == null)
                return null;
            uint uiValue;
            return XMLFileHelper.GetHexValue(stValue, out uiValue) ? uiValue.ToString("X", CultureInfo.InvariantCulture) : stValue;
        }

        static string DecimalText(string stValue)
        {
            uint uiValue;
            return XMLFileHelper.GetHexValue(stValue, out uiValue) ? uiValue.ToString(CultureInfo.InvariantCulture) : stValue;
        }

        /// <summary>The sync managers as parameters of the connector (structure SyncMan), after their count.</summary>
        void CreateSyncManagers(IBuilder3 builder, IBuilderConnector2 connector, ETCDevice dev)
        {
            IBuilderParameterSection section = connector.AddParameterSection(builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_SYNCMAN, ETCConstants.ETC_PARAMETERSECTION_SYNCMAN));
            IBuilderStructType smStruct = builder.AddStructType("SyncMan");
            smStruct.AddComponent(ETCConstants.ETC_PARAMETER_SM_PHYSSTARTADR, PREFIX_STD_UINT, null, builder.AddStringRef(ETCConstants.LANG_E, "SmPhysStartAdr", "Physical start address"));
            smStruct.AddComponent(ETCConstants.ETC_PARAMETER_SM_LENGTH, PREFIX_STD_UINT, null, builder.AddStringRef(ETCConstants.LANG_E, "SmLength", "Length"));
            smStruct.AddComponent(ETCConstants.ETC_PARAMETER_SM_CONTROLBYTE, PREFIX_STD_BYTE, null, builder.AddStringRef(ETCConstants.LANG_E, "SmControlByte", "Control byte"));
            smStruct.AddComponent(ETCConstants.ETC_PARAMETER_SM_ENABLE, PREFIX_STD_BYTE, null, builder.AddStringRef(ETCConstants.LANG_E, "SmEnable", "Enable"));
            smStruct.AddComponent(ETCConstants.ETC_PARAMETER_SM_TYPE, PREFIX_STD_BYTE, null, builder.AddStringRef(ETCConstants.LANG_E, "SmType", "Type"));
            IBuilderStringRef count = builder.AddStringRef(ETCConstants.LANG_E, "SyncManCount", "Number of sync managers");
            IBuilderValueType countValue = builder.CreateValueType(PREFIX_STD_DWORD);
            countValue.SetDefaultValue(dev.sm.Count.ToString(CultureInfo.InvariantCulture));
            section.AddParameter((int)ETCConstants.ETC_SYNCMANPARAADR, PREFIX_STD_DWORD, count, countValue).SetAttributeDownload(true);
            IBuilderStringRef smName = builder.AddStringRef(ETCConstants.LANG_E, "SyncMan", "Sync manager");
            uint uiId = ETCConstants.ETC_SYNCMANPARAADR;
            foreach (ETCSM sm in dev.sm)
            {
                int iAddress, iControl;
                int.TryParse(sm.sStartAddress, NumberStyles.HexNumber, null, out iAddress);
                int.TryParse(sm.sControlByte, NumberStyles.HexNumber, null, out iControl);
                IBuilderValueType value = builder.CreateValueType("SyncMan");
                value.AddElementValue(ETCConstants.ETC_PARAMETER_SM_PHYSSTARTADR, iAddress.ToString(CultureInfo.InvariantCulture));
                value.AddElementValue(ETCConstants.ETC_PARAMETER_SM_LENGTH, sm.sDefaultSize ?? "0");
                value.AddElementValue(ETCConstants.ETC_PARAMETER_SM_CONTROLBYTE, iControl.ToString(CultureInfo.InvariantCulture));
                value.AddElementValue(ETCConstants.ETC_PARAMETER_SM_ENABLE, sm.sEnable == "0" ? "0" : "1");
                value.AddElementValue(ETCConstants.ETC_PARAMETER_SM_TYPE, ((byte)SyncManagerType(sm.sType)).ToString(CultureInfo.InvariantCulture));
                section.AddParameter((int)++uiId, "SyncMan", smName, value);
            }
        }

        static ETCConstants.SYNC_MANAGER_TYPE SyncManagerType(string stType)
        {
            switch ((stType ?? string.Empty).ToUpperInvariant())
            {
                case "MBOXOUT":
                    return ETCConstants.SYNC_MANAGER_TYPE.MAILBOX_WRITE;
                case "MBOXIN":
                    return ETCConstants.SYNC_MANAGER_TYPE.MAILBOX_READ;
                case "OUTPUTS":
                    return ETCConstants.SYNC_MANAGER_TYPE.PROCESS_DATA_WRITE;
                case "INPUTS":
                    return ETCConstants.SYNC_MANAGER_TYPE.PROCESS_DATA_READ;
                case "DYNAMICOUTPUTS":
                    return ETCConstants.SYNC_MANAGER_TYPE.PROCESS_DATA_WRITE_EX;
                case "DYNAMICINPUTS":
                    return ETCConstants.SYNC_MANAGER_TYPE.PROCESS_DATA_READ_EX;
                default:
                    return ETCConstants.SYNC_MANAGER_TYPE.UNUSED;
            }
        }

        /// <summary>The PDOs as parameters of the connector, in the layout of <see cref="LoadSavePDOData"/> (all of them: assigned or not).</summary>
        void CreatePdos(IBuilder3 builder, IBuilderConnector2 connector, ETCDevice dev)
        {
            IBuilderParameterSection section = connector.AddParameterSection(builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_PDO, ETCConstants.ETC_PARAMETERSECTION_PDO));
            IBuilderStructType pdoStruct = builder.AddStructType(LoadSavePDOData.STRUCT_PDO);
            foreach (string stMember in new[] { "Index", "Direction", "Sm", "ExpectedSm", "SyncUnit", "EntryCount" })
                pdoStruct.AddComponent(stMember, PREFIX_STD_DINT, null, builder.AddStringRef(ETCConstants.LANG_E, "Pdo" + stMember, stMember));
            pdoStruct.AddComponent("Fixed", PREFIX_STD_BOOL, null, builder.AddStringRef(ETCConstants.LANG_E, "PdoFixed", "Fixed"));
            pdoStruct.AddComponent("Mandatory", PREFIX_STD_BOOL, null, builder.AddStringRef(ETCConstants.LANG_E, "PdoMandatory", "Mandatory"));
            IBuilderStructType entryStruct = builder.AddStructType(LoadSavePDOData.STRUCT_PDOENTRY);
            foreach (string stMember in new[] { "Index", "SubIndex", "Size" })
                entryStruct.AddComponent(stMember, PREFIX_STD_DINT, null, builder.AddStringRef(ETCConstants.LANG_E, "PdoEntry" + stMember, stMember));
            entryStruct.AddComponent("DataType", PREFIX_STD_STRING, null, builder.AddStringRef(ETCConstants.LANG_E, "PdoEntryDataType", "DataType"));

            int n = 0;
            foreach (RXTXPDO pdo in dev.rxpdo)
                AddPdo(builder, section, n++, pdo, PDOTYPE.RX);
            foreach (RXTXPDO pdo in dev.txpdo)
                AddPdo(builder, section, n++, pdo, PDOTYPE.TX);
            AddParameter(builder, section, ETCConstants.ETC_NUMBER_OF_PDO_ADDRESS, PREFIX_STD_UINT, "NumberOfPdos", n.ToString(CultureInfo.InvariantCulture), true);
            AddParameter(builder, section, LoadSavePDOData.ETC_PDO_SAVEALL_ADDRESS, PREFIX_STD_BOOL, "SaveAllPdos", "TRUE", true);
        }

        static void AddPdo(IBuilder3 builder, IBuilderParameterSection section, int n, RXTXPDO pdo, PDOTYPE type)
        {
            uint uiIndex;
            XMLFileHelper.GetHexValue(pdo.sIndex, out uiIndex);
            IBuilderValueType value = builder.CreateValueType(LoadSavePDOData.STRUCT_PDO);
            value.AddElementValue("Index", uiIndex.ToString(CultureInfo.InvariantCulture));
            value.AddElementValue("Direction", type == PDOTYPE.TX ? "1" : "0");
            value.AddElementValue("Sm", pdo.iSm.ToString(CultureInfo.InvariantCulture));
            value.AddElementValue("ExpectedSm", pdo.iSm.ToString(CultureInfo.InvariantCulture));
            value.AddElementValue("SyncUnit", "0");
            value.AddElementValue("EntryCount", pdo.Entry.Count.ToString(CultureInfo.InvariantCulture));
            value.AddElementValue("Fixed", pdo.bFixed ? "TRUE" : "FALSE");
            value.AddElementValue("Mandatory", pdo.bMandatory ? "TRUE" : "FALSE");
            IBuilderStringRef name = builder.AddStringRef(ETCConstants.LANG_E, "Pdo" + uiIndex.ToString("X4", CultureInfo.InvariantCulture), Text(pdo.sName, "#x" + uiIndex.ToString("X4", CultureInfo.InvariantCulture)));
            section.AddParameter((int)(ETCConstants.ETC_PDO_START_ADDRESS + n), LoadSavePDOData.STRUCT_PDO, name, value);
            for (int e = 0; e < pdo.Entry.Count && e < 256; e++)
            {
                XMLPDOENTRY entry = pdo.Entry[e];
                uint uiEntryIndex;
                XMLFileHelper.GetHexValue(entry.sIndex, out uiEntryIndex);
                uint uiSubIndex;
                XMLFileHelper.GetHexValue(entry.sSubIndex, out uiSubIndex);
                IBuilderValueType entryValue = builder.CreateValueType(LoadSavePDOData.STRUCT_PDOENTRY);
                entryValue.AddElementValue("Index", uiEntryIndex.ToString(CultureInfo.InvariantCulture));
                entryValue.AddElementValue("SubIndex", uiSubIndex.ToString(CultureInfo.InvariantCulture));
                entryValue.AddElementValue("Size", entry.sSize);
                entryValue.AddElementValue("DataType", "'" + entry.sDataType + "'");
                IBuilderStringRef entryName = builder.AddStringRef(ETCConstants.LANG_E, "PdoEntry" + uiIndex.ToString("X4", CultureInfo.InvariantCulture) + "_" + e.ToString(CultureInfo.InvariantCulture), Text(entry.sName, "Entry " + e.ToString(CultureInfo.InvariantCulture)));
                section.AddParameter((int)(ETCConstants.ETC_PDO_ENTRY_START_ADDRESS + (long)n * 256 + e), LoadSavePDOData.STRUCT_PDOENTRY, entryName, entryValue);
                uint uiSize;
                uint.TryParse(entry.sSize, NumberStyles.Integer, CultureInfo.InvariantCulture, out uiSize);
                string stChannelType = "std:" + ETCHelper.CheckDataType(entry.sDataType, uiSize);
                IBuilderParameter channel = section.AddParameter((int)LoadSavePDOData.ChannelId(n, e), stChannelType, entryName, null);
                channel.SetAttributeChannel(type == PDOTYPE.RX ? ChannelType.Output : ChannelType.Input);
            }
        }

        /// <summary>
        /// A module of the file as a module device (module type 68): its module ident and, when its mailbox has CoE start-up
        /// commands, their number and the commands (index, sub-index, data) as parameters of its connector.
        /// </summary>
        internal IBuilderModuleDevice CreateModuleDevice(IBuilder3 builder, ETCModuleDescription module, IBuilderDeviceInfo deviceInfo)
        {
            IBuilderModuleDevice moduleDevice = builder.AddModuleDevice(module.ModuleId, deviceInfo);
            var connector = (IBuilderConnector2)moduleDevice.AddConnector(MODULE_TYPE_MODULE, INTERFACE_ETHERCAT_MODULE, null);
            connector.SetConnectorRole(ConnectorRole.Child);
            connector.SetConnectorId(1);
            connector.SetHostPath(-1);
            IBuilderStringRef identName = builder.AddStringRef(ETCConstants.LANG_E, "ModuleIdent", "Module ident");
            IBuilderValueType identValue = builder.CreateValueType(PREFIX_STD_DWORD);
            identValue.SetDefaultValue(module.uiModuleIdent.ToString(CultureInfo.InvariantCulture));
            connector.AddHostParameter(ETCConstants.ETC_MODULE_MODULEIDENT, PREFIX_STD_DWORD, identName, identValue).SetDescription(identName);
            string stModuleName = FirstName(module.Module.Name);
            if (stModuleName.Length == 0)
                stModuleName = module.ModuleId;
            if (module.Module.Mailbox != null && module.Module.Mailbox.CoE != null && module.Module.Mailbox.CoE.InitCmd.Length != 0)
            {
                IBuilderStringRef countName = builder.AddStringRef(ETCConstants.LANG_E, "InitCmdCount" + module.ModuleId, "Number of start-up commands of " + stModuleName);
                IBuilderValueType countValue = builder.CreateValueType(PREFIX_STD_UINT);
                countValue.SetDefaultValue(Convert.ToString(module.Module.Mailbox.CoE.InitCmd.Length));
                IBuilderParameter count = connector.AddHostParameter(ETC_MODULE_INITCMDCOUNT, PREFIX_STD_UINT, countName, countValue);
                count.SetDescription(countName);
                for (int i = 0; i < module.Module.Mailbox.CoE.InitCmd.Length; i++)
                {
                    MailboxTypeCoEInitCmd initCmd = module.Module.Mailbox.CoE.InitCmd[i];
                    IBuilderStringRef cmdName = builder.AddStringRef(ETCConstants.LANG_E, "InitCmd" + module.ModuleId + "_" + i.ToString(CultureInfo.InvariantCulture), string.IsNullOrEmpty(initCmd.Comment) ? "Start-up command " + i.ToString(CultureInfo.InvariantCulture) : initCmd.Comment);
                    IBuilderValueType cmdValue = builder.CreateValueType(PREFIX_STD_STRING);
                    cmdValue.SetDefaultValue("'" + (initCmd.Index ?? string.Empty) + ":" + (initCmd.SubIndex ?? "0") + "=" + (initCmd.Data ?? string.Empty) + "'");
                    connector.AddHostParameter(ETC_MODULE_INITCMD_START + i, PREFIX_STD_STRING, cmdName, cmdValue);
                }
            }
            return moduleDevice;
        }
    }
}
