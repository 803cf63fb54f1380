// Stand-in of the host (IDE core) type EthercatScanFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// The scanner of an EtherCAT master's network (module type 64): asks the master (its online device) for its slaves, shows their
    /// station address and alias in the scan dialog, and writes the alias of the selected slave to its EEPROM ("Assign Address").
    /// The slave list is read with one service of this build's own layout (the product's is not in the repository): group
    /// <see cref="SCAN_SERVICE_GROUP"/>, service <see cref="SCAN_SERVICE"/>; the reply holds a complex tag <see cref="TAG_SLAVE"/> per
    /// slave with data tags vendor id, product code, revision (4 bytes each), station address, alias (2 bytes each) and type name.
    /// </summary>
    [TypeGuid("{C1E8A3D5-4F27-4B96-8E0A-5D3B7F21C694}")]
    public class EthercatScanFactory : IDeviceScannerFactory
    {
        public const int ETHERCAT_MASTER_MODULE_TYPE = 64;
        public const int ETHERCAT_SLAVE_DEVICE_TYPE = 65;
        public const ushort SCAN_SERVICE_GROUP = 0x0064;
        public const ushort SCAN_SERVICE = 0x0001;
        public const uint TAG_SLAVE = 0x81;
        public const uint TAG_VENDOR_ID = 0x01;
        public const uint TAG_PRODUCT_CODE = 0x02;
        public const uint TAG_REVISION = 0x03;
        public const uint TAG_STATION_ADDRESS = 0x04;
        public const uint TAG_ALIAS = 0x05;
        public const uint TAG_TYPE_NAME = 0x06;

        /// <summary>The parameter ids of the station address and the alias (as the slave's connector parameters have them).</summary>
        public const long PARAMETER_STATION_ADDRESS = 1074855937L;
        public const long PARAMETER_ALIAS = 1074855938L;

        const int COLUMN_ADDRESS = 2;
        const int COLUMN_ALIAS = 3;

        Button _btAssignAddress;
        List<DeviceScanAdditionalParameters> _selectedParameters;

        /// <summary>The master the alias of the selected slave is written through.</summary>
        public Guid MasterGuid { get; set; }

        public bool Enabled(int iDeviceType, out bool bMatch)
        {
            bMatch = GetMatch(iDeviceType);
            return bMatch;
        }

        public bool GetMatch(int iDeviceType)
        {
            return iDeviceType == ETHERCAT_MASTER_MODULE_TYPE;
        }

        /// <summary>A station address or alias is a number from 0 to 65535.</summary>
        public bool CheckInput(DeviceScanAdditionalParameters Additionalparams, string stData)
        {
            return ushort.TryParse(stData, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
        }

        /// <summary>The button "Assign Address" (enabled while a slave is selected).</summary>
        public List<Control> GetAdditionalControls(int iDeviceType)
        {
            if (_btAssignAddress == null)
            {
                _btAssignAddress = new Button { Name = "_btAssignAddress", Text = "Assign Address", AutoSize = true, Enabled = false };
                _btAssignAddress.MouseClick += btAssignAddress_MouseClick;
            }
            return new List<Control> { _btAssignAddress };
        }

        public List<DeviceScanAdditionalParameters> GetAdditionalParameters(int iDeviceType)
        {
            return new List<DeviceScanAdditionalParameters>
            {
                NewParameter(COLUMN_ADDRESS, "Address", PARAMETER_STATION_ADDRESS, false, null),
                NewParameter(COLUMN_ALIAS, "Alias address", PARAMETER_ALIAS, true, null),
            };
        }

        DeviceScanAdditionalParameters NewParameter(int nColumn, string stName, long lParameterId, bool bEditable, string stValue)
        {
            return new DeviceScanAdditionalParameters
            {
                nColumnIndex = nColumn,
                nIndex = nColumn - COLUMN_ADDRESS,
                stColumnName = stName,
                lParameterID = lParameterId,
                bEditable = bEditable,
                wLen = 2,
                wType = 6,
                factory = this,
                stValue = stValue,
            };
        }

        /// <summary>The values are written by the scan dialog into the slave's connector parameters (with the same ids): nothing left to save.</summary>
        public bool SaveData(List<DeviceScanAdditionalParameters> paramlist, IDeviceObject device, IDeviceObject rootdevice)
        {
            return true;
        }

        public bool FilterData(List<DeviceScanAdditionalParameters> paramlist)
        {
            return true;
        }

        public void DeviceSelectChanged(List<DeviceScanAdditionalParameters> paramlist)
        {
            _selectedParameters = paramlist;
            if (_btAssignAddress != null)
                _btAssignAddress.Enabled = paramlist != null;
        }

        public bool IdentifyButtonAvailable(int iDeviceType)
        {
            return false;
        }

        public bool NominateButtonAvailable(int iDeviceType)
        {
            return false;
        }

        public bool UploadDeviceDescriptionAvailable(int iDeviceType)
        {
            return false;
        }

        public string ConvertStringFromParameter(int iDeviceType, long lParameterID, IServiceTagReader str, ref bool bUseDefaultConverter)
        {
            bUseDefaultConverter = true;
            return null;
        }

        public byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter)
        {
            bUseDefaultConverter = true;
            return null;
        }

        /// <summary>The id of the EtherCAT slave description: vendor id and product code in hexadecimal ("2_04A23052").</summary>
        public string GetDeviceType(int iDeviceType, int iVendorID, int iProductID, int iRevision, List<DeviceScanAdditionalParameters> paramlist)
        {
            return ((uint)iVendorID).ToString("X", CultureInfo.InvariantCulture) + "_" + ((uint)iProductID).ToString("X8", CultureInfo.InvariantCulture);
        }

        public IDeviceDescriptionConverterFactory GetConverter()
        {
            return null;
        }

        public bool NominateButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return false;
        }

        public bool IdentifyButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return false;
        }

        public void UploadButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
        }

        /// <summary>Asks the master (its online device, which must be connected) for its slaves: one device per slave, in bus order.</summary>
        public List<ScannerDeviceItem> ScanForDevices(IDeviceObject rootdevice)
        {
            if (rootdevice == null)
                throw new ArgumentNullException("rootdevice");
            MasterGuid = rootdevice.MetaObject.ObjectGuid;
            IOnlineDevice device = SystemInstances.OnlineMgr.GetOnlineDevice(MasterGuid);
            if (!device.IsConnected)
                throw new DeviceNotConnectedException();
            ITaggedServiceWriter request = device.CreateService(SCAN_SERVICE_GROUP, SCAN_SERVICE);
            IServiceReader reply = device.EndExecuteService(device.BeginExecuteService(request, null, null));
            var items = new List<ScannerDeviceItem>();
            IServiceTagEnumerator slaves = reply.GetEnumerator();
            while (slaves.MoveNext())
            {
                if (slaves.Current.TagId == TAG_SLAVE)
                    items.Add(ReadSlave(slaves.Current));
            }
            return items;
        }

        ScannerDeviceItem ReadSlave(IServiceTagReader slave)
        {
            var item = new ScannerDeviceItem { iDeviceType = ETHERCAT_SLAVE_DEVICE_TYPE };
            string stAddress = null, stAlias = null;
            IServiceTagEnumerator tags = slave.GetEnumerator();
            while (tags.MoveNext())
            {
                IServiceTagReader tag = tags.Current;
                switch (tag.TagId)
                {
                    case TAG_VENDOR_ID:
                        item.iVendorId = BitConverter.ToInt32(tag.ReadBytes(), 0);
                        break;
                    case TAG_PRODUCT_CODE:
                        item.iProductID = BitConverter.ToInt32(tag.ReadBytes(), 0);
                        break;
                    case TAG_STATION_ADDRESS:
                        stAddress = tag.ReadUShort().ToString(CultureInfo.InvariantCulture);
                        break;
                    case TAG_ALIAS:
                        stAlias = tag.ReadUShort().ToString(CultureInfo.InvariantCulture);
                        break;
                    case TAG_TYPE_NAME:
                        item.DeviceType = tag.ReadString(Encoding.UTF8);
                        break;
                }
            }
            item.AdditionalParams.Add(NewParameter(COLUMN_ADDRESS, "Address", PARAMETER_STATION_ADDRESS, false, stAddress));
            item.AdditionalParams.Add(NewParameter(COLUMN_ALIAS, "Alias address", PARAMETER_ALIAS, true, stAlias));
            return item;
        }

        public void IdentifyDevice(IDeviceObject rootdevice, ScannerDeviceItem scandevice, bool bIdentifyOn)
        {
        }

        public void NominateDevice(IDeviceObject rootdevice, ScannerDeviceItem scandevice)
        {
        }

        /// <summary>"Assign Address": writes the alias shown for the selected slave to its EEPROM (through the master at its station address).</summary>
        void btAssignAddress_MouseClick(object sender, MouseEventArgs e)
        {
            DeviceScanAdditionalParameters address = _selectedParameters?.Find(p => p.lParameterID == PARAMETER_STATION_ADDRESS);
            DeviceScanAdditionalParameters alias = _selectedParameters?.Find(p => p.lParameterID == PARAMETER_ALIAS);
            if (address == null || alias == null
                || !ushort.TryParse(address.stValue, out ushort usAddress) || !ushort.TryParse(alias.stValue, out ushort usAlias))
                return;
            IETCServices services = CreateServices();
            if (services == null)
            {
                SystemInstances.Engine.MessageService.Error("There are no EtherCAT online services.");
                return;
            }
            services.MasterGuid = MasterGuid;
            services.SlaveAddress = usAddress;
            bool bSent;
            try
            {
                bSent = services.SendETCService(ETCOnlineServiceType.eoeStation, usAlias,
                    (writer, service) => { writer.Write(usAlias); writer.Write((byte)0); },
                    (reader, service) => true,
                    result => services.CloseService());
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(ex.Message);
                return;
            }
            if (!bSent)
                SystemInstances.Engine.MessageService.Error(string.Format(CultureInfo.CurrentCulture, "The alias of the slave at address {0} could not be written.", usAddress));
        }

        /// <summary>The EtherCAT online services of the plug-ins (the first registered).</summary>
        static IETCServices CreateServices()
        {
            foreach (Guid typeGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IETCServices).FullName))
                return (IETCServices)ComponentManager.Singleton.CreateInstance(typeGuid);
            return null;
        }

        /// <summary>
        /// The devices of a scan as the tree of the scan dialog (added for 075, whose patch replaces it): a module (type 68)
        /// goes below the slave before it; a slave gets the installed slave descriptions whose id starts with its vendor
        /// and product code ("vendor_product" in hex) and the name of the first, or, without one, is marked as an error.
        /// The slaves, in the order scanned.
        /// </summary>
        public List<IScannedDevice> ScanDevicesToTree(List<IScannedDevice> scannedDevices)
        {
            var result = new List<IScannedDevice>();
            IList<IDeviceDescription> descriptions = new DevDescFilter().EthercatSlaves;
            IScannedDevice slave = null;
            foreach (IScannedDevice device in scannedDevices ?? new List<IScannedDevice>())
            {
                if (device.DeviceType == ETHERCAT_MODULE_DEVICE_TYPE && slave != null)
                {
                    device.Index = slave.SubDeviceCount;
                    slave.AddSubDevice(device);
                    continue;
                }
                string stId = device.VendorId.ToString("X", CultureInfo.InvariantCulture) + "_" + device.ProductID.ToString("X", CultureInfo.InvariantCulture).PadLeft(8, '0');
                var matches = new List<IDeviceDescription>();
                foreach (IDeviceDescription description in descriptions)
                {
                    if (description.DeviceIdentification.Type == device.DeviceType && description.DeviceIdentification.Id.StartsWith(stId, StringComparison.OrdinalIgnoreCase))
                        matches.Add(description);
                }
                if (matches.Count > 0)
                {
                    device.DeviceID = matches[0].DeviceIdentification.Id;
                    device.AddMultiDevDesc(matches);
                    device.DeviceName = device.BuildIecIdentifier(matches[0].DeviceInfo.Name);
                }
                else
                {
                    device.DeviceError = true;
                }
                result.Add(device);
                slave = device;
            }
            return result;
        }

        public const int ETHERCAT_MODULE_DEVICE_TYPE = 68;

        /// <summary>
        /// Whether two connectors fit each other: one is a parent and the other a child connector, and an interface of the one
        /// (its interface or one of its additional interfaces) is an interface of the other.
        /// </summary>
        static bool CheckMatchInterface(IConnector7 parentConnector, IConnector7 childConnector)
        {
            if (parentConnector == null || childConnector == null || parentConnector.ConnectorRole == childConnector.ConnectorRole)
                return false;
            var interfaces = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { parentConnector.Interface };
            foreach (object additional in parentConnector.AdditionalInterfaces ?? new System.Collections.ArrayList())
                interfaces.Add(additional as string);
            if (interfaces.Contains(childConnector.Interface))
                return true;
            foreach (object additional in childConnector.AdditionalInterfaces ?? new System.Collections.ArrayList())
            {
                if (interfaces.Contains(additional as string))
                    return true;
            }
            return false;
        }
    }
}
