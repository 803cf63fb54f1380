/*
 * Turns a DTM catalog entry into a Profibus DP slave device description, imports it into the
 * device repository, and answers the bus-address queries an FDT host makes for such devices.
 * AddDtmToDeviceRepository drives the build. CreateProfibusDevice finds or writes the device's GSD
 * text, parses it, and feeds a description builder with the slave connector, its parameters,
 * module devices, slot connectors and DTM attributes, then writes the result into a memory stream.
 * Parsing the GSD also creates a UserPrmDataFactory kept in a field, which the slave-parameter and
 * module helpers read later in the same build. When no GSD can be read, the description falls back
 * to a bare station-address parameter and an identifier built from the DTM data.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.Utilities;
using OEMFDTContainer.Runtime.DTMCatalogData;
using Fdt.Dtm;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// The factory class for creating Profibus base devdesc files according to the DTM information.
    /// </summary>
    public class ProfibusBaseDevdescFactory
    {
        /// <summary>
        /// Set by each CreateProfibusDevice call that parses a GSD, and reset to null when parsing
        /// throws; the GSD-missing branch leaves it unchanged, so it can still hold the factory
        /// from an earlier call. CreateProfibusSlaveParameters and CreateGsdModuleDevice read it
        /// through UsrPrmFactory and run only when a GSD was parsed in the same call.
        /// </summary>
        private UserPrmDataFactory _usrPrmFactory = null;

        /// <summary>
        /// This FDT mechanism is not used for Profibus devices, an own TargetSettingsEditor will be used.
        /// </summary>
        public bool UsesStandardFdtBusAddressMechanism
        {
            get { return false; }
        }

        /// <summary>
        /// Profibus devices provide their own bus address parameter, so that the TargetSettingsEditor
        /// can be connected and the address can be changed.
        /// </summary>
        public bool ProvidesOwnBusAddressParameter
        {
            get { return true; }
        }

        /// <summary>
        /// Only used for ProvidesOwnBusAddressParameter = true.
        /// The name for the bus specific address (StationAddress) of Profibus devices. The value needs to be shown in
        /// special editors like the Target Settings.
        /// </summary>
        public string BusSpecificAddressName
        {
            get { return Strings.BusAddressString_Profibus; }
        }

        /// <summary>
        /// Determines whether the user input (defined via ProvidesOwnBusAddressParameter and TargetSettingsEditor)
        /// is valid.
        /// </summary>
        public bool ValidateBusAddress(string stBusAddress)
        {
            // Accepts any string Convert.ToByte can parse as a decimal value from 0 to 255. For
            // example "126" passes, "256" fails with an overflow and "abc" fails with a format
            // error; both failures are swallowed. A null string converts to 0 and so passes.
            try
            {
                Convert.ToByte(stBusAddress);
                return true;
            }
            catch {}

            return false;
        }

        /// <summary>
        /// The device needs to set the given device address (user defined) to its parameters. Given is the first
        /// parameter set; standard FDT requires only one set, so this is sufficient in most cases.
        /// </summary>
        public void SetBusAddressToDeviceObject(IParameterSet2 paramSet, string stBusAddress)
        {
            // Does nothing when the set is null or has no StationAddress parameter. The string is
            // stored exactly as given and is not validated here, so callers are expected to have
            // run ValidateBusAddress first.
            if (paramSet != null && paramSet.Contains(SlaveParams.StationAddress.Id))
            {
                paramSet.GetParameter(SlaveParams.StationAddress.Id).Value = stBusAddress;
            }
        }

        /// <summary>
        /// Returns the current device address from the device object (node) in the project identified by the information
        /// given as parameters. The returned value should match the one returned by SetBusAddressToDeviceObject.
        /// If 'ProvidesOwnBusAddressParameter' is false, this value is ignored.
        /// </summary>
        public string GetCurrentBusAddressFromDeviceObject(int nProjectHandle, Guid objectGuid)
        {
            try
            {
                // Reads the device object without locking it for writing. Any failure along the
                // way, including a missing object or an exception from the lookup, ends in the
                // empty string at the bottom.
                IMetaObject metaDevObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                if (metaDevObj != null && metaDevObj.Object is IDeviceObject)
                {
                    IDeviceObject devObj = (IDeviceObject)metaDevObj.Object;
                    foreach (IConnector connector in devObj.Connectors)
                    {
                        // Only the first connector with module type 33 that carries a
                        // StationAddress parameter is used. This is the same module type this
                        // class passes to CreateDeviceIdentification, so it matches the slave
                        // descriptions built here.
                        if (connector.ModuleType == 33 &&
                            connector.HostParameterSet != null &&
                            connector.HostParameterSet.Contains(SlaveParams.StationAddress.Id))
                        {
                            IParameter param = connector.HostParameterSet.GetParameter(SlaveParams.StationAddress.Id);
                            if (param != null)
                            {
                                // For a device that has not finished initialization, a free node
                                // id computed from the device object takes priority over the
                                // stored parameter value. This keeps a freshly added slave from
                                // reporting the default address of 1 set by this class.
                                if (!DeviceInitStatus.CheckInitialized(metaDevObj))
                                {
                                    ProfibusUtil driverInfo = new ProfibusUtil(new GsdFileBuffer());
                                    byte addUnusedNode = driverInfo.GetUnusedNodeId(devObj);
                                    // A zero result means no replacement was found, and the stored
                                    // parameter value is returned instead.
                                    if (addUnusedNode != 0) return addUnusedNode.ToString();
                                }

                                return param.Value;
                            }
                        }
                    }
                }
            }
            catch { }

            // Reached when the object is not a device, no suitable connector or parameter exists,
            // or an exception was swallowed.
            return string.Empty;
        }

        /// <summary>
        /// Parses the bus address from the given DTM property information in XML, if CP level 11 is implemented.
        /// </summary>
        public string ParseBusAddressFromParameterXml(XmlDocument dtmParameterXml)
        {
            if (dtmParameterXml != null)
            {
                try
                {
                    // The address is read only when the document holds exactly one MasterSlaveBus
                    // element. Zero or several matches, or a missing busAddress attribute, give
                    // the empty string.
                    XmlNodeList dpV1NodeList = dtmParameterXml.GetElementsByTagName("MasterSlaveBus");
                    if (dpV1NodeList != null && dpV1NodeList.Count == 1)
                    {
                        XmlAttribute addrAttrib = dpV1NodeList[0].Attributes["busAddress"];
                        if (addrAttrib != null)
                        {
                            return addrAttrib.Value;
                        }
                    }
                }
                catch {}
            }
            
            // An empty string tells the caller that no address could be read, whether the document
            // was null or the lookup failed.
            return string.Empty;
        }

        /// <summary>
        /// Adds the DTM to the device repository.
        /// </summary>
        /// <remarks>
        /// Should be implemented so that the required devdesc files are moved to the device repository.
        /// If an error occurs, it is possible to return 'null' and add an error message to the message
        /// storage with the given message category.
        ///</remarks>
        /// <returns>Interface identifying the containing the devdesc files (first channel) of the DTM added to repository</returns>
        public IDeviceIdentification AddDtmToDeviceRepository(object info, int nIndex, string stPath)
        {
            IDeviceIdentification deviceId = null;
            // Any other kind of info object returns null without adding a message.
            if (info is OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry)
            {
                MemoryStream stream = new MemoryStream();
                DtmInfoEntry fdtInfo = info as DtmInfoEntry;

                try
                {
                    // Fills the stream with the description XML and returns the folder of the GSD
                    // file, or an empty string. It swallows its own exceptions, so a failed build
                    // still reaches ImportDevice with whatever was written to the stream.
                    string fileLocation = CreateProfibusDevice(stream, fdtInfo, nIndex, stPath);

                    // The builder leaves the stream positioned at its end, so it is rewound before
                    // the repository reads it.
                    stream.Position = 0;
                    // The device is always imported into the first repository source. The returned
                    // folder is passed along as the location the import uses to resolve the GSD
                    // file referenced in the description.
                    deviceId = APEnvironment.DeviceRepository.ImportDevice(stream, APEnvironment.DeviceRepository.Sources[0], fileLocation);

                    if (stPath != null && Directory.Exists(stPath))
                    {
                        stream.Position = 0;

                        // store Profibus module device descriptions in DEVICES folder so that they are regognized when export the profile
                        string stName = fdtInfo.DeviceTypes[nIndex].Name.Replace("/", ".");
                        stName = stName.Replace("\\", ".");
                        // The copy is named from the ProgId, the device type name with slashes and
                        // backslashes turned into dots, and the index. For example, a type named
                        // "A/B" at index 2 gives "<ProgId>_Profibus_A.B_2.devdesc.xml" inside
                        // stPath. FileMode.Create overwrites an earlier copy with the same name.
                        AuthFileStream fileStr = new AuthFileStream(stPath + "\\" + fdtInfo.ProgId + "_Profibus_" + stName + "_" + nIndex.ToString() + ".devdesc.xml", FileMode.Create);
                        stream.WriteTo(fileStr);
                        fileStr.Close();
                        stream.Close();
                    }
        
                }
                catch (Exception e)
                {
                    // Failures are reported to the message storage rather than thrown. If the
                    // import succeeded and only the file copy failed, deviceId still holds the
                    // imported identification.
                    APEnvironment.MessageStorage.AddMessage(ProfibusMessageCategory.Instance,
                        new ProfibusMessage(Strings.Error_AddingDeviceToRepository + " (Exception: " + e.Message + ")", Severity.Error));
                }
            }

            // Null when info was not a DtmInfoEntry or the import threw before assigning deviceId.
            return deviceId;
        }

        /// <summary>
        /// Can be used to further improve the device parameters, e.g. to resolve dependencies between several parameters.
        /// </summary>
        public bool CreateDeviceParameters(XmlDocument xml, int nProjectHandle, System.Guid ObjectGuid, System.Collections.Generic.List<System.Xml.XmlDocument> xmlProcessChannels)
        {
            // Performs no adjustment and reports success for every input.
            return true;
        }

        /// <summary>
        /// Checks if this DTM could be added to this device, depending on supported protocols. If all criteria are fulfilled, someone might be
        /// added. This function assumes that a DTM is selected to add.
        /// </summary>
        public FdtProtocolSupport CheckRequiredProtocols(object info)
        {
            // Anything other than a ProtocolEntry array, including null, falls through to
            // NoSupport.
            if (info is ProtocolEntry[])
            {
                ProtocolEntry[] supportedProtocolList = (ProtocolEntry[])info;

                // One supported protocol must be DP-V0 or DP-V1 to allowing to add further DTMs.
                foreach (ProtocolEntry protocolEntry in supportedProtocolList)
                {
                    // The first DP-V0 or DP-V1 entry decides the result, based only on the list
                    // length. A one-entry list gives Allowed, while a longer list that contains
                    // such an entry gives DeviceMix. An empty array or a list without these
                    // protocols gives NoSupport.
                    if (protocolEntry.ProtocolId == ProfibusFdtHelper.PROTOCOL_ID_DPV1 ||
                        protocolEntry.ProtocolId == ProfibusFdtHelper.PROTOCOL_ID_DPV0)
                    {
                        if (supportedProtocolList.Length == 1)
                        {
                            return FdtProtocolSupport.Allowed;
                        }
                        else
                        {
                            return FdtProtocolSupport.DeviceMix;
                        }
                    }
                }
            }

            // All other things are not allowed, even a mixing when the device does not support anything else than FDT.
            return FdtProtocolSupport.NoSupport;
        }

        /// <summary>
        /// Only used for ProvidesOwnBusAddressParameter = true.
        /// Modifies the given XML (getting from the DTM using GetDTMProperty - Device.Property.XmlInfoProvider and
        /// type 'Fdt.Dtm.PropertyTypes.ParameterXML') for setting a new bus address and returns it.
        /// The software uses this to simulate a different bus address for the DTM, so that non-standard mechanisms can
        /// work.
        /// If it is not possible to modify the XML (device does not support it), just return an empty string and in this
        /// case network address changing is not possible.
        /// </summary>
        public string GetXmlForSettingNewBusAddress(XmlDocument dtmParameterXml, string stNewBusAddress)
        {
            // The busAddress attribute is changed in the caller's document itself, so the passed
            // XmlDocument holds the new address after a successful call.
            if (dtmParameterXml != null && stNewBusAddress != null)
            {
                try
                {
                    // Uses the same lookup rule as ParseBusAddressFromParameterXml: exactly one
                    // MasterSlaveBus element with a busAddress attribute. Otherwise the empty
                    // string reports that the address cannot be changed.
                    XmlNodeList dpV1NodeList = dtmParameterXml.GetElementsByTagName("MasterSlaveBus");
                    if (dpV1NodeList != null && dpV1NodeList.Count == 1)
                    {
                        XmlAttribute addrAttrib = dpV1NodeList[0].Attributes["busAddress"];
                        if (addrAttrib != null)
                        {
                            addrAttrib.Value = stNewBusAddress;
                            // serialize file
                            return dtmParameterXml.OuterXml;
                        }
                    }
                }
                catch { }
            }

            return string.Empty;
        }

        /// <summary>
        /// Exposes the factory from the most recent GSD parse. CreateProfibusSlaveParameters and
        /// CreateGsdModuleDevice dereference it without a null check.
        /// </summary>
        internal UserPrmDataFactory UsrPrmFactory
        {
            get { return _usrPrmFactory; }
        }

        // ********************************************
        // Creation of Device Description
        // ********************************************
        private string CreateProfibusDevice(MemoryStream stream, DtmInfoEntry info, int nIndex, string stTempPath)
        {
            // The whole build sits in one try block. Any exception, such as nIndex outside
            // DeviceTypes, a missing vendor or malformed DTM XML, ends the method with an empty
            // string and leaves the stream partly written or empty. The description is written to
            // the stream only by the BuildDeviceDescription call near the end.
            try
            {
                // nIndex selects both the device type and, later, the DtmDeviceTypes child that is
                // kept in the embedded DTM information.
                DeviceTypeInfoEntry deviceType = info.DeviceTypes[nIndex];
                int identificationNr = nIndex;   // currently same as deviceType id nr
                if (deviceType.DeviceIdentifications == null) return string.Empty;
                // A type with a single identification always uses entry 0. For example, nIndex 3
                // with one identification reads DeviceIdentifications[0], while nIndex 3 with four
                // identifications reads entry 3.
                if (deviceType.DeviceIdentifications.Length == 1) identificationNr = 0;

                // defines the device(Profibus slave) description XML schema in stream
                IBuilder2 builder = APEnvironment.CreateDeviceDescriptionBuilder();

                // All string, type and file references of this description share the local GSD
                // prefix as their namespace.
                builder.SetStringsNamespace(GsdDeviceDescriptionConverter.PREFIX_LOCAL);
                builder.SetTypesNamespace(GsdDeviceDescriptionConverter.PREFIX_LOCAL);
                builder.SetFilesNamespace(GsdDeviceDescriptionConverter.PREFIX_LOCAL);

                string stGsdFilebasedPath = string.Empty;
                GsdFile gsdFile = null;

                IBuilderDeviceIdentification devid = null;
                string version = string.Empty;
                string id = string.Empty;
                string stCleanFileName = deviceType.Name;
                // Every invalid file-name or path character becomes an underscore. For example,
                // "Dev:A" becomes "Dev_A". The cleaned name is used for the temporary GSD file,
                // the device name string and the fallback identifier.
                foreach (char c in Path.GetInvalidFileNameChars()) { stCleanFileName = stCleanFileName.Replace(c.ToString(), "_"); }
                foreach (char c in Path.GetInvalidPathChars()) { stCleanFileName = stCleanFileName.Replace(c.ToString(), "_"); }

                // Find File-Attribute in the DTM-Catalog-Path
                try
                {
                    // The GSD path is located by plain text search in the FDT XML, not by XML
                    // parsing. A key at position 0 is not accepted because the test is greater
                    // than zero, not greater than or equal.
                    int nDtmPathIdx = deviceType.FDTXml.IndexOf("deviceTypeInformationPath");
                    int nLength = 0;
                    if (nDtmPathIdx > 0)
                    {
                        // This moves past the first quote after the key, and the next quote ends
                        // the value. For example, deviceTypeInformationPath="dev.gsd" yields
                        // dev.gsd. A missing quote makes Substring throw, which the empty catch
                        // turns into an unchanged empty path.
                        nDtmPathIdx += deviceType.FDTXml.Substring(nDtmPathIdx).IndexOf("\"") + 1;
                        nLength = deviceType.FDTXml.Substring(nDtmPathIdx).IndexOf("\"");
                        stGsdFilebasedPath = deviceType.FDTXml.Substring(nDtmPathIdx, nLength);
                    }
                }
                catch { }

                // extract path from deviceTypeInformation <DtmDeviceType> node to use static variant of DTM
                if (!AuthFile.Exists(stGsdFilebasedPath))
                {
                    // When the referenced file does not exist, the GSD text embedded in the
                    // deviceTypeInformation attribute is written to a temporary .gsd file so the
                    // same parsing path can be used.
                    try
                    {
                        XmlDocument xmlFDT = new XmlDocument();
                        // With no resolver, loading the DTM XML does not fetch external DTDs or
                        // entities.
                        xmlFDT.XmlResolver = null;
                        xmlFDT.LoadXml(deviceType.FDTXml);

                        // Exactly one fdt:DtmDeviceType element is required. Otherwise no file is
                        // written, and the GSD-missing branch below runs.
                        XmlNodeList dtmDevTypeNodeList = xmlFDT.GetElementsByTagName("fdt:DtmDeviceType");
                        if (dtmDevTypeNodeList != null && dtmDevTypeNodeList.Count == 1)
                        {
                            XmlAttribute attrFileContent = dtmDevTypeNodeList[0].Attributes["deviceTypeInformation"];
                            if (attrFileContent != null)
                            {
                                // The temporary folder is only created when the caller gave no
                                // path. Otherwise the GSD file is written into stPath, the same
                                // folder the devdesc copy goes to.
                                if (stTempPath == null) stTempPath = GetTempDirectory();

                                // construct path for gsd file
                                stGsdFilebasedPath = stTempPath + "\\" + stCleanFileName + ".gsd";

                                // OpenWrite does not truncate an existing file, so a shorter text
                                // written over a longer one leaves the old tail in place.
                                using (AuthFileStream fileStr = AuthFile.OpenWrite(stGsdFilebasedPath))
                                {
                                    StreamWriter gsdWriter = new StreamWriter(fileStr);
                                    gsdWriter.Write(attrFileContent.Value);
                                    gsdWriter.Close();
                                }
                            }
                        }
                    }
                    catch { }
                }

                // developes own UserPrmDataFactory
                if (AuthFile.Exists(stGsdFilebasedPath))
                {
                    // Any exception while opening, importing or converting the GSD leads to the
                    // catch below, which discards the partial GSD and builds the identification
                    // from DTM data as if no GSD existed.
                    try
                    {
                        Stream gsdStream = AuthFile.OpenRead(stGsdFilebasedPath);
                        gsdFile = new GsdFile(gsdStream, stGsdFilebasedPath, ProfibusFdtHelper.ErrorLogger);
                        gsdFile.Import();
                        gsdStream.Close();
                        // Must be set before CreateProfibusSlaveParameters and
                        // CreateGsdModuleDevice run, because both read the factory through
                        // UsrPrmFactory.
                        _usrPrmFactory = new UserPrmDataFactory(gsdFile, ProfibusFdtHelper.ErrorLogger);
                        
                        // With a GSD, identity and version come from its ident number, file name
                        // and model name. Importing the same GSD twice therefore gives the same
                        // repository identification.
                        id = GsdDeviceDescriptionConverter.BuildDeviceId(gsdFile.IdentNumber, gsdFile.FileName, gsdFile.ModelName);
                        version = GsdDeviceDescriptionConverter.BuildVersionString(gsdFile);
                        devid = builder.CreateDeviceIdentification(33, id, version);
                    }
                    catch 
                    {
                        // Clearing both keeps the later steps on the no-GSD path: only a station
                        // address parameter, and no modules or slots.
                        gsdFile = null;
                        _usrPrmFactory = null;
                        // The fallback identifier joins the device type id, the cleaned name and
                        // the index. For example, type id X, name Dev and index 0 give "X.Dev_0".
                        // The index keeps identifiers apart when several types share an id and
                        // name.
                        id = deviceType.DeviceIdentifications[identificationNr].DeviceTypeId.Value + "." + stCleanFileName + "_" + nIndex.ToString();
                        version = info.Version;
                        devid = builder.CreateDeviceIdentification(33, id, version);
                    };
                }
                else
                {
                    // A missing GSD is only a warning, because a device description is still built
                    // with just the station address parameter.
                    ProfibusMessage msg = new ProfibusMessage("[" + stCleanFileName + "] " + Strings.Error_MissingGsd, Severity.Warning);
                    APEnvironment.MessageStorage.AddMessage(ProfibusMessageCategory.Instance, msg);
                    id = deviceType.DeviceIdentifications[identificationNr].DeviceTypeId.Value + "." + stCleanFileName + "_" + nIndex.ToString(); //nr only because it have to be unique in repository
                    version = info.Version;
                    devid = builder.CreateDeviceIdentification(33, id, version);
                }

                // define device strings
                IBuilderStringRef nameStringref = builder.AddStringRef(ProfibusFdtHelper.LANG_EN, "devicename", stCleanFileName);
                // Only English strings are defined for the device name, description and vendor.
                string longDescription = Strings.ImportedFromDTM + " " + info.Name;
                IBuilderStringRef descriptionStringref = builder.AddStringRef(ProfibusFdtHelper.LANG_EN, "typedevicedescription", longDescription);
                IBuilderStringRef vendornameStringref = builder.AddStringRef(ProfibusFdtHelper.LANG_EN, "vendor", info.Vendor.Name);

                // Device-level icons are always left empty; only module devices get icons.
                IBuilderFileRef iconfileref = null;
                IBuilderFileRef iconfilerefF = null;
                IBuilderFileRef fileref = null;
                if (gsdFile != null)
                {
                    // The GSD file is referenced only when it was parsed. Its file name is the
                    // same value that went into the device identifier.
                    fileref = builder.AddFileRef(string.Empty, "local", GsdDeviceDescriptionConverter.FILEID_NATIVEDESCRIPTION, gsdFile.FileName);
                }

                IBuilderDeviceInfo devinfo = builder.CreateDeviceInfo(nameStringref, descriptionStringref, vendornameStringref, string.Empty, iconfileref, iconfilerefF);

                // The slave device gets one fixed slot adapter, which is passed to the DP slave
                // connector.
                IBuilderDevice2 device = builder.CreateDevice2(false, devid, devinfo);
                IBuilderSlotAdapter slotadapter = device.CreateSlotAdapter(1, false);

                // The file reference is attached under the common DP key only when a GSD exists.
                if (fileref != null) devinfo.AddFileRef(GsdDeviceDescriptionConverter.FILEKEY_COMMON_DP, fileref);
                // The slave side of the device is a child connector with id 1 and host path -1.
                // Module connectors added later use host path 1 to hang beneath it.
                IBuilderConnector3 connector = (IBuilderConnector3)device.AddConnector(ModuleTypeIds.DpSlave, GsdDeviceDescriptionConverter.INTERFACE_COMMON_DP, slotadapter);
                IBuilderStringRef formatNameStringref = builder.AddStringRef(string.Empty, GsdDeviceDescriptionConverter.INTERFACEID_DP, GsdDeviceDescriptionConverter.INTERFACENAME_DP);
                connector.SetInterfaceName(formatNameStringref);
                connector.SetConnectorRole(ConnectorRole.Child);
                connector.SetExplicit(false);
                connector.SetConnectorId(1);
                connector.SetHostPath(-1);

                // single slave editors have to be added to first DeviceConnector
                // (FDT does not define a main DTM or editor concept, so this is only for better visibility in dialogues)
                connector.AddShowEditor("DtmMainEditorPage");
                // The editors are listed on the slave connector in the order they are registered
                // here.
                connector.AddShowEditor("DtmEditorPage");
                connector.AddShowEditor("ParameterEditor");
                connector.AddShowEditor("IOMappingEditor");
                connector.AddShowEditor("DeviceInformation");
                connector.AddShowEditor("StatusPage");
                
                // define parameters for DP-V0
                if (gsdFile != null)
                {
                    // With a GSD, the full slave parameter set is defined from its data and the
                    // user parameter factory.
                    CreateProfibusSlaveParameters(builder, connector, gsdFile);
                }
                else
                {
                    // Without a GSD, the connector gets only a StationAddress parameter with
                    // default 1. GetCurrentBusAddressFromDeviceObject and
                    // SetBusAddressToDeviceObject still rely on that parameter.
                    CreateDeviceAddressParameter(builder, connector);
                }

                // define modular devices and MaxModule dynamic connector
                if (gsdFile != null && gsdFile.Modules.Count > 0)
                {
                    // All module devices and the main module connector share this interface id.
                    // Slot-specific module devices use it with a numeric suffix appended.
                    string stModuleInterface = GsdDeviceDescriptionConverter.BuildModuleInterfaceId(id, version);
                    bool isModularStation = gsdFile.IsModularStation;                    
                    // Collects one fixed adapter per module for non-modular stations, in GSD
                    // module order.
                    ArrayList fixedAdapterList = new ArrayList(gsdFile.Modules.Count);

                    IBuilderFileRef moduleFilerefNormal = null;
                    IBuilderFileRef moduleFilerefFailsafe = null;
                    string stDescription = "Profibus DP module for slave " + gsdFile.ModelName + " imported from " + Path.GetFileName(gsdFile.FileName);
                    IBuilderStringRef descriptionStrRef = builder.AddStringRef(string.Empty, "Module.DeviceDescription", stDescription);
                    
                    // Every GSD module becomes a module device whose id is its position in the
                    // module list. For example, the third module gets id "2".
                    for (int i = 0; i < gsdFile.Modules.Count; ++i)
                    {
                        Module modul = gsdFile.Modules[i];
                        int nIdx = i;

                        string moduleId = CreateGsdModuleDevice(builder, stModuleInterface, gsdFile.Culture, modul, nIdx, descriptionStrRef, 
                            vendornameStringref, ref moduleFilerefFailsafe, ref moduleFilerefNormal, gsdFile);

                        // A non-modular station always carries all its modules, so each module
                        // gets a fixed adapter listing just that module.
                        if (!isModularStation)
                        {
                            IBuilderModule moduleStaticDevice = device.CreateModuleDevice(moduleId);
                            IBuilderModuleList staticModuleList = device.CreateModuleList(moduleStaticDevice);
                            IBuilderFixedAdapter staticAdapter = device.CreateFixedAdapter(staticModuleList);
                            fixedAdapterList.Add(staticAdapter);
                        }
                    }

                    // idA counts slots from 1. It sets the suffix of each slot's interface and
                    // module ids, and after the loop it equals the slot count plus one.
                    int idA = 1;
                    foreach (Slot slot in gsdFile.Slots)
                    {
                        long[] slotModuleNumbers;
                        // A slot either lists allowed module references explicitly, or gives a
                        // range from lMin to lMax inclusive.
                        if (slot.lValues != null)
                        {
                            slotModuleNumbers = slot.lValues;
                        }
                        else
                        {
                            // A range is expanded into its members. For example, lMin 2 and lMax 4
                            // give the array {2, 3, 4}.
                            slotModuleNumbers = new long[slot.lMax - slot.lMin + 1];
                            for (long lSlot = slot.lMin; lSlot <= slot.lMax; lSlot++)
                            {
                                slotModuleNumbers[lSlot - slot.lMin] = lSlot;
                            }
                        }
                        foreach (long lSlotModuleNumber in slotModuleNumbers)
                        {
                            Module module = null;
                            int nSlotModuleNumber = (int)lSlotModuleNumber;
                            // Finds the first module whose Reference equals the slot's module
                            // number. Numbers with no matching module are skipped.
                            for (int i = 0; i < gsdFile.Modules.Count; ++i)
                            {
                                if (gsdFile.Modules[i].Reference == nSlotModuleNumber)
                                {
                                    module = gsdFile.Modules[i];
                                    break;
                                }
                            }
                            // Slot-specific copies use the slot offset idA times 10000 in both the
                            // interface and the module id. For example, in the first slot the
                            // module with reference 5 becomes id "10005" on interface
                            // stModuleInterface plus "10000", so it cannot collide with the plain
                            // module ids built from list positions.
                            if (module != null) CreateGsdModuleDevice(builder, stModuleInterface + (idA * 10000).ToString(), gsdFile.Culture, module, nSlotModuleNumber + idA * 10000, descriptionStrRef, 
                                vendornameStringref, ref moduleFilerefFailsafe, ref moduleFilerefNormal, gsdFile);
                        }

                        // Each slot gets its own single-slot adapter, flagged differently from the
                        // slave's fixed slot adapter, and prefilled with the slot's default
                        // module.
                        IBuilderSlotAdapter slotadapterVar = device.CreateSlotAdapter(1, true);
                        // The default module id uses the same offset as the slot copies. For
                        // example, a default of 5 in slot 2 gives "20005".
                        IBuilderModule moduleModuleSlot = device.CreateModuleDevice((slot.lDefaultModule + idA * 10000).ToString());
                        IBuilderModuleList moduleListSlot = device.CreateModuleList(moduleModuleSlot);
                        slotadapterVar.SetModuleList(moduleListSlot);
                        // The slot connector uses the suffixed interface, so only module devices
                        // built for this slot fit into it.
                        connector = (IBuilderConnector3)device.AddConnector(ModuleTypeIds.DpModuleMaster, stModuleInterface + (idA * 10000).ToString(), slotadapterVar);
                        try
                        {
                            // The slot name with spaces turned into underscores serves as the
                            // string id, and the original name as the text. If that throws, for
                            // example because the slot has no name, the generic DP module
                            // interface name is used.
                            formatNameStringref = builder.AddStringRef(string.Empty, slot.stSlotName.Replace(" ", "_"), slot.stSlotName);
                        }
                        catch
                        {
                            formatNameStringref = builder.AddStringRef(string.Empty, GsdDeviceDescriptionConverter.INTERFACEID_DP_MODULE, GsdDeviceDescriptionConverter.INTERFACENAME_DP_MODULE);
                        }
                        connector.SetInterfaceName(formatNameStringref);
                        connector.SetConnectorRole(ConnectorRole.Parent);
                        connector.SetExplicit(false);
                        // Slot connectors get ids 2, 3 and so on, because the slave connector
                        // already holds id 1.
                        connector.SetConnectorId(idA + 1);
                        connector.SetHostPath(1);
                        IBuilderConnector4 con4 = connector as IBuilderConnector4;
                        // Hiding applies only where the builder supports IBuilderConnector4.
                        if (con4 != null) con4.SetHideInStatusPage(true); //prevent showing module connectors in status page (both allways exist and are associated with each other)
                        idA++;

                    }

                    //define (dynamic) module connector
                    if (isModularStation || fixedAdapterList.Count == 0)
                    {
                        // Modular stations get a variable adapter. Its limit is the GSD maximum
                        // minus the number of slots. For example, MaxModules 8 and two slots leave
                        // idA at 3, giving a maximum of 6.
                        IBuilderVarAdapter adapter = device.CreateVarAdapter();
                        // A GSD maximum smaller than the slot count would produce a negative limit
                        // here.
                        adapter.SetMax((int)(gsdFile.MaxModules - idA + 1));
                        connector = (IBuilderConnector3)device.AddConnector(ModuleTypeIds.DpModuleMaster, stModuleInterface, adapter);
                    }
                    else
                    {
                        // The first fixed adapter is passed when the connector is created, and the
                        // rest are appended in order. Together they cover every module once.
                        connector = (IBuilderConnector3)device.AddConnector(ModuleTypeIds.DpModuleMaster, stModuleInterface, (IBuilderFixedAdapter)fixedAdapterList[0]);
                        fixedAdapterList.RemoveAt(0);
                        foreach (IBuilderFixedAdapter fixedAdapter in fixedAdapterList)
                        {
                            connector.AddAdapter(fixedAdapter);
                        }
                    }
                    formatNameStringref = builder.AddStringRef(string.Empty, GsdDeviceDescriptionConverter.INTERFACEID_DP_MODULE, GsdDeviceDescriptionConverter.INTERFACENAME_DP_MODULE);
                    connector.SetInterfaceName(formatNameStringref);
                    connector.SetConnectorRole(ConnectorRole.Parent);
                    connector.SetExplicit(false);
                    // The main module connector takes the id after the last slot connector. With
                    // two slots, the slot connectors use 2 and 3 and this connector uses 4.
                    connector.SetConnectorId(idA + 1);
                    connector.SetHostPath(1);

                    //prevent showing module connectors in status page (both allways exist and are associated with each other)
                    IBuilderConnector4 moduleCon4 = connector as IBuilderConnector4;
                    if (moduleCon4 != null) moduleCon4.SetHideInStatusPage(true);
                }

                // define DTM properties
                device.AddFunctionalAttribute("dtmName", info.Name);
                // The DTM attributes are stored as plain strings. The boolean-like flags are
                // written as the literal values "TRUE" and "FALSE".
                device.AddFunctionalAttribute("dtmVersion", info.Version);
                device.AddFunctionalAttribute("dtmVendor", info.Vendor.Name);
                device.AddFunctionalAttribute("dtmType", deviceType.Type.Type);
                device.AddFunctionalAttribute("dtmProgID", info.ProgId);
                device.AddFunctionalAttribute("supportedFdtVersion", info.FdtVersion.ToString());
                device.AddFunctionalAttribute("ignoreDtmProcessChannels", "FALSE");
                device.AddFunctionalAttribute("dtmAllowRename", "TRUE");
                device.AddFunctionalAttribute("dtmAllowLazyAddingRemoving", "FALSE");

                // add gateway DTMs as child devices
                if (deviceType.DTMType == DtmCategory.Gateway)
                {
                    // Gateway child connectors are numbered from 2, independent of the slot and
                    // module connector ids assigned above.
                    int idB = 2;
                    foreach (ProtocolEntry protocolEntry in deviceType.SupportedProtocols)
                    {
                        IBuilderVarAdapter adapterN = device.CreateVarAdapter();
                        // One parent connector with a variable adapter is added per protocol the
                        // device type supports, with interface "Common.DTM." followed by the
                        // protocol id.
                        connector = (IBuilderConnector3)device.AddConnector(ProfibusFdtHelper.DTM_PARENT_CONNECTOR_ID, "Common.DTM." + protocolEntry.ProtocolId, adapterN);
                        connector.SetConnectorRole(ConnectorRole.Parent);
                        connector.SetExplicit(false);
                        connector.SetConnectorId(idB++);
                    }
                }

                // DTM information xml file (new xml writter uses UTF-8 and loses encoding specified in "fdt.xml")
                StringWriter stringWriter = new StringWriter();
                // The DTM information is wrapped in an FDT root element whose namespace attributes
                // are written by hand, so the raw DTM XML can be nested inside DtmInfo.
                XmlTextWriter writer = new XmlTextWriter(stringWriter);
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                {
                    writer.WriteStartElement("FDT");
                    writer.WriteAttributeString("xmlns", "x-schema:DTMInformationSchema.xml");
                    writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
                    writer.WriteAttributeString("xmlns:fdtappid", "x-schema:FDTApplicationIdSchema.xml");
                    {
                        writer.WriteStartElement("DtmInfo");
                        // WriteRaw copies the DTM XML without checking it. Malformed text shows up
                        // only when LoadXml parses it below, and that exception ends the whole
                        // build with an empty result.
                        writer.WriteRaw(info.FdtXml);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndDocument();

                // use XmlWriter for keeping encoding in saved xml
                StringWriter stringWriter3 = new StringWriter();
                XmlTextWriter writer3 = new XmlTextWriter(stringWriter3);
                writer3.Formatting = Formatting.Indented;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // Reloading the written text into a document allows device-type nodes to be
                // removed before it is serialized again.
                xmlDoc.LoadXml(stringWriter.ToString());

                // remove unnecessary nodes (usually only one node will be available, but can be more)
                XmlNodeList devTypesList = xmlDoc.GetElementsByTagName("DtmDeviceTypes");
                // Only the first DtmDeviceTypes element is trimmed, and only when it has more than
                // one child.
                if (devTypesList != null && devTypesList[0].ChildNodes.Count > 1)
                {
                    XmlNode nextNode = devTypesList[0].LastChild;
                    // Walks the children from last to first while holding the previous sibling, so
                    // removing a node does not disturb the walk. Every child whose position
                    // differs from nIndex is removed. For example, three children with nIndex 1
                    // keep only the middle one.
                    for (int i = devTypesList[0].ChildNodes.Count - 1; i > -1; i--)
                    {
                        if (i != nIndex && nextNode != null)
                        {
                            XmlNode removeNode = nextNode;
                            nextNode = nextNode.PreviousSibling;
                            devTypesList[0].RemoveChild(removeNode);
                        }
                        else
                        {
                            nextNode = nextNode.PreviousSibling;
                        }
                    }
                }

                // Writing the document through the XmlTextWriter keeps the encoding named in the
                // declaration, as the comment above says.
                xmlDoc.WriteTo(writer3);
                // The XML is wrapped in a CDATA section so it is stored as the text of a single
                // attribute value rather than as nested description markup.
                string stXml = "<![CDATA[" + stringWriter3.ToString() + "]]>";
                device.AddFunctionalAttribute("dtmDeviceTypeInfo", stXml);
               
                // build and save xml file
                builder.BuildDeviceDescription(stream);
                if (stGsdFilebasedPath != string.Empty)
                {
                    // Returns the folder part of the GSD path, whether it came from the DTM
                    // catalog or from the temporary copy. For example, a path ending in "\dev.gsd"
                    // returns everything before that final backslash. A path with no backslash
                    // makes Substring throw, and the catch returns the empty string.
                    return stGsdFilebasedPath.Substring(0, stGsdFilebasedPath.LastIndexOf("\\"));
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Builds a per-product FdtTemporaryFiles folder under the user's temp path and creates it
        /// when missing. If that fails, it falls back to a fixed folder at the drive root and tries
        /// to create it. The fallback path is returned even when creating it fails.
        /// </summary>
        private string GetTempDirectory()
        {
            string stReturn = null;
            try
            {
                stReturn = Path.GetTempPath();
                stReturn = Path.Combine(stReturn, APEnvironment.Engine.OEMCustomization.ProductPathComponent);
                stReturn = Path.Combine(stReturn, "FdtTemporaryFiles");
                if (!Directory.Exists(stReturn)) Directory.CreateDirectory(stReturn);
                return stReturn;
            }
            catch {}

            // if this does not work, to use the %temp% with sub directory is not possible, try to use root directory
            stReturn = "C:\\TempGsdFiles";
            if (!Directory.Exists(stReturn))
            {
                try
                {
                    Directory.CreateDirectory(stReturn);
                }
                catch {}
            }
            return stReturn;
        }

        /// <summary>
        /// Defines one module device for the builder and returns its id. The two ref icon
        /// parameters are shared across all modules of one CreateProfibusDevice call, so each icon
        /// file is created and referenced once and then reused.
        /// </summary>
        private string CreateGsdModuleDevice(IBuilder builder, string stInterface, string stCulture, Module module, int idx, IBuilderStringRef stringrefDescription,
            IBuilderStringRef stringrefVendorName, ref IBuilderFileRef filerefIcon, ref IBuilderFileRef filerefIconF, GsdFile gsdFile)
        {
            // The decimal form of idx becomes the module id. Callers pass either the module's list
            // position or a slot-offset reference such as 10005.
            string id = idx.ToString("d");
            // bUsrData holds the factory's GetModuleFPrmData result, and bFailSafeUsrData the
            // GetModuleUsrPrmData result. Only bUsrData is read below, where non-null selects the
            // PBF icon and category 101036.
            byte[] bUsrData = UsrPrmFactory.GetModuleFPrmData(module);
            byte[] bFailSafeUsrData = UsrPrmFactory.GetModuleUsrPrmData(module);

            IBuilderStringRef stringrefInstance = builder.AddStringRef(string.Empty, id + ".ModelName", module.Name);
            IBuilderFileRef fileref = null;
            // The icon choice and the category below both use the same non-null test.
            if (bUsrData != null)
            {
                // The first module that needs this icon creates the icon file and builder
                // reference. Later calls reuse it through the ref parameter.
                if (filerefIconF == null)
                {
                    string iconPathF = GsdDeviceDescriptionConverter.CreateDeviceIconFile(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(),
                        "PELTELOR.ElreVia.DeviceEditorProfibus.Resources.PBFModuleSmall.ico"), "PBFModuleSmall.ico");
                    filerefIconF = GsdDeviceDescriptionConverter.BuildDeviceIcon(builder, iconPathF, true, true);
                }
                fileref = filerefIconF;
            }
            else
            {
                if (filerefIcon == null)
                {
                    string iconPath = GsdDeviceDescriptionConverter.CreateDeviceIconFile(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(),
                        "PELTELOR.ElreVia.DeviceEditorProfibus.Resources.PBModuleSmall.ico"), "PBModuleSmall.ico");
                    filerefIcon = GsdDeviceDescriptionConverter.BuildDeviceIcon(builder, iconPath, true, false);
                }
                fileref = filerefIcon;
            }
            // The module's name, the shared description and vendor strings, and the GSD order
            // number make up the module info. The chosen icon is passed as the last file argument.
            IBuilderDeviceInfo devinfo = builder.CreateDeviceInfo(stringrefInstance, stringrefDescription, stringrefVendorName, gsdFile.OrderNumber, null, fileref);
            //also DP Slave modules does have only one file currently. so use the same file as for slave device level
            IBuilderFileRef filerefNative;
            if (bUsrData != null)
            {
                devinfo.AddCategory(101036);
            }
            else
            {
                devinfo.AddCategory(36);
            }
            // Module devices reference the same GSD file as the slave device under the common DP
            // key.
            filerefNative = builder.AddFileRef(string.Empty, "local", GsdDeviceDescriptionConverter.FILEID_NATIVEDESCRIPTION, gsdFile.FileName);

            devinfo.AddFileRef(GsdDeviceDescriptionConverter.FILEKEY_COMMON_DP, filerefNative);

            // define module instance
            IBuilderModuleDevice moduleinstance = builder.AddModuleDevice(id, devinfo);
            IBuilderSlotAdapter slotadapter = moduleinstance.CreateSlotAdapter(1, false);
            // The module's child connector uses the interface given by the caller, which ties it
            // to either the main module connector or one slot connector.
            IBuilderConnector connector = moduleinstance.AddConnector(ModuleTypeIds.DpModuleSlave, stInterface, slotadapter);

            IBuilderStringRef formatNameStringref = builder.AddStringRef(string.Empty,
                GsdDeviceDescriptionConverter.INTERFACEID_DP_MODULE, GsdDeviceDescriptionConverter.INTERFACENAME_DP_MODULE);
            connector.SetInterfaceName(formatNameStringref);
            connector.SetConnectorRole(ConnectorRole.Child);
            connector.SetExplicit(false);
            connector.SetConnectorId(1);
            connector.SetHostPath(-1);

            byte[] bConfig = module.Config;
            int nConfLen = 0;
            if (bConfig != null)
                nConfLen = bConfig.Length;
            // ConfigData is defined only for modules with at least one configuration byte. Its
            // type is a byte array of exactly that length, holding the configuration bytes as its
            // read-only default.
            if (nConfLen > 0)
            {
                string cfgDataType = StdTypes.BuildArrayType(BaseTypes.Byte, nConfLen);
                IBuilderValueType cfgTypedefRef = builder.CreateValueType(cfgDataType);
                if (bConfig == null)
                    cfgTypedefRef.SetDefaultValue(string.Empty);
                else
                    cfgTypedefRef.SetDefaultValue(ParameterUtil.ByteArrayToByteString(bConfig));

                // The configuration bytes are a download parameter, so they go to the device, but
                // the user cannot edit them.
                IBuilderParameter cfgParam = GsdDeviceDescriptionConverter.AddModuleParameter(builder, connector, ModuleParams.ConfigData, cfgDataType, cfgTypedefRef);
                GsdDeviceDescriptionConverter.SetDownloadParameter(cfgParam, AccessRight.ReadOnly);
            }

            // The module's GSD index is kept as a parameter that is never downloaded.
            IBuilderValueType typedefRef = builder.CreateValueType(ModuleParams.ModuleIndex.Type);
            typedefRef.SetDefaultValue(module.Index.ToString("d"));
            GsdDeviceDescriptionConverter.SetNoDownloadParameter(GsdDeviceDescriptionConverter.AddModuleParameter(builder, connector, ModuleParams.ModuleIndex, typedefRef));

            typedefRef = builder.CreateValueType(ModuleParams.SymbolicValues.Type);
            // bool.ToString gives "True" or "False", so the stored default is "TRUE" or "FALSE".
            // The parameter is neither downloaded nor accessible.
            typedefRef.SetDefaultValue(module.HasExtUserPrmData.ToString().ToUpperInvariant());
            GsdDeviceDescriptionConverter.SetNoDownloadParameter(GsdDeviceDescriptionConverter.AddModuleParameter(builder, connector, ModuleParams.SymbolicValues, typedefRef), AccessRight.NoAccess);

            // The caller uses this id as the module device id for fixed adapters, so it must match
            // the id registered above.
            return id;
        }

        /// <summary>
        /// Used only when no GSD could be parsed. The device then has a downloadable StationAddress
        /// parameter with default 1 and nothing else.
        /// </summary>
        private void CreateDeviceAddressParameter(IBuilder2 builder, IBuilderConnector connector)
        {
            IBuilderValueType typedefRef = builder.CreateValueType(SlaveParams.StationAddress.Type);
            typedefRef.SetDefaultValue("1");
            GsdDeviceDescriptionConverter.SetDownloadParameter(GsdDeviceDescriptionConverter.AddParameter(builder, connector, SlaveParams.StationAddress, typedefRef));
        }

        /// <summary>
        /// Builds a struct type for the user parameter data and returns its name, or null when both
        /// arrays are null or empty. The name encodes both lengths. For example, 5 user bytes and
        /// no F bytes give a struct with a single 5-byte userParameter component.
        /// </summary>
        private string AddUsrPrmDataType(IBuilder builder, byte[] data, byte[] dataF)
        {
            int nUsrDataLen = 0;
            if (data != null)
                nUsrDataLen = data.Length;

            int nFDataLen = 0;
            if (dataF != null)
                nFDataLen = dataF.Length;

            string returnName = null;
            // A null array and an empty array count the same, as length 0.
            if (nUsrDataLen > 0 || nFDataLen > 0)
            {
                returnName = GsdDeviceDescriptionConverter.BuildUsrPrmDataType(SlavePrmDataComponents.userPrmData.Type, nUsrDataLen, nFDataLen);
                IBuilderStructType structTypedef = builder.AddStructType(returnName);

                // Each part is added only when it has data, so the struct never holds a
                // zero-length array component.
                if (nUsrDataLen > 0) {
                    string userDataPrmType = StdTypes.BuildArrayType(BaseTypes.Byte, nUsrDataLen); 
                    GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, UsrPrmDataComponents.userParameter, userDataPrmType);
                }
                if (nFDataLen > 0)
                {
                    string fDataPrmType = StdTypes.BuildArrayType(BaseTypes.Byte, nFDataLen); 
                    GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, UsrPrmDataComponents.FParameter, fDataPrmType);
                }
            }

            return returnName;
        }

        /// <summary>
        /// Defines the full slave parameter set from the parsed GSD in a fixed order: input and
        /// output counts, SlavePrmData, StationAddress, SlavePrmSet and, when the builder supports
        /// it, the diagnosis types and parameters. UsrPrmFactory must already be set, which
        /// CreateProfibusDevice ensures by calling this only after a successful GSD parse.
        /// </summary>
        private void CreateProfibusSlaveParameters(IBuilder2 builder, IBuilderConnector connector, GsdFile gsdFile)
        {
            // Both data sets come from the factory built from this GSD. They determine both the
            // UserPrmData struct type and its default value, so the type and the default agree in
            // length.
            byte[] failsafeUsrPrmData = UsrPrmFactory.GetFPrmData();
            byte[] usrPrmData = UsrPrmFactory.GetUsrPrmData();

            // identification
            IBuilderValueType typedefRef = builder.CreateValueType(SlaveParams.NumberOfInputs.Type);
            typedefRef.SetDefaultValue("0");
            GsdDeviceDescriptionConverter.SetDownloadParameter(GsdDeviceDescriptionConverter.AddParameter(builder, connector, SlaveParams.NumberOfInputs, typedefRef), AccessRight.ReadOnly);

            typedefRef = builder.CreateValueType(MasterParams.NumberOfOutputs.Type);
            typedefRef.SetDefaultValue("0");
            GsdDeviceDescriptionConverter.SetDownloadParameter(GsdDeviceDescriptionConverter.AddParameter(builder, connector, SlaveParams.NumberOfOutputs, typedefRef), AccessRight.ReadOnly);

            // build UserPrmData type
            string userPrmType = AddUsrPrmDataType(builder, usrPrmData, failsafeUsrPrmData);

            // type definition for SlavePrmData
            IBuilderStructType structTypedef = builder.AddStructType(SlaveParams.SlavePrmData.Type);
            // The fixed SlavePrmData components are added in this order before the optional user
            // parameter data.
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmDataComponents.stationStatus);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmDataComponents.wdFact1);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmDataComponents.wdFact2);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmDataComponents.minTsdr);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmDataComponents.identNumber);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmDataComponents.group);

            // optional
            if (userPrmType != null)
                GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmDataComponents.userPrmData, userPrmType);

            // type definition parameters for SlavePrmData
            typedefRef = BuildSlavePrmDataDefault(builder, usrPrmData, failsafeUsrPrmData, gsdFile);
            // The default value is built from the same arrays as the type, so the userPrmData
            // element appears in the default only when BuildUsrPrmDataDefault returns a value.
            GsdDeviceDescriptionConverter.SetDownloadParameter(GsdDeviceDescriptionConverter.AddParameter(builder, connector, SlaveParams.SlavePrmData, typedefRef));

            // The bus-address members of this class read and write this parameter, with default 1.
            typedefRef = builder.CreateValueType(SlaveParams.StationAddress.Type);
            typedefRef.SetDefaultValue("1");
            GsdDeviceDescriptionConverter.SetDownloadParameter(GsdDeviceDescriptionConverter.AddParameter(builder, connector, SlaveParams.StationAddress, typedefRef));

            // type definition for SlavePrmSet
            structTypedef = builder.AddStructType(SlaveParams.SlavePrmSet.Type);
            // SlavePrmSet components are defined in this order. The defaults from
            // BuildeSlavePrmSetDefault set values only for the components taken from the GSD.
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmComponents.slFlag);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmComponents.slaveType);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmComponents.maxDiagDataLen);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmComponents.maxAlarmLen);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmComponents.maxChannelDataLen);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmComponents.diagUpdDelay);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmComponents.alarmMode);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmComponents.addSlFlag);
            GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlavePrmComponents.reserved);

            // SlavePrmSet is downloaded with the default access rights of SetDownloadParameter.
            typedefRef = BuildeSlavePrmSetDefault(builder, gsdFile);
            IBuilderParameter paramSlavePrmSet = GsdDeviceDescriptionConverter.AddParameter(builder, connector, SlaveParams.SlavePrmSet, typedefRef);
            GsdDeviceDescriptionConverter.SetDownloadParameter(paramSlavePrmSet);

            // SlavePrmSet includes bit masks that are flagged as enumeration types (have to be added to master device, where the node is)
            if (paramSlavePrmSet is IBuilderParameter2)
            {
                // Each status bit of the two diagnosis bytes gets an enum type with a false and a
                // true value, in lowercase. These types are defined before the bitfields below
                // refer to them by type name.
                IBuilderEnumType enumTypdef = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit0.Type, SlaveDiatStatus1Bit0Enums.Status1Bit0_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit0_0", SlaveDiatStatus1Bit0Enums.Status1Bit0_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit0_1", SlaveDiatStatus1Bit0Enums.Status1Bit0_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit1.Type, SlaveDiatStatus1Bit1Enums.Status1Bit1_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit1_0", SlaveDiatStatus1Bit1Enums.Status1Bit1_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit1_1", SlaveDiatStatus1Bit1Enums.Status1Bit1_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit2.Type, SlaveDiatStatus1Bit2Enums.Status1Bit2_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit2_0", SlaveDiatStatus1Bit2Enums.Status1Bit2_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit2_1", SlaveDiatStatus1Bit2Enums.Status1Bit2_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit3.Type, SlaveDiatStatus1Bit3Enums.Status1Bit3_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit3_0", SlaveDiatStatus1Bit3Enums.Status1Bit3_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit3_1", SlaveDiatStatus1Bit3Enums.Status1Bit3_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit4.Type, SlaveDiatStatus1Bit4Enums.Status1Bit4_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit4_0", SlaveDiatStatus1Bit4Enums.Status1Bit4_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit4_1", SlaveDiatStatus1Bit4Enums.Status1Bit4_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit5.Type, SlaveDiatStatus1Bit5Enums.Status1Bit5_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit5_0", SlaveDiatStatus1Bit5Enums.Status1Bit5_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit5_1", SlaveDiatStatus1Bit5Enums.Status1Bit5_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit6.Type, SlaveDiatStatus1Bit6Enums.Status1Bit6_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit6_0", SlaveDiatStatus1Bit6Enums.Status1Bit6_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit6_1", SlaveDiatStatus1Bit6Enums.Status1Bit6_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus1Components.Status1_Bit7.Type, SlaveDiatStatus1Bit7Enums.Status1Bit7_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit7_0", SlaveDiatStatus1Bit7Enums.Status1Bit7_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status1Bit7_1", SlaveDiatStatus1Bit7Enums.Status1Bit7_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit0.Type, SlaveDiatStatus2Bit0Enums.Status2Bit0_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit0_0", SlaveDiatStatus2Bit0Enums.Status2Bit0_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit0_1", SlaveDiatStatus2Bit0Enums.Status2Bit0_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit1.Type, SlaveDiatStatus2Bit1Enums.Status2Bit1_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit1_0", SlaveDiatStatus2Bit1Enums.Status2Bit1_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit1_1", SlaveDiatStatus2Bit1Enums.Status2Bit1_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit2.Type, SlaveDiatStatus2Bit2Enums.Status2Bit2_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit2_0", SlaveDiatStatus2Bit2Enums.Status2Bit2_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit2_1", SlaveDiatStatus2Bit2Enums.Status2Bit2_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit3.Type, SlaveDiatStatus2Bit3Enums.Status2Bit3_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit3_0", SlaveDiatStatus2Bit3Enums.Status2Bit3_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit3_1", SlaveDiatStatus2Bit3Enums.Status2Bit3_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit4.Type, SlaveDiatStatus2Bit4Enums.Status2Bit4_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit4_0", SlaveDiatStatus2Bit4Enums.Status2Bit4_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit4_1", SlaveDiatStatus2Bit4Enums.Status2Bit4_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit5.Type, SlaveDiatStatus2Bit5Enums.Status2Bit5_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit5_0", SlaveDiatStatus2Bit5Enums.Status2Bit5_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit5_1", SlaveDiatStatus2Bit5Enums.Status2Bit5_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit6.Type, SlaveDiatStatus2Bit6Enums.Status2Bit6_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit6_0", SlaveDiatStatus2Bit6Enums.Status2Bit6_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit6_1", SlaveDiatStatus2Bit6Enums.Status2Bit6_1, bool.TrueString.ToLower());
                enumTypdef = builder.AddEnumType(SlaveDiagStatus2Components.Status2_Bit7.Type, SlaveDiatStatus2Bit7Enums.Status2Bit7_1.Type);
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit7_0", SlaveDiatStatus2Bit7Enums.Status2Bit7_0, bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddEnum(builder, enumTypdef, "Status2Bit7_1", SlaveDiatStatus2Bit7Enums.Status2Bit7_1, bool.TrueString.ToLower());

                // DP Slave parameters: SlaveDiag
                IBuilderBitfieldType bitfieldTypedef = builder.AddBitfieldType(SlaveDiagStatus.Status1.Name, SlaveDiagStatus.Status1.Type);
                // Every bit of both status bytes defaults to "false", matching the lowercase enum
                // values defined above.
                IBuilderValueType valueTypdef = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit0.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus1Components.Status1_Bit0);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit1.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus1Components.Status1_Bit1);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit2.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus1Components.Status1_Bit2);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit3.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus1Components.Status1_Bit3);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit4.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus1Components.Status1_Bit4);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit5.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus1Components.Status1_Bit5);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit6.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus1Components.Status1_Bit6);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus1Components.Status1_Bit7.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus1Components.Status1_Bit7);
                bitfieldTypedef = builder.AddBitfieldType(SlaveDiagStatus.Status2.Name, SlaveDiagStatus.Status2.Type);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit0.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus2Components.Status2_Bit0);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit1.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus2Components.Status2_Bit1);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit2.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus2Components.Status2_Bit2);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit3.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus2Components.Status2_Bit3);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit4.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus2Components.Status2_Bit4);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit5.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus2Components.Status2_Bit5);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit6.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus2Components.Status2_Bit6);
                valueTypdef = builder.CreateValueType(SlaveDiagStatus2Components.Status2_Bit7.Type);
                valueTypdef.SetDefaultValue(bool.FalseString.ToLower());
                GsdDeviceDescriptionConverter.AddComponent(builder, bitfieldTypedef, valueTypdef, SlaveDiagStatus2Components.Status2_Bit7);
                int nExtDiagLen;
                // The length of the extended diagnosis is derived from the GSD's maximum diagnosis
                // length. A length of 0 comes with a null type.
                string dataType = GetExtDiagType(gsdFile,out nExtDiagLen);
                structTypedef = builder.AddStructType(SlaveParams.SlaveDiag.Type);
                GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlaveDiagComponents.Status1);
                GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlaveDiagComponents.Status2);
                IBuilderComponent component = GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlaveDiagComponents.Status3);
                // Status3 is the only diagnosis component given an explanatory string.
                IBuilderStringRef descStngRef = builder.AddStringRef(string.Empty, "Status3.Bit78", "If Bit 7 set then extended diagnosis overflow");
                component.SetDescription(descStngRef);
                GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlaveDiagComponents.MasterAddress);
                GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlaveDiagComponents.IdentNumberHigh);
                GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlaveDiagComponents.IdentNumberLow);
                // The ExtDiagLen and ExtDiag components exist only when there are extended
                // diagnosis bytes. The default from BuildeSlaveDiagDefault is built for the same
                // length.
                if (nExtDiagLen > 0)
                {
                    GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlaveDiagComponents.ExtDiagLen);
                    GsdDeviceDescriptionConverter.AddComponent(builder, structTypedef, SlaveDiagComponents.ExtDiag, dataType);
                }
                typedefRef = GsdDeviceDescriptionConverter.BuildeSlaveDiagDefault(builder, nExtDiagLen);
                // SlaveDiag is a read-only multi-value diagnosis parameter.
                GsdDeviceDescriptionConverter.SetDiagParameter(GsdDeviceDescriptionConverter.AddParameter(builder, connector, SlaveParams.SlaveDiag, typedefRef), DiagType.MultiValue, AccessRight.ReadOnly, AccessRight.ReadOnly);
                typedefRef = builder.CreateValueType(SlaveParams.SlaveDiagAcknowledge.Type);
                typedefRef.SetDefaultValue("0");
                // The acknowledge parameter defaults to 0 and is a command. Its second access
                // right is read-write, while SlaveDiag's is read-only.
                GsdDeviceDescriptionConverter.SetDiagParameter(GsdDeviceDescriptionConverter.AddParameter(builder, connector, SlaveParams.SlaveDiagAcknowledge, typedefRef), DiagType.Command, AccessRight.ReadOnly, AccessRight.ReadWrite);
            }
        }

        /// <summary>
        /// Builds the SlavePrmData default. The numeric values are fixed, and only the ident number
        /// and the user parameter data come from the GSD and the factory arrays. The group
        /// component is given no element value here.
        /// </summary>
        internal static IBuilderValueType BuildSlavePrmDataDefault(IBuilder builder, byte[] data, byte[] dataF, GsdFile gsdFile)
        {
            IBuilderValueType returnRefVal = builder.CreateValueType(SlaveParams.SlavePrmData.Type);

            // The station status default is the fixed value 136, written in decimal.
            int stationStatus = 136;
            returnRefVal.AddElementValue(SlavePrmDataComponents.stationStatus.Name, stationStatus.ToString("d"));

            // Both watchdog factors default to 10, and the minimum station delay to 11.
            returnRefVal.AddElementValue(SlavePrmDataComponents.wdFact1.Name, "10");
            returnRefVal.AddElementValue(SlavePrmDataComponents.wdFact2.Name, "10");
            returnRefVal.AddElementValue(SlavePrmDataComponents.minTsdr.Name, "11");
            // The GSD ident number is converted to a two-byte value and stored as a byte string.
            returnRefVal.AddElementValue(SlavePrmDataComponents.identNumber.Name, ParameterUtil.ByteArrayToByteString(ParameterUtil.BuildMotorolaValue(gsdFile.IdentNumber, 2)));
            // The user parameter element is added only when a default could be built from the two
            // arrays. This mirrors the optional userPrmData component in the struct type.
            IBuilderValueType userPrmdataDefault = GsdDeviceDescriptionConverter.BuildUsrPrmDataDefault(builder, data, dataF);
            if (userPrmdataDefault != null)
                returnRefVal.AddElementValue(SlavePrmDataComponents.userPrmData.Name, userPrmdataDefault);

            return returnRefVal;
        }
        
        /// <summary>
        /// Fills the SlavePrmSet default from the GSD. addSlFlag and reserved get no element value
        /// here.
        /// </summary>
        private IBuilderValueType BuildeSlavePrmSetDefault(IBuilder builder, GsdFile gsdFile)
        {
            IBuilderValueType returnValue = builder.CreateValueType(SlaveParams.SlavePrmSet.Type);
            // The slave flags byte is written in decimal, computed from the GSD's DP-V1 and
            // fail-safe properties.
            returnValue.AddElementValue(SlavePrmComponents.slFlag.Name, BuildSlFlagsDefault(gsdFile).ToString("d"));
            returnValue.AddElementValue(SlavePrmComponents.slaveType.Name, gsdFile.SlaveType);
            returnValue.AddElementValue(SlavePrmComponents.maxDiagDataLen.Name, gsdFile.MaxDiagLen.ToString("d"));
            returnValue.AddElementValue(SlavePrmComponents.maxAlarmLen.Name, gsdFile.MaxAlarmLen.ToString("d"));
            returnValue.AddElementValue(SlavePrmComponents.maxChannelDataLen.Name, gsdFile.MaxChannelDataLength.ToString("d"));
            returnValue.AddElementValue(SlavePrmComponents.diagUpdDelay.Name, gsdFile.DiagUpdDelay.ToString("d"));
            returnValue.AddElementValue(SlavePrmComponents.alarmMode.Name, gsdFile.AlarmMode.ToString("d"));
            return returnValue;
        }

        /// <summary>
        /// Starts from Active and ORs in a flag for each GSD capability. For example, a DP-V1 slave
        /// with DP-V1 data types that is not fail-safe gives Active, DPV1_Data_Types and
        /// DPV1_Supported. The cast to byte keeps the low eight bits of the combined flags.
        /// </summary>
        private byte BuildSlFlagsDefault(GsdFile gsdFile)
        {
            SlFlagType slflags = SlFlagType.Active;

            if (gsdFile.Dpv1DataTypes)
                slflags = slflags | SlFlagType.DPV1_Data_Types;

            if (gsdFile.IsDPV1Slave)
                slflags = slflags | SlFlagType.DPV1_Supported;

            if (gsdFile.FailSafe)
                slflags = slflags | SlFlagType.Fail_Safe;

            // The byte is what BuildeSlavePrmSetDefault formats as the slFlag value.
            return (byte)slflags;
        }

        /// <summary>
        /// Returns the extended diagnosis length through nExtDiagLen and a matching byte array type
        /// name, or null when there are no extended bytes. For example, MaxDiagLen 20 gives 14
        /// bytes and a 14-byte array type.
        /// </summary>
        private string GetExtDiagType(GsdFile gsdFile, out int nExtDiagLen)
        {
            //part of maxDiagDataLen = 6, so get the rest of diagnosis in general diagnosis
            nExtDiagLen = (int)gsdFile.MaxDiagLen - 6;
            // A maximum of 6 or less leaves no room for extended diagnosis. The result then
            // depends on whether the GSD declared a maximum at all.
            if (nExtDiagLen <= 0)
            {
                if (gsdFile.HasMaxDiagLen)
                {
                    nExtDiagLen = 0;
                }
                else
                {
                    // A GSD without a declared maximum gets a fixed extended length of 238 bytes,
                    // not zero.
                    nExtDiagLen = 238;
                }
            }
			// A positive length gives a byte array type of that size. Otherwise null is returned,
			// and the caller's test on nExtDiagLen skips the ExtDiag components.
			if (nExtDiagLen > 0)
            	return StdTypes.BuildArrayType(BaseTypes.Byte, nExtDiagLen);
            else
				return null;
        }
   }

}
