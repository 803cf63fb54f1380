/*
 * Reads an XML device catalogue and turns it into device and fieldbus-adapter property objects.
 * Device reading runs GetAllDevices, then CreateDevicePropertyList, then
 * CreateSharedDeviceProperty, which builds one DiaSharedDeviceProperty per Device element from its
 * product type, rack, categories, ports and other child elements, followed by one
 * DiaDeviceProperty per product variant sharing that object. Ports come first from the XML
 * PortList; if there are none, from a DDF description looked up by product class and code; if
 * still none, from Category numbers with default addresses. Adapter reading walks Root/Adapters by
 * fieldbus type and node role, merging duplicate adapters. Factories are fetched on demand, and
 * the only stored state is the XDocument given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.FenlaRex.Core.DDF;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Services;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core
{
    /// <summary>
    /// Stateless apart from the document, so the same instance can be asked for devices and
    /// adapters in either order; each call re-reads the XML.
    /// </summary>
    class DevicePropertyReader : IDevicePropertyReader
    {
        /// <summary>
        /// Set once by the constructor and only read afterwards; every query starts from it.
        /// </summary>
        private XDocument _xDocument;
        /// <summary>
        /// Port id given to every port built from a Category number in CreatePortList, so several
        /// such ports on one device all share id 1.
        /// </summary>
        protected static readonly int DEFAULT_PORTID = 1;
        /// <summary>
        /// Default address set by CreatePortList when the factory's default port type for the
        /// fieldbus is EtherCAT.
        /// </summary>
        protected static readonly string DEFAULT_ETHERCAT_IP_ADDRESS = "192.168.1.0";
        /// <summary>
        /// Default address set by CreatePortList when the default port type is Ethernet.
        /// </summary>
        protected static readonly string DEFAULT_ETHERNET_IP_ADDRESS = "192.168.1.1";
        /// <summary>
        /// Station id used by CreatePortList for every port type other than Ethernet and EtherCAT,
        /// which get an IP address instead.
        /// </summary>
        protected static readonly string DEFAULT_STATION_ID = "1";

        public DevicePropertyReader(XDocument xDoc)
        {
            this._xDocument = xDoc;
        }

        /// <summary>
        /// Appends to the caller's list and never clears it, so calling twice adds every device
        /// twice. Returns false only when the document has no Device element at any depth; it still
        /// returns true when every Device is skipped for having no recognised product type.
        /// </summary>
        public bool GetAllDevices(ref IList<IDiaDeviceProperty> allDevices)
        {
            IEnumerable<XElement> deviceXMLElements = this._xDocument.Descendants("Device");
            if (!deviceXMLElements.Any())
                return false;
            foreach (XElement deviceXMLElement in deviceXMLElements)
            {
                // One Device element can yield several properties, one per child of its Product
                // element, all sharing the same DiaSharedDeviceProperty.
                foreach (IDiaDeviceProperty deviceProperty in this.CreateDevicePropertyList(deviceXMLElement))
                    allDevices.Add(deviceProperty);
            }
            return true;
        }

        /// <summary>
        /// Expects the layout Root/Adapters/fieldbus element/node-role element/optional sub-adapter
        /// elements. The fieldbus element's name must parse as an FBusType and the middle element's
        /// name is read as a FieldbusNodeRole. Results are appended to the caller's list; false
        /// means there is no Adapters element or it has no children.
        /// </summary>
        public bool GetAllAdapters(ref IList<IDiaFieldbusAdapterProperty2> allAdapters)
        {
            XElement element = this._xDocument.Root?.Element("Adapters"); // this build: no device list (an empty document) has no adapters
            if (element == null)
                return false;
            IEnumerable<XElement> xelements = element.Elements();
            if (!xelements.Any())
                return false;
            foreach (XElement xelement in xelements)
            {
                foreach (XElement adapters in xelement.Elements())
                {
                    IDiaFieldbusAdapterProperty2 adapterProperty;
                    // An empty series here lets the adapter take its own DeviceSeries attribute; a
                    // false result means the fieldbus element name is not a known FBusType, and
                    // its whole subtree is skipped.
                    if (this.CreateFieldbusAdapter(xelement, adapters, string.Empty, out adapterProperty))
                    {
                        // Two adapters count as the same when id, node role, series and compatible
                        // version all match; the fieldbus type is left out so one adapter listed
                        // under several fieldbus elements becomes one entry.
                        IEnumerable<IDiaFieldbusAdapterProperty2> source = allAdapters.Where<IDiaFieldbusAdapterProperty2>((Func<IDiaFieldbusAdapterProperty2, bool>)(adapter => adapter.Id.Equals((object)adapterProperty.Id) && adapter.NodeRole == adapterProperty.NodeRole && adapter.DeviceSeries == adapterProperty.DeviceSeries && adapter.CompatibleVersion == adapterProperty.CompatibleVersion));
                        if (!source.Any<IDiaFieldbusAdapterProperty2>())
                            allAdapters.Add(adapterProperty);
                        else
                            source.First<IDiaFieldbusAdapterProperty2>().SetFieldbusType(source.First<IDiaFieldbusAdapterProperty2>().FieldbusType | adapterProperty.FieldbusType);
                        foreach (XElement element1 in adapters.Elements())
                        {
                            IDiaFieldbusAdapterProperty2 adapter;
                            // Passing the parent's DeviceSeries makes sub-adapters inherit it,
                            // since CreateFieldbusAdapter only reads the element's own
                            // DeviceSeries attribute when the passed series is empty.
                            if (this.CreateFieldbusAdapter(xelement, element1, adapterProperty.DeviceSeries, out adapter))
                            {
                                adapterProperty.SubAdapterPropertyList.Add(adapter);
                                // Sub-adapters are appended straight to allAdapters without the
                                // duplicate check, so they appear both at top level and in the
                                // SubAdapterPropertyList of adapterProperty.
                                allAdapters.Add(adapter);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Resolved through ComponentManager on every access rather than cached, so each use goes
        /// back to the component registry.
        /// </summary>
        protected IDiaDeviceIdentificationFactory DeviceIdFactory
        {
            get
            {
                return ComponentManager.Singleton.CreateInstance<IDiaDeviceIdentificationFactory>(TypeGuidConstants.GUID_DEVICE_ID_FACTORY_TYPEGUID);
            }
        }

        /// <summary>
        /// The `as` cast yields null if the registered port factory does not implement
        /// IPortFactory2.
        /// </summary>
        protected IPortFactory2 PortFactory
        {
            get
            {
                return ComponentManager.Singleton.CreateInstance<IPortFactory>(TypeGuidConstants.GUID_PORT_FACTORY_TYPEGUID) as IPortFactory2;
            }
        }

        /// <summary>
        /// Gives the DDF manager used by CreateDeviceProperty to look up a device description by
        /// product class and code.
        /// </summary>
        protected IDDFManager DeltaDDFManager
        {
            get
            {
                return PelreLin.FenlaRex.Core.DDF.DDFManagerFactory.GetInstance();
            }
        }

        /// <summary>
        /// Builds one adapter from adapterElement, using the parent element's name as the fieldbus
        /// type. Type, Id and Version attributes must exist, because reading .Value on a missing
        /// attribute throws; ModuleId and CompatibleVer may be absent. An unparsable Type leaves 0.
        /// The out value is null whenever false is returned.
        /// </summary>
        private bool CreateFieldbusAdapter(
          XElement fieldbusXmlElement,
          XElement adapterElement,
          string deviceSeries,
          out IDiaFieldbusAdapterProperty2 fieldbusAdapter)
        {
            fieldbusAdapter = (IDiaFieldbusAdapterProperty2)null;
            int.TryParse(adapterElement.Attribute("Type").Value, out int result1);
            string str1 = adapterElement.Attribute("Id").Value.Trim();
            string str2 = adapterElement.Attribute("Version").Value;
            string str3 = adapterElement.Attribute("ModuleId")?.Value;
            string str4 = adapterElement.Attribute("CompatibleVer")?.Value;
            string stType = fieldbusXmlElement.Name.ToString();
            FBusType fieldbusType;
            // The only failure path: if the fieldbus element's name is not an FBusType, no adapter
            // is produced.
            if (!this.ConvertFieldbusType(stType, out fieldbusType))
                return false;
            XAttribute xattribute = adapterElement.Attribute("DeviceSeries");
            // A series passed in by the caller takes precedence over the element's own attribute;
            // the attribute is only a fallback.
            if (string.IsNullOrEmpty(deviceSeries) && xattribute != null)
                deviceSeries = xattribute.Value.Trim();
            FieldbusNodeRole result2;
            if (!Enum.TryParse<FieldbusNodeRole>(adapterElement.Name.ToString(), out result2))
                string.Format("Invalid format: can't cast {0} to FieldbusNodeRole", (object)adapterElement.Name.ToString());
            IDiaDeviceIdentification id;
            // The module-id overload is used only when ModuleId is present and non-empty; product
            // class, code and DDF version are always empty for adapters.
            if (string.IsNullOrEmpty(str3))
                id = this.DeviceIdFactory.Create(result1, str1, str2, DeviceCategory.Adapter, ProductType.None, string.Empty, string.Empty, string.Empty);
            else
                id = this.DeviceIdFactory.Create(result1, str1, str2, str3, DeviceCategory.Adapter, ProductType.None, string.Empty, string.Empty, string.Empty);
            fieldbusAdapter = (IDiaFieldbusAdapterProperty2)new DiaFieldbusAdapterProperty(fieldbusType, result2, deviceSeries, id, str4);
            return true;
        }

        /// <summary>
        /// Enum.TryParse is used without ignoreCase here, so the element or attribute text must
        /// match the FBusType name's case exactly, though a numeric string is also accepted.
        /// </summary>
        protected bool ConvertFieldbusType(string stType, out FBusType fieldbusType)
        {
            if (!Enum.TryParse<FBusType>(stType, out fieldbusType))
            {
                string.Format("Invalid format: can't cast {0} to FieldbusType", (object)stType);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Without a Rack element the outputs stay at type 0 and RackPosition.Any; a Rack element
        /// with no Position attribute also keeps Any.
        /// </summary>
        protected void GetRackInfo(
          XElement deviceElement,
          out int rackType,
          out RackPosition rackPosition)
        {
            rackType = 0;
            rackPosition = RackPosition.Any;
            XElement xelement = deviceElement.Element("Rack");
            if (xelement == null)
                return;
            XAttribute xattribute1 = xelement.Attribute("Type");
            // A non-numeric Rack Type throws FormatException. An unparsable Position keeps the
            // enum's default value after TryParse fails, which is not necessarily
            // RackPosition.Any.
            if (xattribute1 != null)
                rackType = Convert.ToInt32(xattribute1.Value);
            XAttribute xattribute2 = xelement.Attribute("Position");
            if (xattribute2 == null)
                return;
            Enum.TryParse<RackPosition>(xattribute2.Value, out rackPosition);
        }

        /// <summary>
        /// Returns the ProdSeries element's inner text as is, with no trimming, or an empty string
        /// when the element is absent.
        /// </summary>
        protected string GetProdSeries(XElement deviceElement)
        {
            XElement xelement = deviceElement.Element("ProdSeries");
            return xelement != null ? xelement.Value : string.Empty;
        }

        protected ProductConfigType GetConfigType(XElement deviceElement)
        {
            ProductConfigType productConfigType;
            // Parsing ignores case; a missing ConfigType attribute passes null to TryParse, which
            // fails, so the result becomes ProductConfigType.None.
            return Enum.TryParse<ProductConfigType>(deviceElement.Attribute("ConfigType")?.Value, true, out productConfigType) ? productConfigType : ProductConfigType.None;
        }

        /// <summary>
        /// Always overwrites all three ref values: with the DIAStudioID attributes when that
        /// element exists, otherwise with empty strings. When DIAStudioID is present, all three
        /// attributes are required, since .Value on a missing one throws.
        /// </summary>
        protected void LoadDeltaDDFInfo(
          XElement deviceElement,
          ref string productClass,
          ref string productCode,
          ref string ddfVersion)
        {
            XElement xelement = deviceElement.Element("DIAStudioID");
            if (xelement != null)
            {
                productClass = xelement.Attribute("ProdClassCode").Value;
                productCode = xelement.Attribute("ProdCode").Value;
                ddfVersion = xelement.Attribute("DDFVersion").Value;
            }
            else
            {
                productClass = string.Empty;
                productCode = string.Empty;
                ddfVersion = string.Empty;
            }
        }

        /// <summary>
        /// Reads identity attributes straight from the Device element. Type is reset to 0 first and
        /// stays 0 if absent or unparsable; Id is trimmed while ModuleId and Version are kept
        /// exactly as written, and every missing attribute becomes an empty string.
        /// </summary>
        protected void LoadDeviceIdentification(
          XElement deviceElement,
          ref int type,
          ref string id,
          ref string version,
          ref string moduleId)
        {
            XAttribute xattribute1 = deviceElement.Attribute("Type");
            XAttribute xattribute2 = deviceElement.Attribute("Id");
            XAttribute xattribute3 = deviceElement.Attribute("ModuleId");
            XAttribute xattribute4 = deviceElement.Attribute("Version");
            type = 0;
            if (xattribute1 != null)
                int.TryParse(xattribute1.Value, out type);
            id = xattribute2 == null ? string.Empty : xattribute2.Value.Trim();
            moduleId = xattribute3 == null ? string.Empty : xattribute3.Value;
            version = xattribute4 == null ? string.Empty : xattribute4.Value;
        }

        /// <summary>
        /// Copies the description's ports into the shared list and registers each port's fieldbus
        /// value split into single types. CreateDeviceProperty only calls it while the shared list
        /// is empty.
        /// </summary>
        protected void LoadPortListFromDeltaDDF(
          IDiaDeviceDescription deviceDesc,
          DiaSharedDeviceProperty sharedDevProperty)
        {
            sharedDevProperty.PortList.AddRange((IEnumerable<IPort>)deviceDesc.PortList);
            foreach (IPort port in sharedDevProperty.PortList)
            {
                foreach (FBusType type in APEnvironment.FieldbusHelper.SplitFieldbusType(port.Fieldbus))
                    sharedDevProperty.AddFieldbusType(type);
            }
        }

        /// <summary>
        /// Each child element is one port. BusType must exist, and an unknown bus type skips that
        /// child. Id must be numeric, or Convert.ToInt32 throws. A missing or invalid BuiltIn
        /// counts as false.
        /// </summary>
        protected void LoadPortListFromXML(XElement portListElement, DiaSharedDeviceProperty sharedDevProperty)
        {
            foreach (XElement element in portListElement.Elements())
            {
                int result;
                FBusType fieldbusType;
                if (this.ConvertFieldbusType(element.Attribute("BusType").Value, out fieldbusType))
                {
                    result = Convert.ToInt32(element.Attribute("Id").Value);
                    PortType defaultPortType = this.PortFactory.GetDefaultPortType(fieldbusType);
                    IPort port1 = this.PortFactory.Create(result, defaultPortType, fieldbusType, Guid.NewGuid());
                    // Ports are masters exactly when the shared device is a Master_Module, so
                    // every port of that device gets the same flag.
                    port1.IsMaster = sharedDevProperty.ProductType == ProductType.Master_Module;
                    port1.IPAddress = element.Attribute("DefaultIP")?.Value;
                    port1.StationInfo = element.Attribute("DefaultStationId")?.Value;
                    bool result1;
                    bool.TryParse(element.Attribute("BuiltIn")?.Value, out result1);
                    port1.IsBuiltin = result1;
                    // A repeated port id does not add a second list entry; the new port is linked
                    // into the first port's overlap chain right after it. With three ports A, B
                    // and C all using id 1, A links to B, then C is placed between, giving A, C,
                    // B.
                    IPort port2 = sharedDevProperty.PortList.Find((Predicate<IPort>)(p => p.PortId == result));
                    if (port2 == null)
                    {
                        port2 = port1;
                        sharedDevProperty.PortList.Add(port1);
                    }
                    else
                    {
                        port1.OverlapPort = port2.OverlapPort;
                        port2.OverlapPort = port1;
                    }
                    // Fieldbus types are registered even for overlapping ports, so a second
                    // protocol on the same physical port still shows up in the device's fieldbus
                    // set.
                    foreach (FBusType type in APEnvironment.FieldbusHelper.SplitFieldbusType(fieldbusType))
                        sharedDevProperty.AddFieldbusType(type);
                }
            }
        }

        /// <summary>
        /// A device without a PortList element keeps an empty port list here, which makes
        /// CreateDeviceProperty fall back to the DDF description and then to Category numbers.
        /// </summary>
        protected void LoadPortList(XElement deviceElement, DiaSharedDeviceProperty sharedDevProperty)
        {
            XElement portListElement = deviceElement.Element("PortList");
            if (portListElement == null)
                return;
            this.LoadPortListFromXML(portListElement, sharedDevProperty);
        }

        protected bool GetDynamicFormat(XElement deviceElement)
        {
            XAttribute xattribute = deviceElement.Attribute("DynamicFormat");
            // Convert.ToBoolean accepts only "True" or "False" in any case, possibly with
            // surrounding spaces; any other text throws FormatException, while a missing attribute
            // gives false.
            return xattribute != null && Convert.ToBoolean(xattribute.Value);
        }

        /// <summary>
        /// Derives the identification category from the product type, so it runs once per device id
        /// in both CreateDeviceId overloads.
        /// </summary>
        protected DeviceCategory GetDeviceCategory(ProductType productType)
        {
            // Product types without a case here map to DeviceCategory.Unknown.
            DeviceCategory deviceCategory = DeviceCategory.Unknown;
            switch (productType)
            {
                case ProductType.Master_Module:
                    deviceCategory = DeviceCategory.Controller;
                    break;
                case ProductType.Base_Driver:
                case ProductType.Digital_Signal_Module:
                    deviceCategory = DeviceCategory.Drive;
                    break;
                case ProductType.Cam_Module:
                    deviceCategory = DeviceCategory.Motor;
                    break;
                case ProductType.Network_Expansion_Module:
                case ProductType.Servo_Motor:
                case ProductType.VIRTUAL_AXIS:
                case ProductType.CNC:
                    deviceCategory = DeviceCategory.SlaveDevice;
                    break;
                case ProductType.Conversion_Module:
                    deviceCategory = DeviceCategory.Drive;
                    break;
                case ProductType.DIO:
                    deviceCategory = DeviceCategory.Module;
                    break;
                case ProductType.AIO:
                    deviceCategory = DeviceCategory.Module_Derivative;
                    break;
            }
            return deviceCategory;
        }

        /// <summary>
        /// Returns an empty list, not null, when the device has no recognised product type, which
        /// lets GetAllDevices iterate the result without checks.
        /// </summary>
        protected List<IDiaDeviceProperty> CreateDevicePropertyList(XElement deviceElement)
        {
            List<IDiaDeviceProperty> devPropertyList = new List<IDiaDeviceProperty>();
            DiaSharedDeviceProperty sharedDevProperty = this.CreateSharedDeviceProperty(deviceElement);
            if (sharedDevProperty != null)
                this.CreateDevicePropertyList(deviceElement, sharedDevProperty, devPropertyList);
            return devPropertyList;
        }

        /// <summary>
        /// A ProdType child element takes precedence over the Type attribute of a Product element.
        /// Matching ignores case, so text "dio" gives ProductType.DIO, and missing or unmatched
        /// text gives None, which makes CreateSharedDeviceProperty skip the device.
        /// </summary>
        protected ProductType GetProductType(XElement deviceElement)
        {
            string value = string.Empty;
            XElement xelement1 = deviceElement.Element("ProdType");
            if (xelement1 != null)
            {
                value = xelement1.Value;
            }
            else
            {
                XElement xelement2 = deviceElement.Element("Product");
                if (xelement2 != null)
                {
                    XAttribute xattribute = xelement2.Attribute("Type");
                    value = xattribute == null ? string.Empty : xattribute.Value;
                }
            }
            ProductType productType;
            return !Enum.TryParse<ProductType>(value, true, out productType) ? ProductType.None : productType;
        }

        /// <summary>
        /// Stores the appearance on the individual device property, not on the shared object, and
        /// leaves CurrentOutput unset because the description supplies only width and the two
        /// consumption values.
        /// </summary>
        protected void LoadDeviceAppearInfoFromDeltaDDF(
          IDiaDeviceDescription deviceDesc,
          DiaDeviceProperty devProperty)
        {
            DiaDeviceAppearanceInfo deviceAppearanceInfo = new DiaDeviceAppearanceInfo()
            {
                ModuleWidth = deviceDesc.ModuleWidth,
                CurrentConsumption = deviceDesc.CurrentConsumption,
                ExtCurrentConsumption = deviceDesc.ExtCurrentConsumption
            };
            devProperty.AppearanceInfo = deviceAppearanceInfo;
        }

        /// <summary>
        /// When this sets shared appearance data, CreateDeviceProperty no longer takes appearance
        /// from the DDF description for any variant of the device.
        /// </summary>
        protected void LoadDeviceAppearInfo(XElement deviceElement, DiaSharedDeviceProperty sharedDevProperty)
        {
            XElement devAppearInfo = deviceElement.Element("DeviceAppearInfo");
            if (devAppearInfo == null)
                return;
            this.LoadDeviceAppearInfoFromXML(devAppearInfo, sharedDevProperty);
        }

        /// <summary>
        /// Only attributes that are present overwrite the new object's values; missing ones keep
        /// DiaDeviceAppearanceInfo's own defaults. Values are kept as strings without parsing.
        /// </summary>
        protected void LoadDeviceAppearInfoFromXML(
          XElement devAppearInfo,
          DiaSharedDeviceProperty sharedDevProperty)
        {
            DiaDeviceAppearanceInfo deviceAppearanceInfo = new DiaDeviceAppearanceInfo();
            XAttribute xattribute1 = devAppearInfo.Attribute("ModuleWidth");
            if (xattribute1 != null)
                deviceAppearanceInfo.ModuleWidth = xattribute1.Value;
            XAttribute xattribute2 = devAppearInfo.Attribute("CurrentConsumption");
            if (xattribute2 != null)
                deviceAppearanceInfo.CurrentConsumption = xattribute2.Value;
            XAttribute xattribute3 = devAppearInfo.Attribute("ExtCurrentConsumption");
            if (xattribute3 != null)
                deviceAppearanceInfo.ExtCurrentConsumption = xattribute3.Value;
            XAttribute xattribute4 = devAppearInfo.Attribute("CurrentOutput");
            if (xattribute4 != null)
                deviceAppearanceInfo.CurrentOutput = xattribute4.Value;
            sharedDevProperty.AppearanceInfo = deviceAppearanceInfo;
        }

        /// <summary>
        /// Each flag is assigned only when its attribute exists and parses as a boolean, so sharing
        /// one result variable is harmless. Missing or invalid values keep DiaDeviceNodeInfo's
        /// defaults, as does a non-numeric DefaultSlotIndex.
        /// </summary>
        private void LoadDeviceNodeInfoFromXML(
          XElement devNodeInfo,
          DiaSharedDeviceProperty sharedDevProperty)
        {
            DiaDeviceNodeInfo nodeInfo = new DiaDeviceNodeInfo();
            XAttribute xattribute1 = devNodeInfo.Attribute("CanRemoveByUser");
            bool result;
            if (xattribute1 != null && bool.TryParse(xattribute1.Value, out result))
                nodeInfo.CanRemoveByUser = result;
            XAttribute xattribute2 = devNodeInfo.Attribute("CanAddByUser");
            if (xattribute2 != null && bool.TryParse(xattribute2.Value, out result))
                nodeInfo.CanAddByUser = result;
            XAttribute xattribute3 = devNodeInfo.Attribute("CanCopyPaste");
            if (xattribute3 != null && bool.TryParse(xattribute3.Value, out result))
                nodeInfo.CanCopyPaste = result;
            XAttribute xattribute4 = devNodeInfo.Attribute("DefaultSlotIndex");
            if (xattribute4 != null)
            {
                int result1;
                if (int.TryParse(xattribute4.Value, out result1))
                    nodeInfo.SlotIndex = result1;
            }
            XAttribute xattribute5 = devNodeInfo.Attribute("SlotIndexCanChange");
            if (xattribute5 != null && bool.TryParse(xattribute5.Value, out result))
                nodeInfo.SlotIndexCanChange = result;
            XAttribute xattribute6 = devNodeInfo.Attribute("CanReConnect");
            if (xattribute6 != null && bool.TryParse(xattribute6.Value, out result))
                nodeInfo.CanReConnect = result;
            XAttribute xattribute7 = devNodeInfo.Attribute("HideInHWEditor");
            if (xattribute7 != null && bool.TryParse(xattribute7.Value, out result))
                nodeInfo.HideInHWEditor = result;
            XAttribute xattribute8 = devNodeInfo.Attribute("ChildrenParentIsControllerInHWEditor");
            if (xattribute8 != null && bool.TryParse(xattribute8.Value, out result))
                nodeInfo.ChildrenParentIsControllerInHWEditor = result;
            sharedDevProperty.NodeInfo = nodeInfo;
        }

        /// <summary>
        /// Without a DeviceNodeInfo element the shared property's NodeInfo is left as
        /// DiaSharedDeviceProperty sets it.
        /// </summary>
        protected void LoadDeviceNodeInfo(XElement deviceElement, DiaSharedDeviceProperty sharedDevProperty)
        {
            XElement devNodeInfo = deviceElement.Element("DeviceNodeInfo");
            if (devNodeInfo == null)
                return;
            this.LoadDeviceNodeInfoFromXML(devNodeInfo, sharedDevProperty);
        }

        /// <summary>
        /// A missing element or a missing or non-numeric SlotCount leaves both properties
        /// untouched. SlotCount "2" gives two slots with support on, and "0" turns support off.
        /// </summary>
        protected void LoadFunctionCardInfo(XElement deviceElement, DiaSharedDeviceProperty sharedDevProperty)
        {
            XElement xelement = deviceElement.Element("FunctionCard");
            if (xelement == null)
                return;
            int result;
            if (!int.TryParse(xelement.Attribute("SlotCount")?.Value, out result))
                return;
            sharedDevProperty.FunctionCardSlotsCount = result;
            sharedDevProperty.SupportFunctionCards = result != 0;
        }

        /// <summary>
        /// The ValidateInfo object is attached only when the element exists; inside it, each field
        /// is set only when its attribute parses, otherwise it keeps the ValidateInfo default.
        /// </summary>
        protected void LoadValidateInfo(XElement deviceElement, DiaSharedDeviceProperty sharedDevProperty)
        {
            XElement xelement = deviceElement.Element("ValidateInfo");
            if (xelement == null)
                return;
            ValidateInfo validateInfo = new ValidateInfo();
            bool result;
            if (bool.TryParse(xelement.Attribute("CheckSpecialDevice")?.Value, out result))
                validateInfo.CheckSpecialDevice = result;
            if (bool.TryParse(xelement.Attribute("IsSpecialDevice")?.Value, out result))
                validateInfo.IsSpecialDevice = result;
            int result1;
            if (int.TryParse(xelement.Attribute("IoNum")?.Value, out result1))
                validateInfo.IoNum = result1;
            if (int.TryParse(xelement.Attribute("MaxIoNum")?.Value, out result1))
                validateInfo.MaxIoNum = result1;
            if (int.TryParse(xelement.Attribute("MaxSpecialDeviceNum")?.Value, out result1))
                validateInfo.MaxSpecialDeviceNum = result1;
            sharedDevProperty.ValidateInfo = validateInfo;
        }

        /// <summary>
        /// Builds a category chain from the device's direct SubCategory children, matched by local
        /// name so namespaces do not matter. The root is the first one without ParentTypeCategory;
        /// if there are no SubCategory children or no such root, an empty DiaProductCategory is
        /// returned. The root needs a TypeCategory attribute.
        /// </summary>
        private IDiaProductCategory CreateProductCategory(XElement deviceElement)
        {
            IEnumerable<XElement> categoryElements = deviceElement.Elements().Where<XElement>((Func<XElement, bool>)(element => element.Name.LocalName.Equals("SubCategory")));
            if (!categoryElements.Any<XElement>())
                return (IDiaProductCategory)new DiaProductCategory();
            IEnumerable<XElement> source = categoryElements.Where<XElement>((Func<XElement, bool>)(element => element.Attribute("ParentTypeCategory") == null));
            if (!source.Any<XElement>())
                return (IDiaProductCategory)new DiaProductCategory();
            XElement element1 = source.First<XElement>();
            string categoryName = element1.Value;
            string categoryId = element1.Attribute("TypeCategory").Value.Trim();
            DiaProductCategory parentCategory = new DiaProductCategory(categoryName, categoryId, (IDiaProductCategory)null);
            this.AddSubCategories(categoryElements, parentCategory);
            return (IDiaProductCategory)parentCategory;
        }

        /// <summary>
        /// Each level keeps only the first element whose ParentTypeCategory equals the current id,
        /// so the result is a linear chain. With TypeCategory 10 as root, an element with parent 10
        /// and id 20, and another with parent 20, the chain runs 10, 20, then the third one.
        /// </summary>
        private void AddSubCategories(
          IEnumerable<XElement> subCategoryElements,
          DiaProductCategory parentCategory)
        {
            XElement xelement = subCategoryElements.FirstOrDefault<XElement>((Func<XElement, bool>)(element =>
            {
                // The parent attribute is compared without trimming against the trimmed
                // CategoryId, so surrounding spaces in ParentTypeCategory prevent a match.
                return element.Attribute("ParentTypeCategory") != null && element.Attribute("ParentTypeCategory").Value.Equals(parentCategory.CategoryId);
            }));
            if (xelement == null)
                return;
            string categoryName = xelement.Value;
            string categoryId = xelement.Attribute("TypeCategory").Value.Trim();
            DiaProductCategory parentCategory1 = new DiaProductCategory(categoryName, categoryId, (IDiaProductCategory)null);
            parentCategory.Child = (IDiaProductCategory)parentCategory1;
            this.AddSubCategories(subCategoryElements, parentCategory1);
        }

        /// <summary>
        /// Returns null when the product type is None, which drops the whole device. The port list
        /// is loaded before any DeviceProperty is created, because CreateDeviceProperty uses an
        /// empty list to decide whether to fall back to the DDF description or Category numbers.
        /// </summary>
        private DiaSharedDeviceProperty CreateSharedDeviceProperty(XElement deviceElement)
        {
            string series = string.Empty;
            XAttribute xattribute = deviceElement.Attribute("Series");
            if (xattribute != null)
                series = xattribute.Value.Trim();
            ProductType productType = this.GetProductType(deviceElement);
            // Checked before anything else is read, so an unrecognised device costs no further
            // parsing.
            if (productType == ProductType.None)
                return (DiaSharedDeviceProperty)null;
            ProductConfigType configType = this.GetConfigType(deviceElement);
            string prodSeries = this.GetProdSeries(deviceElement);
            int rackType;
            RackPosition rackPosition;
            this.GetRackInfo(deviceElement, out rackType, out rackPosition);
            IDiaProductCategory cat = this.CreateProductCategory(deviceElement);
            DiaSharedDeviceProperty sharedDevProperty = new DiaSharedDeviceProperty(series, cat);
            sharedDevProperty.ProductType = productType;
            sharedDevProperty.ProdSeries = prodSeries;
            sharedDevProperty.ConfigType = configType;
            sharedDevProperty.RackType = rackType;
            sharedDevProperty.RackPosition = rackPosition;
            sharedDevProperty.DynamicFormat = this.GetDynamicFormat(deviceElement);
            this.LoadPortList(deviceElement, sharedDevProperty);
            this.LoadDeviceAppearInfo(deviceElement, sharedDevProperty);
            this.LoadDeviceNodeInfo(deviceElement, sharedDevProperty);
            this.LoadFunctionCardInfo(deviceElement, sharedDevProperty);
            this.LoadValidateInfo(deviceElement, sharedDevProperty);
            return sharedDevProperty;
        }

        /// <summary>
        /// With a Product element, each of its child elements becomes a variant with its own
        /// identity attributes, Name attribute and CompatibleVer, and an empty Product gives no
        /// properties. Without Product, one property is built from the Device element's Name child
        /// element and its own attributes. All variants share sharedDevProperty.
        /// </summary>
        private void CreateDevicePropertyList(
          XElement deviceElement,
          DiaSharedDeviceProperty sharedDevProperty,
          List<IDiaDeviceProperty> devPropertyList)
        {
            ProductType productType = sharedDevProperty.ProductType;
            XElement xelement = deviceElement.Element("Product");
            if (xelement != null)
            {
                foreach (XElement element in xelement.Elements())
                {
                    XAttribute xattribute1 = element.Attribute("Name");
                    string productName = xattribute1 != null ? xattribute1.Value : string.Empty;
                    string compatibleVersion = element.Attribute("CompatibleVer")?.Value;
                    IDiaDeviceIdentification deviceId = this.CreateDeviceId(deviceElement, element, productType);
                    devPropertyList.Add((IDiaDeviceProperty)this.CreateDeviceProperty(deviceElement, sharedDevProperty, deviceId, productName, compatibleVersion));
                }
            }
            else
            {
                XElement xelement1 = deviceElement.Element("Name");
                string productName = xelement1 != null ? xelement1.Value : string.Empty;
                string compatibleVersion = deviceElement.Attribute("CompatibleVer")?.Value;
                IDiaDeviceIdentification deviceId = this.CreateDeviceId(deviceElement, productType);
                devPropertyList.Add((IDiaDeviceProperty)this.CreateDeviceProperty(deviceElement, sharedDevProperty, deviceId, productName, compatibleVersion));
            }
        }

        /// <summary>
        /// Identity attributes come only from the variant element. Product class, code and DDF
        /// version start from the Device element's DIAStudioID and are then overridden one by one
        /// by the variant's attributes, so a variant ProdCode of Y replaces a DIAStudioID ProdCode
        /// of X while the class may still come from DIAStudioID.
        /// </summary>
        private IDiaDeviceIdentification CreateDeviceId(
          XElement deviceElement,
          XElement ddfElement,
          ProductType productType)
        {
            int result = 0;
            string productClass = string.Empty;
            string productCode = string.Empty;
            string ddfVersion = string.Empty;
            XAttribute xattribute1 = ddfElement.Attribute("Type");
            XAttribute xattribute2 = ddfElement.Attribute("Id");
            XAttribute xattribute3 = ddfElement.Attribute("ModuleId");
            XAttribute xattribute4 = ddfElement.Attribute("Version");
            if (xattribute1 != null)
                int.TryParse(xattribute1.Value, out result);
            string id = xattribute2 == null ? string.Empty : xattribute2.Value.Trim();
            string moduleId = xattribute3 == null ? string.Empty : xattribute3.Value;
            string version = xattribute4 == null ? string.Empty : xattribute4.Value;
            this.LoadDeltaDDFInfo(deviceElement, ref productClass, ref productCode, ref ddfVersion);
            XAttribute xattribute5 = ddfElement.Attribute("ProdClassCode");
            if (xattribute5 != null)
                productClass = xattribute5.Value;
            XAttribute xattribute6 = ddfElement.Attribute("ProdCode");
            if (xattribute6 != null)
                productCode = xattribute6.Value;
            XAttribute xattribute7 = ddfElement.Attribute("DDFVersion");
            if (xattribute7 != null)
                ddfVersion = xattribute7.Value;
            DeviceCategory deviceCategory = this.GetDeviceCategory(productType);
            IDiaDeviceIdentification diaDeviceIdentification;
            // The module-id overload is chosen only when the variant has a non-empty ModuleId;
            // both overloads get the same category, product type and DDF fields.
            diaDeviceIdentification = !string.IsNullOrEmpty(moduleId) ? this.DeviceIdFactory.Create(result, id, version, moduleId, deviceCategory, productType, productClass, productCode, ddfVersion) : this.DeviceIdFactory.Create(result, id, version, deviceCategory, productType, productClass, productCode, ddfVersion);
            return diaDeviceIdentification;
        }

        /// <summary>
        /// Used when the device has no Product element; everything is read from the Device element
        /// itself, with no per-variant overrides.
        /// </summary>
        private IDiaDeviceIdentification CreateDeviceId(XElement deviceElement, ProductType productType)
        {
            int type = 0;
            string id = string.Empty;
            string version = string.Empty;
            string moduleId = string.Empty;
            string productClass = string.Empty;
            string productCode = string.Empty;
            string ddfVersion = string.Empty;
            this.LoadDeviceIdentification(deviceElement, ref type, ref id, ref version, ref moduleId);
            this.LoadDeltaDDFInfo(deviceElement, ref productClass, ref productCode, ref ddfVersion);
            DeviceCategory deviceCategory = this.GetDeviceCategory(productType);
            IDiaDeviceIdentification diaDeviceIdentification;
            diaDeviceIdentification = !string.IsNullOrEmpty(moduleId) ? this.DeviceIdFactory.Create(type, id, version, moduleId, deviceCategory, productType, productClass, productCode, ddfVersion) : this.DeviceIdFactory.Create(type, id, version, deviceCategory, productType, productClass, productCode, ddfVersion);
            return diaDeviceIdentification;
        }

        /// <summary>
        /// Sets name and version, adds Vendor and Description only when their text is non-empty,
        /// then fills gaps from the DDF description. Because the port list is shared, the first
        /// variant that fills it fixes the ports for all later variants, whereas appearance taken
        /// from the description is stored per variant and looked up again each time.
        /// </summary>
        private DiaDeviceProperty CreateDeviceProperty(
          XElement deviceElement,
          DiaSharedDeviceProperty sharedDevProperty,
          IDiaDeviceIdentification deviceId,
          string productName,
          string compatibleVersion)
        {
            DiaDeviceProperty devProperty = new DiaDeviceProperty(deviceId, (IDiaSharedDeviceProperty)sharedDevProperty);
            devProperty.ProductName = productName;
            devProperty.CompatibleVersion = compatibleVersion;
            XElement xelement1 = deviceElement.Element("Vendor");
            if (xelement1 != null && !string.IsNullOrEmpty(xelement1.Value))
                devProperty.VendorName = xelement1.Value;
            XElement xelement2 = deviceElement.Element("Description");
            if (xelement2 != null && !string.IsNullOrEmpty(xelement2.Value))
                devProperty.Description = xelement2.Value;
            IDiaDeviceDescription diaDeviceDescription = (IDiaDeviceDescription)null;
            // The DDF lookup is tried only when both product class and product code are non-blank;
            // otherwise no description is used and the Category fallback below is the only source
            // of ports.
            if (!string.IsNullOrWhiteSpace(devProperty.Id.ProductClass) && !string.IsNullOrWhiteSpace(devProperty.Id.ProductCode))
                diaDeviceDescription = this.DeltaDDFManager.CreateDDFByDeltaProductCode(devProperty.Id);
            if (diaDeviceDescription != null)
            {
                if (sharedDevProperty.AppearanceInfo == null)
                    this.LoadDeviceAppearInfoFromDeltaDDF(diaDeviceDescription, devProperty);
                if (!sharedDevProperty.PortList.Any<IPort>())
                    this.LoadPortListFromDeltaDDF(diaDeviceDescription, sharedDevProperty);
            }
            // Runs whether or not a description was found, so a device with no XML ports and no
            // description ports still gets ports from its Category numbers.
            if (!sharedDevProperty.PortList.Any<IPort>())
                this.CreatePortList(deviceElement, sharedDevProperty);
            return devProperty;
        }

        /// <summary>
        /// Looks at Category elements at any depth. Each whose text is an integer that the fieldbus
        /// helper recognises adds a slave port with id DEFAULT_PORTID; these ports are added
        /// directly without overlap linking, and unrecognised categories are skipped.
        /// </summary>
        protected void CreatePortList(XElement deviceElement, DiaSharedDeviceProperty sharedDevProperty)
        {
            IEnumerable<XElement> descendants = deviceElement.Descendants("Category");
            if (!descendants.Any<XElement>())
                return;
            foreach (XElement xelement in descendants)
            {
                int result1;
                FBusType result2;
                FieldbusNodeRole result3;
                if (int.TryParse(xelement.Value, out result1) && APEnvironment.FieldbusHelper.GetFieldbusInfo(result1, out result2, out result3))
                {
                    PortType defaultPortType = this.PortFactory.GetDefaultPortType(result2);
                    IPort port = this.PortFactory.Create(DEFAULT_PORTID, defaultPortType, result2, Guid.NewGuid());
                    port.IsMaster = false;
                    // Ethernet and EtherCAT ports get a default IP address, while every other port
                    // type gets the default station id instead.
                    switch (defaultPortType)
                    {
                        case PortType.Ethernet:
                            port.IPAddress = DEFAULT_ETHERNET_IP_ADDRESS;
                            break;
                        case PortType.EtherCAT:
                            port.IPAddress = DEFAULT_ETHERCAT_IP_ADDRESS;
                            break;
                        default:
                            port.StationInfo = DEFAULT_STATION_ID;
                            break;
                    }
                    sharedDevProperty.PortList.Add(port);
                    foreach (FBusType type in APEnvironment.FieldbusHelper.SplitFieldbusType(result2))
                        sharedDevProperty.AddFieldbusType(type);
                }
            }
        }
    }
}
