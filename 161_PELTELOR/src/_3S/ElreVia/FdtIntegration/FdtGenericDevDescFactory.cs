/*
 * Builds a generic device description for one device type of an FDT DTM catalog entry, imports it
 * into the device repository, and supplies the converter used to re-import such descriptions.
 * AddDtmToDeviceRepository passes catalog entries to CreateGenericDtmDevice. That method fills a
 * description builder with identification, strings, icon and image files, per-protocol connectors
 * and functional attributes. It then builds the description into a memory stream, imports the
 * stream into the first repository source and optionally writes a copy to a folder. Most
 * bus-address members return fixed answers, and only SetBusAddressToDeviceObject writes a value,
 * into an existing bus address parameter. Create hands out a new FdtDeviceDescriptionConverter on
 * each call.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// Class FdtGenericDevDescFactory.
    /// Implements the <see cref="PELTELOR.ElreVia.FdtCommunicationManager.IFdtCreateDevDescFactory3" />
    /// Implements the <see cref="PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverterFactory" />
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.FdtCommunicationManager.IFdtCreateDevDescFactory3" />
    /// <seealso cref="PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverterFactory" />
    [TypeGuid("{A0076751-EC72-4188-BBBD-2A4970D56D37}")]
    class FdtGenericDevDescFactory : IFdtCreateDevDescFactory3, IFdtCreateDevDescFactory2, IFdtCreateDevDescFactory, IDeviceDescriptionConverterFactory
    {
        /// <summary>
        /// Gets the prefix local.
        /// </summary>
        static readonly string PREFIX_LOCAL = "local";
        /// <summary>
        /// Namespace prefix given to the builder for types, while PREFIX_LOCAL serves both strings
        /// and files; all three namespaces are set before any identification, string or file is
        /// added.
        /// </summary>
        static readonly string PREFIX_LOCAL_TYPES = "localTypes";
        /// <summary>
        /// The language en
        /// </summary>
        public static readonly string LANG_EN = "en-en";

        #region IFdtCreateDevDescFactory3 Members

        /// <summary>
        /// Gets the get bus category.
        /// </summary>
        /// <value>The get bus category.</value>
        public Guid GetBusCategory
        {
            // Returns the generic FDT UUID constant as this factory's bus category.
            get { return FdtConstants.FDTUUID_GENERIC; }
        }

        /// <summary>
        /// Gets the xml for setting new bus address.
        /// </summary>
        /// <param name="dtmParameterXml">The DTM parameter XML.</param>
        /// <param name="stNewBusAddress">The st new bus address.</param>
        /// <returns>System.String.</returns>
        public string GetXmlForSettingNewBusAddress(XmlDocument dtmParameterXml, string stNewBusAddress)
        {
            // No XML is produced for a bus address change; callers get an empty string whatever
            // the inputs, consistent with UsesStandardFdtBusAddressMechanism returning false.
            return String.Empty;
        }

        /// <summary>
        /// Adds the DTM to device repository.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="nDeviceTypeIndex">Index of the n device type.</param>
        /// <param name="stPath">The st path.</param>
        /// <returns>IDeviceIdentification.</returns>
        public IDeviceIdentification AddDtmToDeviceRepository(object info, int nDeviceTypeIndex, string stPath)
        {
            // Only catalog entries of type DtmInfoEntry are handled; any other object, including
            // null (for which the is test is false), falls through to return null.
            if (info is OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry)
            {
                // The as cast cannot yield null here because the is test above succeeded;
                // nDeviceTypeIndex selects which of the entry's device types is described.
                return CreateGenericDtmDevice(info as OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry, nDeviceTypeIndex, stPath);
            }

            return null;
        }

        /// <summary>
        /// Creates the device parameters.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <param name="nProjectHandle">The n project handle.</param>
        /// <param name="ObjectGuid">The object unique identifier.</param>
        /// <param name="xmlProcessChannels">The XML process channels.</param>
        /// <returns>Always <c>true</c>.</returns>
        public bool CreateDeviceParameters(XmlDocument xml, int nProjectHandle, Guid ObjectGuid, List<XmlDocument> xmlProcessChannels)
        {
            // Creates no parameters and reports success whatever the inputs; the XML, project
            // handle and process channel list are left untouched.
            return true;
        }

        /// <summary>
        /// Checks the required protocols.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns>FdtProtocolSupport.</returns>
        public FdtProtocolSupport CheckRequiredProtocols(object info)
        {
            // Every DTM is reported as supported, without inspecting info.
            return FdtProtocolSupport.SUPPORT;
        }

        /// <summary>
        /// Creates a new DTM device.
        /// </summary>
        /// <param name="info">DTM info</param>
        /// <param name="nIndex">device type index</param>
        /// <returns>Identification of the new device</returns>
        private IDeviceIdentification CreateGenericDtmDevice(OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry info, int nIndex, string stPath)
        {
            // create device description file for this DTM

            IDeviceIdentification dtmDevice = null;
            // stID is built below from an identification or name, the ProgId and possibly the
            // index.
            string stID = String.Empty;

            // Any exception thrown while building is caught by the outer handler at the end, which
            // clears the result and logs an error.
            try
            {
                // nIndex picks the single device type of this DTM that the description is built
                // for; the entry's other device types are not described by this call.
                OEMFDTContainer.Runtime.DTMCatalogData.DeviceTypeInfoEntry deviceType = info.DeviceTypes[nIndex];
                MemoryStream pStream = new MemoryStream();
                // The builder only collects what is added below; nothing is serialized until
                // BuildDeviceDescription writes into pStream.
                IBuilder2 builder = APEnvironment.CreateDeviceDescriptionBuilder();
                builder.SetStringsNamespace(PREFIX_LOCAL);
                builder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
                builder.SetFilesNamespace(PREFIX_LOCAL);

                // The first device identification's type id is preferred as the base of the ID.
                // The device type name is used instead when that list is null or empty, the type
                // id is empty, or the ProgId is GenericDDXMLDTM.DTMCore. For example, type id X1
                // with ProgId A.B gives X1_A.B.
                if ((deviceType.DeviceIdentifications != null) &&
                    (deviceType.DeviceIdentifications.Length >= 1) &&
                    (deviceType.DeviceIdentifications[0].DeviceTypeId.Value != String.Empty) &&
                    (info.ProgId != "GenericDDXMLDTM.DTMCore"))
                {
                    stID = deviceType.DeviceIdentifications[0].DeviceTypeId.Value + "_" + info.ProgId;
                }
                else
                {
                    stID = deviceType.Name + "_" + info.ProgId;
                }

                // For DTMs whose catalog vendor differs from the one fixed vendor name, the device
                // type index is appended, so X1_A.B with nIndex 2 becomes X1_A.B_2. Two device
                // types with the same base thus get different IDs.
                if (info.Vendor.Name != "Zallanex Electric")
                {
                    stID += "_" + nIndex.ToString();
                }

                IBuilderDeviceIdentification devIdent = null;

                // The DTM category selects the device type code: device DTMs get 4055, network
                // DTMs 4056 and every other category 4057. These are the same three codes
                // FdtDeviceDescriptionConverter lists as ResponsibleDeviceTypes.
                if (deviceType.DTMType == Fdt.Dtm.DtmCategory.DeviceDtm)
                {
                    devIdent = builder.CreateDeviceIdentification(4055, stID, deviceType.Version);
                }
                else if (deviceType.DTMType == Fdt.Dtm.DtmCategory.NetworkDtm)
                {
                    devIdent = builder.CreateDeviceIdentification(4056, stID, deviceType.Version);
                }
                else
                {
                    devIdent = builder.CreateDeviceIdentification(4057, stID, deviceType.Version);
                }

                // Only builders that also implement IBuilder5 record an import plugin version;
                // others skip it. The value equals the converter's DEVDESC_IMPORT_PLUGIN_VERSION,
                // against which CheckUpdateImportFile compares the installed version.
                IBuilder5 builder5 = builder as IBuilder5;

                if (builder5 != null)
                {
                    builder5.SetImportPluginVersion(new Version("3.5.7.20"));
                }

                IBuilderStringRef devName = builder.AddStringRef(LANG_EN, "devicename", deviceType.Name);
                // The description text is a localized prefix plus the DTM name. When an external
                // module description exists for the DTM's ProgId and type name, it is placed on
                // its own line before that text.
                string stDescString = Strings.ImportedFromDTM + " " + info.Name;
                string stExtDescString = FdtHelper.GetExternalModuleDescription(deviceType.DTM.ProgId, deviceType.Name);

                // Null and empty both count as no external description.
                if ((stExtDescString != null) && (stExtDescString != String.Empty))
                {
                    stDescString = stExtDescString + "\r\n" + stDescString;
                }

                IBuilderStringRef InfoText = builder.AddStringRef(LANG_EN, "typedevicedescription", stDescString);
                // The vendor string comes from the device type's vendor, while the dtmVendor
                // functional attribute below uses the catalog entry's vendor.
                IBuilderStringRef VendorName = builder.AddStringRef(LANG_EN, "vendor", deviceType.Vendor.Name);

                // Both file references stay null when no icon or image is available or writing it
                // fails, and CreateDeviceInfo then receives the nulls.
                IBuilderFileRef biconFile = null;
                IBuilderFileRef imgFile = null;

                if (deviceType.DeviceIcon != null)
                {
                    try
                    {
                        // The icon goes to a fixed file name in the FDT temp directory,
                        // overwritten by FileMode.Create on each call, and the builder references
                        // that path. A failure here only drops the icon.
                        string stTmpFile = Path.Combine(FdtHelper.GetTempDirectory(), "DeviceIcon.ico");

                        using (AuthFileStream fileStream = new AuthFileStream(stTmpFile, System.IO.FileMode.Create))
                        {
                            deviceType.DeviceIcon.Save(fileStream);
                        }

                        biconFile = builder.AddFileRef(LANG_EN, PREFIX_LOCAL, "DeviceIcon", stTmpFile);
                    }
                    catch { }
                }

                try
                {
                    // The image is taken from the device type's FDT XML for the AROLine state. Any
                    // exception leaves imgFile null without stopping the build.
                    OEMFDTContainer.Runtime.BitmapCollection devImges = new OEMFDTContainer.Runtime.BitmapCollection(deviceType.FDTXml);

                    if (devImges != null)
                    {
                        string stTmpFile = Path.Combine(FdtHelper.GetTempDirectory(), "DeviceImage.bmp");

                        using (Bitmap designImageBitmap = devImges.GetBitmap(OEMFDTContainer.Runtime.DTMDeviceState.AROLine))
                        {
                            if (designImageBitmap != null)
                            {
                                using (AuthFileStream fileStream = new AuthFileStream(stTmpFile, System.IO.FileMode.Create))
                                {
                                    // The bitmap is saved in its RawFormat rather than explicitly
                                    // as BMP, even though the file name ends in .bmp.
                                    designImageBitmap.Save(fileStream, designImageBitmap.RawFormat);
                                }

                                imgFile = builder.AddFileRef(LANG_EN, PREFIX_LOCAL, "DeviceImage", stTmpFile);
                            }
                        }
                    }
                }
                catch { }

                IBuilderDeviceInfo devInfo = builder.CreateDeviceInfo(devName, InfoText, VendorName, String.Empty, imgFile, biconFile);
                // dev receives connectors and functional attributes below, so the identification
                // and info must be created before it.
                IBuilderDevice2 dev = builder.CreateDevice2(false, devIdent, devInfo);

                // Device DTMs get one parent connector per supported protocol, each with five DTM
                // editor pages. Network DTMs get parent connectors without editors plus child
                // connectors for required protocols. All other categories get child connectors
                // only.
                if (deviceType.DTMType == Fdt.Dtm.DtmCategory.DeviceDtm)
                {
                    // Connector IDs start at 1 and rise with each connector added. For a network
                    // DTM with two supported protocols and one required protocol, the parents get
                    // 1 and 2 and the child gets 3.
                    int nCount = 1;

                    foreach (OEMFDTContainer.Runtime.DTMCatalogData.ProtocolEntry protocol in deviceType.SupportedProtocols)
                    {
                        IBuilderVarAdapter VarAdapter = dev.CreateVarAdapter();
                        // The interface name is Common.DTM. followed by the protocol GUID in upper
                        // case, so parent and child connectors for the same protocol carry the
                        // same interface name.
                        IBuilderConnector3 connParent = dev.AddConnector(FdtConstants.DTM_PARENT_CONNECTOR_ID,
                                                                "Common.DTM." + protocol.ProtocolId.ToString().ToUpperInvariant(), VarAdapter) as IBuilderConnector3;
                        connParent.SetConnectorRole(PELTELOR.ElreVia.DeviceObject.ConnectorRole.Parent);
                        connParent.SetExplicit(false);
                        connParent.SetConnectorId(nCount++);
                        connParent.AddShowEditor("DtmMainEditorPage");
                        connParent.AddShowEditor("DtmEditorPage");
                        connParent.AddShowEditor("IOMappingEditor");
                        connParent.AddShowEditor("DeviceInformation");
                        connParent.AddShowEditor("StatusPage");

                        // Both GUID strings are upper-cased before comparing, and a CANopen
                        // protocol additionally exposes the Common.CANopen interface.
                        if (protocol.ProtocolId.ToString().ToUpperInvariant().Equals(FdtConstants.FDTUUID_CANOPEN.ToString().ToUpperInvariant()))
                        {
                            connParent.AddAdditionalInterface("Common.CANopen");
                        }
                    }
                }
                else if (deviceType.DTMType == Fdt.Dtm.DtmCategory.NetworkDtm)
                {
                    int nCount = 1;

                    foreach (OEMFDTContainer.Runtime.DTMCatalogData.ProtocolEntry protocol in deviceType.SupportedProtocols)
                    {
                        IBuilderVarAdapter VarAdapter = dev.CreateVarAdapter();
                        IBuilderConnector3 connParent = dev.AddConnector(FdtConstants.DTM_PARENT_CONNECTOR_ID,
                                                                "Common.DTM." + protocol.ProtocolId.ToString().ToUpperInvariant(), VarAdapter) as IBuilderConnector3;
                        connParent.SetConnectorRole(PELTELOR.ElreVia.DeviceObject.ConnectorRole.Parent);
                        connParent.SetExplicit(false);
                        connParent.SetConnectorId(nCount++);

                        if (protocol.ProtocolId.ToString().ToUpperInvariant().Equals(FdtConstants.FDTUUID_CANOPEN.ToString().ToUpperInvariant()))
                        {
                            connParent.AddAdditionalInterface("Common.CANopen");
                        }
                    }


                    // Required protocols become child connectors with a one-slot adapter and host
                    // path -1. They are numbered after the parent connectors because nCount keeps
                    // counting.
                    foreach (OEMFDTContainer.Runtime.DTMCatalogData.ProtocolEntry protocol in deviceType.RequiredProtocols)
                    {
                        IBuilderSlotAdapter SlotAdapter = dev.CreateSlotAdapter(1, false);
                        IBuilderConnector3 connChild = dev.AddConnector(FdtConstants.DTM_CHILD_CONNECTOR_ID,
                                                               "Common.DTM." + protocol.ProtocolId.ToString().ToUpperInvariant(), SlotAdapter) as IBuilderConnector3;
                        connChild.SetConnectorRole(PELTELOR.ElreVia.DeviceObject.ConnectorRole.Child);
                        connChild.SetExplicit(false);
                        connChild.SetHostPath(-1);
                        connChild.SetConnectorId(nCount++);
                        connChild.AddShowEditor("DtmMainEditorPage");
                        connChild.AddShowEditor("DtmEditorPage");
                        connChild.AddShowEditor("IOMappingEditor");
                        connChild.AddShowEditor("DeviceInformation");
                        connChild.AddShowEditor("StatusPage");
                    }
                }
                else
                {
                    // Categories other than device and network DTM have no parent connectors, so
                    // numbering of their children starts at 1.
                    int nCount = 1;

                    foreach (OEMFDTContainer.Runtime.DTMCatalogData.ProtocolEntry protocol in deviceType.RequiredProtocols)
                    {
                        IBuilderSlotAdapter SlotAdapter = dev.CreateSlotAdapter(1, false);
                        IBuilderConnector3 connChild = dev.AddConnector(FdtConstants.DTM_CHILD_CONNECTOR_ID,
                                                               "Common.DTM." + protocol.ProtocolId.ToString().ToUpperInvariant(), SlotAdapter) as IBuilderConnector3;
                        connChild.SetConnectorRole(PELTELOR.ElreVia.DeviceObject.ConnectorRole.Child);
                        connChild.SetExplicit(false);
                        connChild.SetHostPath(-1);
                        connChild.SetConnectorId(nCount++);
                        connChild.AddShowEditor("DtmMainEditorPage");
                        connChild.AddShowEditor("DtmEditorPage");
                        connChild.AddShowEditor("IOMappingEditor");
                        connChild.AddShowEditor("DeviceInformation");
                        connChild.AddShowEditor("StatusPage");
                    }
                }


                // These attributes carry the catalog entry's name, version, vendor, ProgId and FDT
                // version plus fixed behaviour flags. dtmType is converted from the category to
                // the older type notation by FdtHelper.
                dev.AddFunctionalAttribute("dtmName", info.Name);
                dev.AddFunctionalAttribute("dtmVersion", info.Version);
                dev.AddFunctionalAttribute("dtmVendor", info.Vendor.Name);
                dev.AddFunctionalAttribute("dtmType", FdtHelper.ConvertNewDtmTypeToOldType(deviceType.DTMType));
                dev.AddFunctionalAttribute("dtmProgID", info.ProgId);
                dev.AddFunctionalAttribute("supportedFdtVersion", info.FdtVersion.ToString());
                dev.AddFunctionalAttribute("ignoreDtmProcessChannels", "FALSE");
                dev.AddFunctionalAttribute("dtmAllowRename", "TRUE");
                dev.AddFunctionalAttribute("dtmAllowLazyAddingRemoving", "FALSE");

                // The catalog entry's raw FDT XML is wrapped in an FDT root with the DTM schema
                // namespaces and a DtmInfo element. WriteRaw inserts it unescaped, so if it is not
                // well formed, LoadXml below throws and the outer handler returns null.
                StringWriter infoStringWriter = new StringWriter();
                XmlTextWriter infoSchemaWriter = new XmlTextWriter(infoStringWriter);
                infoSchemaWriter.Formatting = Formatting.Indented;

                infoSchemaWriter.WriteStartDocument();
                infoSchemaWriter.WriteStartElement("FDT");
                infoSchemaWriter.WriteAttributeString("xmlns", "x-schema:DTMInformationSchema.xml");
                infoSchemaWriter.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
                infoSchemaWriter.WriteAttributeString("xmlns:fdtappid", "x-schema:FDTApplicationIdSchema.xml");
                infoSchemaWriter.WriteStartElement("DtmInfo");
                infoSchemaWriter.WriteRaw(info.FdtXml);
                infoSchemaWriter.WriteEndElement();
                infoSchemaWriter.WriteEndElement();
                infoSchemaWriter.WriteEndDocument();

                StringWriter deviceTypeStringWriter = new StringWriter();
                XmlTextWriter deviceTypeWriter = new XmlTextWriter(deviceTypeStringWriter);
                deviceTypeWriter.Formatting = Formatting.Indented;

                XmlDocument deviceDoc = new XmlDocument();
                deviceDoc.LoadXml(infoStringWriter.ToString());
                XmlNodeList deviceTypeList = deviceDoc.GetElementsByTagName("DtmDeviceTypes");

                // When exactly one DtmDeviceTypes element exists, its child nodes and attributes
                // are removed except the child at nIndex, so the stored info describes only this
                // device type. For example, with three children and nIndex 1, only the second
                // remains. Otherwise an error is logged, but the unfiltered XML is still stored.
                if (deviceTypeList != null && deviceTypeList.Count == 1 && deviceTypeList[0].ChildNodes.Count >= nIndex)
                {
                    if (deviceTypeList[0].ChildNodes.Count >= nIndex)
                    {
                        // devType is read before RemoveAll empties the element; the detached node
                        // is then appended again as the only child.
                        XmlNode devType = deviceTypeList[0].ChildNodes[nIndex];
                        deviceTypeList[0].RemoveAll();
                        deviceTypeList[0].AppendChild(devType);
                    }
                }
                else
                {
                    FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.ERROR_MESSAGE, this.ToString(), info.DeviceTypes[nIndex].Name + ": " + Strings.ErrorCreatingDeviceDescription + " " + Strings.ErrorUnexpectedFdtXml);
                }

                // The filtered document is serialized with indentation into
                // deviceTypeStringWriter, whose text is stored next.
                deviceDoc.WriteTo(deviceTypeWriter);

                // The XML text is wrapped in a CDATA section before being stored as the
                // dtmDeviceTypeInfo attribute.
                string stDeviceTypeInfo = "<![CDATA[" + deviceTypeStringWriter.ToString() + "]]>";

                // store information
                dev.AddFunctionalAttribute("dtmDeviceTypeInfo", stDeviceTypeInfo);

                // Everything added to the builder is serialized into pStream here.
                builder.BuildDeviceDescription(pStream);

                try
                {
                    pStream.Position = 0;
                    // The stream is rewound because building leaves its position at the end, and
                    // the description goes into the first repository source. An import failure
                    // only clears dtmDevice and logs; the file copy below is still attempted.
                    dtmDevice = APEnvironment.DeviceRepository.ImportDevice(pStream, APEnvironment.DeviceRepository.Sources[0], String.Empty);
                }
                catch
                {
                    dtmDevice = null;
                    FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.ERROR_MESSAGE, this.ToString(), info.DeviceTypes[nIndex].Name + ": " + Strings.ErrorCreatingDeviceDescription);
                }

                // A copy is written only when stPath names an existing directory. A failure there
                // is logged as a warning and does not change the returned identification.
                if (stPath != null && Directory.Exists(stPath))
                {
                    try
                    {
                        pStream.Position = 0;

                        // Every invalid file name and path character in the device type name
                        // becomes an underscore, so A/B turns into A_B.
                        string stFileName = info.DeviceTypes[nIndex].Name;

                        foreach (char c in Path.GetInvalidFileNameChars())
                        {
                            stFileName = stFileName.Replace(c.ToString(), "_");
                        }

                        foreach (char c in Path.GetInvalidPathChars())
                        {
                            stFileName = stFileName.Replace(c.ToString(), "_");
                        }

                        // The copy is named ProgId_Generic_name_index.devdesc.xml, joined to
                        // stPath with a backslash. FileMode.Create overwrites an earlier copy for
                        // the same DTM, name and index.
                        using (AuthFileStream fileStream = new AuthFileStream(stPath + "\\" + info.ProgId + "_Generic_" + stFileName + "_" + nIndex.ToString() + ".devdesc.xml", System.IO.FileMode.Create))
                        {
                            pStream.WriteTo(fileStream);
                            fileStream.Close();
                            pStream.Close();
                        }
                    }
                    catch
                    {
                        FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.WARNING_MESSAGE, this.ToString(), info.DeviceTypes[nIndex].Name + ": " + Strings.ErrorCreatingTemporaryDeviceDescription);
                    }
                }
            }
            catch
            {
                dtmDevice = null;
                FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.ERROR_MESSAGE, this.ToString(), info.DeviceTypes[nIndex].Name + ": " + Strings.ErrorCreatingDeviceDescription);
            }

            // Null when the build or the import failed, otherwise the identification returned by
            // the repository.
            return dtmDevice;
        }

        #endregion

        #region IFdtCreateDevDescFactory2 Members

        /// <summary>
        /// Gets a value indicating whether [uses standard FDT bus address mechanism].
        /// </summary>
        /// <value>Always <c>false</c>.</value>
        public bool UsesStandardFdtBusAddressMechanism
        {
            // Reports false, so the standard FDT bus address mechanism is not used by this
            // factory.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether [provides own bus address parameter].
        /// </summary>
        /// <value>Always <c>false</c>.</value>
        public bool ProvidesOwnBusAddressParameter
        {
            // Reports false whatever the device.
            get { return false; }
        }

        #endregion

        #region IFdtCreateDevDescFactory Members

        /// <summary>
        /// Gets a value indicating whether this instance is primary factory.
        /// </summary>
        /// <value><c>true</c> if this instance is primary factory; otherwise, <c>false</c>.</value>
        public bool IsPrimaryFactory
        {
            // This factory always reports itself as the primary factory.
            get { return true; }
        }

        /// <summary>
        /// Gets the name of the bus specific address.
        /// </summary>
        /// <value>The name of the bus specific address.</value>
        public string BusSpecificAddressName
        {
            get { return Strings.BusAddressString_Generic; }
        }

        /// <summary>
        /// Validates the bus address.
        /// </summary>
        /// <param name="stBusAddress">The st bus address.</param>
        /// <returns>Always <c>true</c>.</returns>
        public bool ValidateBusAddress(string stBusAddress)
        {
            // Any string, including null or empty, is accepted.
            return true;
        }

        /// <summary>
        /// Sets the bus address to device object.
        /// </summary>
        /// <param name="paramSet">The parameter set.</param>
        /// <param name="stBusAddress">The st bus address.</param>
        public void SetBusAddressToDeviceObject(IParameterSet2 paramSet, string stBusAddress)
        {
            // The address is written only when a parameter set is given and already contains the
            // bus address parameter. Otherwise the call does nothing, and no parameter is created.
            if (paramSet != null && paramSet.Contains(FdtConstants.PARAM_ID_BUS_ADDRESS))
            {
                paramSet.GetParameter(FdtConstants.PARAM_ID_BUS_ADDRESS).Value = stBusAddress;
            }
        }

        /// <summary>       
        /// Gets the current bus address from device object
        /// </summary>
        /// <param name="nProjectHandle">The n project handle.</param>
        /// <param name="objectGuid">The object unique identifier.</param>
        /// <returns>System.String.</returns>
        public string GetCurrentBusAddressFromDeviceObject(int nProjectHandle, Guid objectGuid)
        {
            // Nothing is read from the device object; the result is empty whatever the handle and
            // GUID.
            return String.Empty;
        }

        /// <summary>
        /// Parses the bus address from parameter XML.
        /// </summary>
        /// <param name="dtmParameterXml">The DTM parameter XML.</param>
        /// <returns>System.String.</returns>
        public string ParseBusAddressFromParameterXml(XmlDocument dtmParameterXml)
        {
            // The DTM parameter XML is not parsed; the result is always empty.
            return String.Empty;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return Strings.CommandFdtCategory; }
        }

        /// <summary>
        /// Gets the file filter.
        /// </summary>
        /// <value>The file filter.</value>
        public string FileFilter
        {
            // The filter comes from the reimport strings, matching the converter that Create
            // returns.
            get { return Strings.FileFilterReimport; }
        }

        /// <summary>
        /// Create this instance.
        /// </summary>
        /// <returns>IDeviceDescriptionConverter.</returns>
        public IDeviceDescriptionConverter Create()
        {
            // Each call returns a new converter, so the XML held after one converter's ReImport is
            // not seen by another instance.
            return new FdtDeviceDescriptionConverter();
        }

        #endregion
    }
}
