/*
 * Derives a default base name for a device from its identification, device-repository properties,
 * position under its parent, and its current object name, and reports whether the caller should
 * make that name unique. The IDeviceObject and shorter GetName overloads all end in the
 * five-argument GetName. It tries, in order: an AX5 local-bus exclusion, a white-list lookup,
 * rules keyed on the identification type, an EtherCAT product name, then the old name with numeric
 * suffixes stripped, and finally a default name turned into an IEC identifier. GetNameForCommand
 * adds uniqueness on top through DeviceNameHelper. TryParsingBaseName removes one "_<integer>"
 * suffix and is called in loops to strip several. The only shared state is the singleton instance.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Resources;

namespace PelreLin.FenlaRex.Core.Utilities
{
    internal partial class DeviceUnifiedNameHelper : IDeviceUnifiedNameHelper, IUtility
    {
        /// <summary>
        /// Backing field for the singleton, created on the first read of Instance.
        /// </summary>
        private static DeviceUnifiedNameHelper _instance;

        /// <summary>
        /// Lazily creates the single helper instance on first access and returns the same object
        /// afterwards.
        /// </summary>
        public static DeviceUnifiedNameHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DeviceUnifiedNameHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Fixed base names produced by the controller, slave and fieldbus-master rules further
        /// down.
        /// </summary>
        private const string CONTROLLER_NAME = "Controller";
        private const string SLAVE_NAME = "Slave";
        private const string EtherCAT_NAME = "EtherCAT";
        private const string Ethernet_NAME = "Ethernet";
        private const string CANopen_NAME = "CANbus";
        private const string Modbus_NAME = "Modbus";

        // (0x1006): DeviceIdentification.typeController
        private const int CONTROLLER_DEVICE_TYPE = 0x1006;

        // (0x04e1): DeviceIdentification.typeSoftMotionGeneralAxisPool
        private const int SOFTMOTION_GENERAL_AXIS_POOL_TYPE = 0x04e1;


        /// <summary>
        /// Chooses the identification and the old name to pass to the five-argument GetName. When
        /// the object implements IDeviceObject5, the non-simulation identification is preferred.
        /// </summary>
        public bool GetName(IDeviceObject deviceObject, out string name)
        {
            IDeviceIdentification deviceIdentification;

            if (deviceObject is IDeviceObject5 deviceObject5)
            {
                deviceIdentification = deviceObject5.DeviceIdentificationNoSimulation;
            }
            else
            {
                deviceIdentification = deviceObject.DeviceIdentification;
            }

            // Without a MetaObject there is no object guid and no parent. The device's
            // DefaultInstanceName serves as the old name when it is non-empty; otherwise
            // DeviceInfo.Name is used.
            if (deviceObject.MetaObject == null)
            {
                return GetName(deviceIdentification,
                               deviceObject.DeviceInfo is IDeviceInfo2 deviceInfo2 && !String.IsNullOrEmpty(deviceInfo2.DefaultInstanceName)
                                ? deviceInfo2.DefaultInstanceName
                                : deviceObject.DeviceInfo.Name,
                               out name,
                               Guid.Empty);
            }

            // TryParsingBaseName hands back the whole name when there is no numeric suffix.
            // stOldName is therefore empty only when the object's own name is empty.
            TryParsingBaseName(deviceObject.MetaObject.Name, out string stOldName);

            if(String.IsNullOrEmpty(stOldName))
            {
            // An empty object name falls back to the same default-instance-name rule as above, and
            // the parent guid is dropped.
            string sDefaultName = deviceObject.DeviceInfo is IDeviceInfo2 deviceInfo2DiffName && !String.IsNullOrEmpty(deviceInfo2DiffName.DefaultInstanceName)
                        ? deviceInfo2DiffName.DefaultInstanceName
                        : deviceObject.DeviceInfo.Name;

                return GetName(deviceIdentification,
                               deviceObject.MetaObject.ObjectGuid,
                               sDefaultName,
                               out name,
                               Guid.Empty);
            }

            // The full object name, suffix included, is passed on; the five-argument overload does
            // its own stripping.
            return GetName(deviceIdentification,
                           deviceObject.MetaObject.ObjectGuid,
                           deviceObject.MetaObject.Name,
                           out name,
                           deviceObject.MetaObject.ParentObjectGuid);
        }

        /// <summary>
        /// Convenience overload that uses an empty old name, so the default-name step at the end is
        /// what supplies the result.
        /// </summary>
        public bool GetName(IDeviceIdentification deviceIdentification, out string name, Guid parentObjectGuid)
        {
            return GetName(deviceIdentification, string.Empty, out name, parentObjectGuid);
        }

        public bool GetName(IDeviceIdentification deviceIdentification, string oldName, out string name, Guid parentObjectGuid)
        {
            return GetName(deviceIdentification, Guid.Empty, oldName, out name, parentObjectGuid);
        }

        /// <summary>
        /// The return value tells the caller whether the name should get a numeric suffix or be
        /// made unique. It is false only for AX5 local-bus devices and for type rules that report
        /// needSuffix false; every other path returns true.
        /// </summary>
        public bool GetName(IDeviceIdentification deviceIdentification, Guid deviceObjectGuid, string oldName, out string name, Guid parentObjectGuid)
        {
            // Local-bus devices under an AX5 master are not renamed at all.
            if (IsAX5LocalIOBusDevice(deviceIdentification, parentObjectGuid))
            {
                name = string.Empty;
                return false;
            }

            // (white list has most high priority, if it is a white list device, set and return it) //

            if (CheckinWhiteList(deviceIdentification, out name))
            {
                return true;
            }

            // (by type) //
            if (TryGetDeviceNameByType(deviceIdentification, oldName, out name, out bool needSuffix))
            {
                // if strName is empty and needSuffix, build identifier from oldName. //
                if (String.IsNullOrEmpty(name))
                {
                    // The type rule matched but gave no name, as for an empty-device placeholder,
                    // an axis pool, a controller module or a local-bus master. The old name is
                    // kept as it was.
                    name = oldName;
                }
                return needSuffix;
            }

            // (etherCAT) //
            if (TryGetEtherCATDeviceName(deviceIdentification, parentObjectGuid, ref name))
            {
                return true;
            }

            // the state name has been added in strOldName EX. "Analog_IO_1", should be recover base name "Analog_IO"
            while (TryParsingBaseName(oldName, out name))
            {
                oldName = name;
            }

            // Only an empty old name reaches this default lookup. If no default exists, name stays
            // empty and the method still returns true.
            if (String.IsNullOrEmpty(name) &&
                TryGetDefaultName(deviceIdentification, out string defaultName))
            {
                name = BuildIECIdentifier(defaultName);
            }

            return true;
        }

        /// <summary>
        /// Decides whether deviceName differs from the IEC form of the device's default name. A
        /// device with no default name counts as user-defined.
        /// </summary>
        public bool CheckIsUserDefinedName(string deviceName, IDeviceIdentification deviceId)
        {
            if (!TryGetDefaultName(deviceId, out string stDefName))
            {
                return true;
            }

            stDefName = BuildIECIdentifier(stDefName);

            // At equal length, only an exact ordinal match counts as the default.
            if (deviceName.Length == stDefName.Length)
            {
                return !deviceName.Equals(stDefName, StringComparison.Ordinal);
            }

            // Only one suffix is stripped. With default "DIO", the name "DIO_3" gives base "DIO"
            // (not user-defined), while "DIO_1_2" gives "DIO_1" (user-defined). A base that comes
            // out empty, as from "_5", is treated as not user-defined.
            TryParsingBaseName(deviceName, out string stBaseName);

            return !(String.IsNullOrEmpty(stBaseName) || stDefName.Equals(stBaseName, StringComparison.Ordinal));
        }

        /// <summary>
        /// Produces the final name for a create or rename command from the user's input. The result
        /// is made unique under the root controller whenever GetName asks for a suffix.
        /// </summary>
        public string GetNameForCommand(int projectHandle, IDeviceIdentification deviceId, Guid guidParent, string inPutDeviceName)
        {
            // (make sure it dose not have suffix) //
            string stBaseName = inPutDeviceName;
            string stDefName;
            // When the loop ends, stDefName holds the input with every numeric suffix removed. If
            // the input has no suffix, it holds the input itself.
            while (TryParsingBaseName(stBaseName, out stDefName))
            {
                stBaseName = stDefName;
            }
            // The stripped base becomes empty only when the input has no letters or digits, e.g.
            // "__".
            stDefName = BuildIECIdentifier(stDefName);

            // (Get root guid) //
            Guid guidRoot;
            // With no parent, the root stays Guid.Empty. Otherwise it is the root controller of
            // the parent in the given project.
            if (guidParent.Equals(Guid.Empty))
            {
                guidRoot = guidParent;
            }
            else
            {
                guidRoot = APEnvironment.PSHelper.GetRootControllerGuid(guidParent, projectHandle);
            }

            string newName;
            if (GetName(deviceId, inPutDeviceName, out newName, guidParent))
            {
                if (string.IsNullOrEmpty(newName))
                {
                    newName = inPutDeviceName;
                }

                // suffix + 1
                newName = DeviceNameHelper.Instance.CreateUniqueIdentifier(newName, guidRoot);
            }
            // (Short Name) it will not becomes empty because digit suffix added.
            else
            {
                // The default name is used only when the input held nothing usable. It is kept as
                // is when the helper reports it unique under the parent, and made unique under the
                // root otherwise.
                if (String.IsNullOrEmpty(stDefName) &&
                    TryGetDefaultName(deviceId, out string defaultName))
                {
                    defaultName = BuildIECIdentifier(defaultName);

                    if (DeviceNameHelper.Instance.CheckUniqueIdentifierRecursive(defaultName, Guid.Empty, guidParent))
                    {
                        newName = defaultName;
                    }
                    else
                    {
                        newName = DeviceNameHelper.Instance.CreateUniqueIdentifier(defaultName, guidRoot);
                    }
                }
                else
                {
                    // In all other no-suffix cases the user's input is returned unchanged, suffix
                    // included.
                    newName = inPutDeviceName;
                }
            }

            return newName;
        }

        /// <summary>
        /// Gives the base name for a pasted device. A true result with an empty name, the default
        /// branch, means no base name is supplied here.
        /// </summary>
        public bool GetPastedBaseName(IDeviceObject deviceObject, out string name)
        {
            // (skip AX5 local IO bus) //
            if (deviceObject.MetaObject == null ||
                IsAX5LocalIOBusDevice(deviceObject.DeviceIdentification, deviceObject.MetaObject.ParentObjectGuid))
            {
                name = String.Empty;
                return false;
            }

            switch (deviceObject.DeviceIdentification.Type)
            {
                // (Empty device: differ from other devices, empty device doesn’t need change its base name) //
                //  Because sometimes users may do not want create any device at the location
                case 0:
                    // An empty device keeps its own name with suffixes stripped. It returns false
                    // when that name is empty or is the empty-device resource name.
                    return TryGetEmptyDeviceName(deviceObject.MetaObject.Name, out name);

                // (if Identification GeneralAxisPool, it dose not be its name) //
                case SOFTMOTION_GENERAL_AXIS_POOL_TYPE:
                    name = String.Empty;
                    return false;

                default:
                    name = String.Empty;
                    return true;
            }
        }

        /// <summary>
        /// Converts text to an identifier made only of letters, decimal digits and single
        /// underscores. Example: "1st-Axis" → "_1st_Axis", and "IO--" → "IO".
        /// </summary>
        public string BuildIECIdentifier(string identifier)
        {
            bool bConvert = false;

            if (String.IsNullOrEmpty(identifier))
            {
                return string.Empty;
            }

            var sb = new StringBuilder();

            // Only ASCII 0–9 trigger the leading underscore, although later non-ASCII decimal
            // digits are kept as they are.
            if ("0123456789".IndexOf(identifier[0]) >= 0)
            {
                sb.Append('_');
                bConvert = true;
            }

            // bConvert records that the last character appended was an underscore. Any run of
            // other characters, including underscores in the input, collapses into one underscore.
            // A leading separator is kept, so "-A" → "_A".
            foreach (char chident in identifier)
            {
                //
                // A letter a to z
                // A letter A to Z
                //
                System.Globalization.UnicodeCategory uc = Char.GetUnicodeCategory(chident);
                if (uc == System.Globalization.UnicodeCategory.LowercaseLetter
                    || uc == System.Globalization.UnicodeCategory.UppercaseLetter
                    || uc == System.Globalization.UnicodeCategory.OtherLetter
                //
                // A digit 0 to 9
                //
                    || uc == System.Globalization.UnicodeCategory.DecimalDigitNumber
                    )
                {
                    sb.Append(chident);
                    bConvert = false;
                }
                else if (!bConvert)
                {
                    sb.Append('_');
                    bConvert = true;
                }
            }

            if (bConvert)
            {
                // Drops a trailing underscore. An input made only of separators, such as "-",
                // therefore ends up empty.
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();

        }

        /// <summary>
        /// Returns true only for a device that has a repository entry, is not itself a master
        /// adapter, whose grandparent is a fieldbus master, and whose own adapter property names
        /// the local bus. Any lookup that fails on the way gives false.
        /// </summary>
        public bool IsAX5LocalIOBusDevice(IDeviceIdentification deviceIdentification, Guid parentObjectGuid)
        {
            if (deviceIdentification == null)
            {
                throw new ArgumentNullException(nameof(deviceIdentification), $"{nameof(deviceIdentification)} cannot be null");
            }

            //master AX5 is IDevice_FieldbusAdapter and not EtherCAT master
            if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceIdentification, out var diaDevicePropertyForAX) ||
                DeviceCategory.MasterAdapter == diaDevicePropertyForAX.Id.DeviceCategory)
            {
                return false;
            }

            if (parentObjectGuid.Equals(Guid.Empty))
            {
                return false;
            }

            // The parent guid refers to an object in the current project. The device checked
            // afterwards is that object's parent, i.e. the grandparent of the device being named.
            var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.PSHelper.GetCurrentProjectHandle(), parentObjectGuid);
            if (metaObject == null)
            {
                return false;
            }

            var parentDevice = APEnvironment.DeviceObjectHelper.GetDeviceObject(metaObject.ParentObjectGuid);
            if (parentDevice == null || !APEnvironment.DiaDeviceRepo.GetDeviceProperty(parentDevice.DeviceIdentification, out var diaDeviceProperty))
            {
                return false;
            }

            if (diaDeviceProperty.Id.DeviceCategory != DeviceCategory.FieldbusMaster)
            {
                return false;
            }

            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(deviceIdentification, false, out var diaAdapterProperty))
            {
                return false;
            }

            if (diaAdapterProperty.FieldbusType == FBusType.LocalBus)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Expands "$(DeviceName)" macros, matched case-insensitively, into stDeviceName. Any other
        /// macro is dropped, and an unterminated "$(" ends processing, losing the rest of the text.
        /// Example: "IO_$(DeviceName)_$(X)" with "DIO" → "IO_DIO_", while "A$(DeviceName" → "A".
        /// </summary>
        public string GetBaseName(string stPattern, string stDeviceName)
        {
            var retvalue = new StringBuilder();

            // (1st, replace built-in macro) //
            int iPos = 0;
            for (; iPos < stPattern.Length;)
            {
                // Search macro prefix $( : 01/10/2012
                int curchar = stPattern.IndexOf("$(", iPos, StringComparison.Ordinal);
                if (curchar > iPos) // Copy characters before the macro Prefix
                {
                    retvalue.Append(stPattern.Substring(iPos, curchar - iPos));
                }
                if (curchar < 0)
                {
                    retvalue.Append(stPattern, iPos, stPattern.Length - iPos);
                    break;
                }
                // Move iPos to point to the character after the prefix
                var pos = curchar + 2;
                // Go to next character: 01/10/2012
                // Search macro postfix ")"
                int endChar = pos < stPattern.Length ? stPattern.IndexOf(")", pos, StringComparison.Ordinal) : -1;
                if (endChar < 0) // invalid pattern
                {
                    break;
                }
                if (stPattern.Substring(pos, endChar - pos).Equals("DeviceName", StringComparison.OrdinalIgnoreCase))
                {
                    retvalue.Append(stDeviceName);
                }
                // Move iPos to point to the character after the postfix 01/10/2012
                iPos = endChar + 1;
            }

            return retvalue.ToString();
        }

        /// <summary>
        /// Returns true when a type rule settles the name; needSuffix then says whether a suffix is
        /// wanted. Returning false passes the decision on to the EtherCAT and old-name steps in
        /// GetName.
        /// </summary>
        private bool TryGetDeviceNameByType(IDeviceIdentification deviceIdentification, string oldName, out string name, out bool needSuffix)
        {
            needSuffix = false;

            switch (deviceIdentification.Type)
            {
                // (Empty device: differ from other devices, empty device doesn’t need change its suffix) //
                //  Because sometimes users may do not want create any device at the location
                case 0:
                    needSuffix = TryGetEmptyDeviceName(oldName, out name);
                    return true;

                // ETHERCAT_SLAVE
                case 65:
                    // A slave with no repository property still gets SLAVE_NAME. One whose product
                    // type is not mapped returns false and falls through.
                    if (TryGetEtherCATSlaveName(deviceIdentification, out name))
                    {
                        needSuffix = true;
                        return true;
                    }
                    return false;

                // ETHERCAT_MODULE
                case 68:
                    if (TryGetEtherCATModuleName(deviceIdentification, out name))
                    {
                        needSuffix = true;
                        return true;
                    }

                    return false;

                // (if Identification GeneralAxisPool, it dose not be its name) //
                case SOFTMOTION_GENERAL_AXIS_POOL_TYPE:
                    name = string.Empty;
                    return true;


                // CONTROLLER_DEVICE_TYPE
                case 4096:
                // Both type values share the controller rule. For module identifications it
                // returns an empty name and no suffix, so the caller keeps the old name.
                case CONTROLLER_DEVICE_TYPE:
                    needSuffix = TryGetControllerName(deviceIdentification, out name);
                    return true;

                // other Fieldbus
                default:
                    if (TryGetFieldbusName(deviceIdentification, out name))
                    {
                        // A local-bus master matches with an empty name, so no suffix is
                        // requested.
                        needSuffix = !string.IsNullOrEmpty(name);
                        return true;
                    }

                    return false;
            }
        }

        /// <summary>
        /// Returns the stripped old name with true. It returns false with an empty name when
        /// oldName is empty or equals the empty-device placeholder from Resource.
        /// </summary>
        private bool TryGetEmptyDeviceName(string oldName, out string name)
        {
            name = string.Empty;
            if (string.IsNullOrEmpty(oldName) || oldName.Equals(Resource.EMPTY_DEVICE_NAME, StringComparison.Ordinal))
            {
                return false;
            }

            // the state name has been added in strOldName EX. "Analog_IO_1", should be recover base name "Analog_IO"
            while (TryParsingBaseName(oldName, out name))
            {
                oldName = name;
            }

            return true;
        }


        /// <summary>
        /// The connection type comes from the repository. Failing that, it comes from the first
        /// connection of the device found through the slave connection of the given guid. A name is
        /// produced only for EtherCAT and a mapped product type; if an earlier condition fails,
        /// short-circuiting leaves name as the caller had it.
        /// </summary>
        private bool TryGetEtherCATDeviceName(IDeviceIdentification deviceIdentification, Guid deviceObjectGuid, ref string name)
        {
            // (Get connectionType) //
            if (!APEnvironment.DiaDeviceRepo.GetFieldbusInfo(deviceIdentification, out var connectionType, out var _))
            {
                if (deviceObjectGuid.Equals(Guid.Empty))
                {
                    return false;
                }

                var connection = APEnvironment.DeviceMgr.GetSlaveConnection(deviceObjectGuid);
                if (connection == null)
                {
                    return false;
                }

                var device = APEnvironment.DeviceMgr.FindDevice(connection.DeviceId);

                if (device == null || !device.Connections.Any())
                {
                    return false;
                }

                connectionType = device.Connections[0].FieldbusType;
            }

            return connectionType.Equals(FBusType.EtherCAT) && APEnvironment.DiaDeviceRepo.GetLatestDeviceProperty(
                                      deviceIdentification.Type, deviceIdentification.Id, out var productProperty) &&
                                  GetNameByDeviceProperty(productProperty, out name);
        }

        /// <summary>
        /// Module identifications are excluded, so only whole controllers get CONTROLLER_NAME.
        /// </summary>
        private bool TryGetControllerName(IDeviceIdentification deviceIdentification, out string name)
        {
            // Module is not controller, it isIDeviceIdentification
            if (deviceIdentification is IModuleIdentification)
            {
                name = string.Empty;
                return false;
            }

            name = CONTROLLER_NAME;
            return true;
        }

        /// <summary>
        /// Fieldbus masters are named by bus family, with all the Ethernet-based buses sharing
        /// Ethernet_NAME. Among slaves, only EtherCAT ones are named. Everything else gives an
        /// empty name and false.
        /// </summary>
        private bool TryGetFieldbusName(IDeviceIdentification deviceIdentification, out string name)
        {
            if (!APEnvironment.DiaDeviceRepo.GetAdapterProperty(deviceIdentification, false, out var adapterPorperty))
            {
                name = string.Empty;
                return false;
            }

            if (adapterPorperty.NodeRole.Equals(FieldbusNodeRole.Master))
            {
                switch (adapterPorperty.FieldbusType)
                {
                    case FBusType.ModbusTcp:
                    case FBusType.UDPbus:
                    case FBusType.EAIbus:
                    case FBusType.EtherNetIP:
                    case FBusType.DOEbus:
                    case FBusType.ECATIPbus:
                        name = Ethernet_NAME;
                        return true;
                    case FBusType.Modbus:
                        name = Modbus_NAME;
                        return true;
                    case FBusType.CANopen:
                        name = CANopen_NAME;
                        return true;
                    case FBusType.LocalBus:
                        // (AX5 local IO-bus uses empty) //
                        name = string.Empty;
                        return true;

                    default:
                        name = string.Empty;
                        return false;
                }
            }
            if (adapterPorperty.NodeRole.Equals(FieldbusNodeRole.Slave) &&
                adapterPorperty.FieldbusType.Equals(FBusType.EtherCAT))
            {
                name = EtherCAT_NAME;
                return true;
            }

            name = string.Empty;
            return false;
        }

        private bool TryGetEtherCATSlaveName(IDeviceIdentification deviceIdentification, out string name)
        {
            if (APEnvironment.DiaDeviceRepo.GetLatestDeviceProperty(deviceIdentification.Type, deviceIdentification.Id,
                    out var productProperty))
            {
                return GetNameByDeviceProperty(productProperty, out name);
            }

            name = SLAVE_NAME;
            return true;
        }

        private bool TryGetEtherCATModuleName(IDeviceIdentification deviceIdentification, out string name)
        {
            name = string.Empty;
            return APEnvironment.DiaDeviceRepo.GetLatestDeviceProperty(deviceIdentification.Type, deviceIdentification.Id,
                       out var productProperty) &&
                   GetNameByDeviceProperty(productProperty, out name);
        }

        /// <summary>
        /// Maps the repository product type to a short base name, and returns false with an empty
        /// name for any unmapped type. A Slave product becomes "DIO" only for the one category id
        /// compared here, and SLAVE_NAME otherwise.
        /// </summary>
        private bool GetNameByDeviceProperty(IDiaDeviceProperty diaDeviceProperty, out string baseName)
        {
            switch (diaDeviceProperty.Id.ProductType)
            {
                case ProductType.Asd:
                case ProductType.Vfd:
                    baseName = "Drive";
                    return true;
                case ProductType.RIO:
                    baseName = "RTU";
                    return true;
                case ProductType.DIO:
                    baseName = "DIO";
                    return true;
                case ProductType.AIO:
                    baseName = "AIO";
                    return true;
                case ProductType.PWR:
                    baseName = "Power";
                    return true;
                case ProductType.PIO:
                    baseName = "PIO";
                    return true;
                case ProductType.COMM_CARD:
                    baseName = "FC";
                    return true;
                case ProductType.NIO:
                    baseName = "NIO";
                    return true;
                case ProductType.MIO:
                    baseName = "MIO";
                    return true;
                case ProductType.Slave:
                    if (diaDeviceProperty.Shared.Category.CategoryId.Equals("R2-EC", StringComparison.Ordinal))
                    {
                        baseName = "DIO";
                    }
                    else
                    {
                        baseName = SLAVE_NAME;
                    }

                    return true;
            }

            baseName = string.Empty;
            return false;
        }

        /// <summary>
        /// The lookup key is "&lt;Type&gt;_&lt;Id&gt;", e.g. Type 65 with Id "X1" gives "65_X1".
        /// The stored name is returned as it is, without IEC conversion or suffix handling.
        /// </summary>
        private bool CheckinWhiteList(IDeviceIdentification identification, out string name)
        {
            if (identification == null)
            {
                name = string.Empty;
                return false;
            }

            string strKey = $"{identification.Type}_{identification.Id}";

            if (DeviceUnifiedNameData.WhiteList.TryGetValue(strKey, out name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits off only the text after the last underscore, and only when int.TryParse accepts
        /// it. "Axis_12" → "Axis" (true); "Axis_" and "Axis_A" stay unchanged (false); a suffix too
        /// large for int also fails. A name with no underscore, including an empty one, is returned
        /// unchanged with false.
        /// </summary>
        public bool TryParsingBaseName(string oldName, out string baseName)
        {
            int underscoreIdx = oldName.LastIndexOf("_", StringComparison.OrdinalIgnoreCase);

            // no "_"
            if (underscoreIdx < 0)
            {
                baseName = oldName;
                return false;
            }

            // suffix is not a number
            if (!int.TryParse(oldName.Substring(underscoreIdx + 1), out _))
            {
                baseName = oldName;
                return false;
            }

            // get base name
            baseName = oldName.Substring(0, underscoreIdx);
            return true;
        }
    }
}
