/*
 * Adds scanned slave devices under a master device and keeps existing slaves in step with new scan
 * data, with helpers for object lookup, identifier naming, compile-error generation and
 * per-channel I/O tables. AddDevices reads the slaves already under the master's parent connector
 * and matches incoming SlaveConfig entries by address. Matching slaves are updated in place, and
 * the rest become new device objects built from the highest-version repository description and
 * named through BuildIecIdentifier and CreateUniqueIdentifier. UpdateSlave then writes each
 * configuration into the device's child connector. All platform services are reached through
 * APEnvironment, which builds one DependencyBag on first use and forwards to its injected
 * providers. ErrorXML turns per-slave error texts into a language-model XML string, and IoConfig
 * maps a slave's IoCode and IdCode0 to the input and output bits it provides.
 */
#pragma warning disable CS1591, CS0109
// ReSharper disable InconsistentNaming

using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

// Resources
using Res = PELTELOR.ElreVia.DeviceEditorASInterface.Strings;

using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;

using System.Xml;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorASInterface
{
    #region ConfigManager

    #region ConfigManager
    /// <summary>
    /// Provides different services for the configuration of the master.
    /// </summary>
    internal class ConfigManager
    {
        /// <summary>
        /// This method returns the <see cref="Guid"/> of the PLC device.
        /// </summary>
        /// <param name="masterInfo">The <see cref="IDeviceManagerInfo"/> of the master.</param>
        /// <returns>Returns the <see cref="Guid"/> of the PLC device.</returns>
        internal static Guid GetPLCGuid(IDeviceManagerInfo masterInfo)
        {
            return GetPLCGuid(masterInfo.ProjectHandle, masterInfo.ObjectGuid);
        }

        /// <summary>
        /// Returns Guid.Empty when GetHostStub finds nothing, that is when objectGuid is empty or
        /// not in the project; otherwise returns the guid of the topmost ancestor, not of
        /// objectGuid itself.
        /// </summary>
        internal static Guid GetPLCGuid(int projectHandle, Guid objectGuid)
        {
            var plcStub = ConfigManager.GetHostStub(projectHandle, objectGuid);

            if (plcStub != null)
                return plcStub.ObjectGuid;
            else
                return Guid.Empty;
        }

        /// <summary>
        /// Follows ParentObjectGuid links upward until a stub has no parent, so the result is the
        /// root of the object tree holding ObjectGuid, or that object's own stub when it has no
        /// parent.
        /// </summary>
        internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
        {
            if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                while (stub.ParentObjectGuid != Guid.Empty)
                    stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
                return stub;
            }

            return null;
        }

        /// <summary>
        /// The ID of object that allows to trigger a custom slave scan.
        /// </summary>
        public const string ScanImportDeviceID = "0000 0001";



        /// <summary>
        /// Adds a list of devices to the master.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="parentGuid">The parent <see cref="Guid"/> (e.g. the master).</param>
        /// <param name="devices">The list of slaves that shoud be added.</param>
        /// <returns>TRUE if the slaves were successfully added, otherwise FALSE.</returns>
        internal static bool AddDevices(int nProjectHandle, Guid parentGuid, List<SlaveConfig> devices)
        {
            // Only the UpdateSlave call for a newly created device assigns result, so the return
            // value reflects the last new slave; updates of existing slaves leave it unchanged,
            // and an empty list returns true.
            bool result = true;

            IObjectFactory objFactory = APEnvironment.CreateDeviceObjectFactory();
            IMetaObject masterObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, parentGuid);
            Guid deviceGuid = Guid.Empty;

            if (masterObj == null || objFactory == null)
                return false;


            // Counts only the devices created in this call, starting at 0, and is passed to
            // AddObject for each new object in creation order.
            int dev = 0;
            var encapsulatingDevice = masterObj.Object as IDeviceObject;
            // The existing slaves are read once before the loop, so two entries in devices with
            // the same new address both get created.
            var defaultID = GetDefaultDeviceID(encapsulatingDevice);
            var existingSlaves = LoadExistingSlaves(encapsulatingDevice);
            foreach (var subdevice in devices)
            {
                // Slaves are matched by Address alone; a matched slave is never recreated and is
                // rewritten only when IsAsiConfigEqual reports a difference.
                var existingSlave = existingSlaves.Find((config) => { return config.Address == subdevice.Address; });
                if (existingSlave != null)
                {
                    if (!existingSlave.IsAsiConfigEqual(subdevice))
                        UpdateSlave(nProjectHandle, existingSlave.ObjectGuid, subdevice);
                    continue;
                }



                // search the latest device version, starting the latest default device
                IDeviceIdentification latestBackupDevice = null;
                // The repository is queried again for each new slave: first the ID from the
                // master's parameter, then the fixed ScanImportDeviceID.
                var availableDevices = APEnvironment.DeviceRepository.GetAllDevices((IRepositorySource)null);
                latestBackupDevice = FindSlaveDeviceIdentification(availableDevices, defaultID);
                if (latestBackupDevice == null)
                    latestBackupDevice = FindSlaveDeviceIdentification(availableDevices, ConfigManager.ScanImportDeviceID);

                // Returns false at once when neither ID is in the repository, leaving any devices
                // already added in this loop in place.
                if (latestBackupDevice == null)
                    return false;

                // Every new slave starts from the same base name, so CreateUniqueIdentifier
                // appends 1, 2, … to keep names apart.
                string stIdentifierBase = BuildIecIdentifier(Res.DefaultASiSlaveName);
                string stUniqueIdentifier = CreateUniqueIdentifier(nProjectHandle, stIdentifierBase);

                // The factory receives the description's type, id and version as strings;
                // AddObject inserts the device under parentGuid with a fresh guid, and
                // ObjectCreated is called only after the object is in the project.
                IDeviceObject newDev = (IDeviceObject)objFactory.Create(new string[] { latestBackupDevice.Type.ToString(), latestBackupDevice.Id, latestBackupDevice.Version });
                deviceGuid = APEnvironment.ObjectMgr.AddObject(nProjectHandle, parentGuid, Guid.NewGuid(), newDev, stUniqueIdentifier, dev);
                objFactory.ObjectCreated(nProjectHandle, deviceGuid);
                dev++;

                result = UpdateSlave(nProjectHandle, deviceGuid, subdevice);
            }

            return result;
        }

        /// <summary>
        /// Falls back to ScanImportDeviceID when the device has no master parent connector, or when
        /// parameter ScanImportDeviceIdentifierID is missing or empty.
        /// </summary>
        internal static string GetDefaultDeviceID(IDeviceObject parentDevice)
        {
            var defaultID = ConfigManager.ScanImportDeviceID;
            var masterConnector = ConfigManager.GetASIMasterConnector(parentDevice);
            if (masterConnector != null)
            {
                var configAdapter = new Util.ParameterSetAdapter(masterConnector.HostParameterSet as IParameterSet2);
                var identifierPara = configAdapter.ReadString(MasterConfigModel.ScanImportDeviceIdentifierID);
                if (identifierPara.Exists && !String.IsNullOrEmpty(identifierPara.StringValue))
                    defaultID = identifierPara.StringValue;
            }
            return defaultID;
        }

        /// <summary>
        /// Picks among SLAVE-type descriptions whose Id equals the given ID; returns null when none
        /// match.
        /// </summary>
        private static IDeviceIdentification FindSlaveDeviceIdentification(IDeviceCollection devs, string defaultSlaveDeviceID)
        {
            IDeviceIdentification id = null;
            foreach (IDeviceDescription dev in devs)
            {
                if (dev.DeviceIdentification.Type == ASiModuleType.SLAVE &&
                    dev.DeviceIdentification.Id == defaultSlaveDeviceID)
                {
                    // Keeps the identification whose Version compares greatest; on equal versions
                    // the one seen first stays.
                    if (id == null || id.Version.CompareTo(dev.DeviceIdentification.Version) < 0)
                        id = dev.DeviceIdentification;
                }
            }
            return id;
        }

        /// <summary>
        /// Checks whether an identifier is unique.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="stIdentifier">The identifier.</param>
        /// <returns>TRUE if the identifier is unique, otherwise FALSE.</returns>
        public static bool CheckUniqueIdentifier(int nProjectHandle, string stIdentifier)
        {
            // An empty identifier is never unique, which also makes CreateUniqueIdentifier skip
            // it.
            if (stIdentifier == "")
                return false;

            Guid[] Guids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stIdentifier);
            foreach (Guid objGuid in Guids)
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
                // Only device objects count as conflicts; other objects with the same name do not
                // block the identifier.
                if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a unique identifier.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="stBaseName">The base name.</param>
        /// <returns>Returns a unique identifier.</returns>
        public static string CreateUniqueIdentifier(int nProjectHandle, string stBaseName)
        {
            int nCounter = 1;
            string stUniqueIdentifier = stBaseName;
            // For base "Slave", where "Slave" and "Slave1" are taken by devices, the loop tries
            // "Slave", then "Slave1", and returns "Slave2".
            while (!CheckUniqueIdentifier(nProjectHandle, stUniqueIdentifier))
            {
                stUniqueIdentifier = stBaseName + nCounter.ToString();
                nCounter++;
            }

            return stUniqueIdentifier;
        }

        /// <summary>
        /// Build an IEC compatible identifier for a given name.
        /// </summary>
        /// <param name="stBase">The name</param>
        /// <returns>IEC compatible identifier.</returns>
        public static string BuildIecIdentifier(string stBase)
        {
            // Requires a non-empty name, since the first character is read before the loop; bForce
            // is set after an underscore is written so that runs of illegal characters collapse
            // into one underscore.
            bool bForce = false;
            StringBuilder sbIdentifier = new StringBuilder();
            //if the first token of the string has ambiguous interpretation(_100_I, _100Text) or is not an identifier (B12_50zu20)
            //build a legal identifier
            if ("0123456789".IndexOf(stBase[0]) >= 0)
            {
                sbIdentifier.Append('_');
                bForce = true;
            }

            //remove all illegal chars 
            foreach (char chCandiadate in stBase)
            {
                // Only ASCII letters and digits are kept. For example "3 Slave-Ä" becomes
                // "_3_Slave_": the leading digit adds "_", the space gives "_", and "-Ä" collapses
                // to a single "_".
                if (chCandiadate >= '0' && chCandiadate <= '9' ||
                    chCandiadate >= 'a' && chCandiadate <= 'z' ||
                    chCandiadate >= 'A' && chCandiadate <= 'Z')
                {
                    sbIdentifier.Append(chCandiadate);
                    bForce = false;
                }
                else if (!bForce)
                {
                    sbIdentifier.Append('_');                    
                    bForce = true;
                }
            }

            string stResult = sbIdentifier.ToString();

            // Adapt the result if it is a keyword.
            IToken token = default(IToken);
            // The scanner reads the first token of the result; if it is not an identifier, such as
            // a keyword, a trailing underscore makes it one.
            APEnvironment.LanguageModelMgr.CreateScanner(name: stResult,
                                               keepWhitespace: false,
                                               keepComments: false,
                                               useDirectives: false,
                                               doNotModify: false).
                                            GetNext(ref token);
            if (token.Type != TokenType.Identifier)
                return stResult + "_"; 
    
            return stResult;
        }


        // Device commands
        public static readonly Guid GUID_PLUGDEVICECOMMAND = new Guid("{3C9BACD6-CC7D-4AE7-90A6-D35FE7685028}");

        /// <summary>
        /// Updates the device parameters of a slave.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="guidDevice">The device <see cref="Guid"/> of the slave.</param>
        /// <returns>TRUE if the update was successful, otherwise FALSE.</returns>
        internal static bool UpdateSlave(int nProjectHandle, Guid guidDevice, SlaveConfig subdevice)
        {
            IMetaObject metaObj = null;
            try
            {
                // SetObject in the finally block commits the object whenever it was opened for
                // modification, even if no slave connector was found or an exception left the
                // loop.
                metaObj = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidDevice);
                if (metaObj != null && metaObj.IsToModify)
                {
                    IDeviceObject dev = metaObj.Object as IDeviceObject;

                    foreach (IConnector con in dev.Connectors)
                    {
                        // Only the first child connector of SLAVE type that is also an IConnector5
                        // receives the data; the method returns false when there is none.
                        if (con.ModuleType == ASiModuleType.SLAVE && con.ConnectorRole == ConnectorRole.Child && (con is IConnector5))
                        {
                            subdevice.SaveData(con);
                            // IO channels are adjusted only after SaveData and only when
                            // CheckGenericDevice accepts the device.
                            if (subdevice.CheckGenericDevice(dev))
                                subdevice.AdjustIOChannel(con);

                            return true;
                        }
                    }

                }
            }
            finally
            {
                // This closes the GetObjectToModify call above.
                if (metaObj != null && metaObj.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(metaObj, true, null);
            }

            return false;
        }



        /// <summary>
        /// Loads the existing slaves.
        /// </summary>
        /// <param name="rootdevice">The device that manages the sub-devices that should be loaded.</param>
        /// <returns>A list of all existing slaves.</returns>
        internal static List<SlaveConfig> LoadExistingSlaves(IDeviceManagerInfo rootdevice)
        {
            List<SlaveConfig> slaves = new List<SlaveConfig>();

            // Uses only the first connector returned for the MASTER parent role; with none, the
            // list is empty.
            foreach (IConnector con in rootdevice.FindConnectors(ASiModuleType.MASTER, ConnectorRole.Parent))
            {
                slaves = LoadExistingSlaves(con);
                return slaves;
            }
            return slaves;
        }

        internal static List<SlaveConfig> LoadExistingSlaves(IDeviceObject rootdevice)
        {
            List<SlaveConfig> slaves = new List<SlaveConfig>();

            foreach (IConnector con in rootdevice.Connectors)
            {
                // Uses the same test as GetASIMasterConnector, so only the first matching master
                // connector's slaves are loaded.
                if (   (con.ModuleType == ASiModuleType.MASTER)
                    && (con.ConnectorRole == ConnectorRole.Parent)
                    && (con is IConnector5))
                {
                    slaves = LoadExistingSlaves(con);
                    return slaves;
                }
            }
            return slaves;
        }

        /// <summary>
        /// Returns null for a null device or when no connector is a MASTER parent that is also an
        /// IConnector5.
        /// </summary>
        private static IConnector GetASIMasterConnector(IDeviceObject rootdevice)
        {
            if (rootdevice != null)
            {
                foreach (IConnector con in rootdevice.Connectors)
                {
                    if (     (con.ModuleType == ASiModuleType.MASTER)
                          && (con.ConnectorRole == ConnectorRole.Parent)
                          && (con is IConnector5))
                    {
                        return con;
                    }
                }
            }

            return null;
        }

        internal static IConnector GetParentConnector(IConnector con)
        {
            IConnector parentConnector = null;

            // The iterator is always disposed, and any exception from moving to the parent or
            // reading it yields null.
            IIoModuleIterator iterator = (con as IConnector5).CreateModuleIterator();
            try
            {
                iterator.MoveToParent();
                // Also returns null when the parent node is not a connector.
                if (iterator.Current.IsConnector)
                    parentConnector = iterator.Current.CreateEditorHelper().GetConnector(false);

                return parentConnector;
            }
            catch
            {
                return null; // No parent
            }
            finally
            {
                iterator.Dispose();
            }
        }

        /// <summary>
        /// loads the existing slaves at the specified connector
        /// </summary>
        /// <param name="con">the connector of the master</param>
        /// <returns>a list with the existing slaves</returns>
        internal static List<SlaveConfig> LoadExistingSlaves(IConnector con)
        {
            List<SlaveConfig> slaves = new List<SlaveConfig>();
            // Walks the master connector's direct children in sibling order; the list keeps that
            // order.
            IIoModuleIterator iterator = (con as IConnector5).CreateModuleIterator();
            try
            {
                // Scanne die Anzahl der angeschlossenen Ports.
                if (iterator.MoveToFirstChild())
                {
                    do
                    {
                        // Child nodes that are not connectors, or whose connector is not of SLAVE
                        // type, are skipped.
                        if (iterator.Current.IsConnector)
                        {
                            var slaveModule = iterator.Current.CreateEditorHelper().GetConnector(false);
                            if (slaveModule.ModuleType == ASiModuleType.SLAVE)
                            {
                                SlaveConfig slave = new SlaveConfig();
                                slave.LoadData(slaveModule);
                                slaves.Add(slave);
                            }
                        }
                    } while (iterator.MoveToNextSibling());
                }
            }
            finally
            {
                iterator.Dispose();
            }
            return slaves;
        }
    }
    #endregion

    #endregion

    #region APEnvironment
    /// <summary>
    /// Each property reads through one shared DependencyBag, created on first access; Lazy's
    /// default mode builds it once even under concurrent first calls.
    /// </summary>
    internal static class APEnvironment
    {
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag()); 
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IWinFormWrapper FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static IOnlineManager5 OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        /// <summary>
        /// The device manager used to retrieve project basic informations
        /// </summary>
        public static IDeviceManager2 DeviceMgr
        {
            get
            {
                return s_bag.Value.DeviceMgrProvider.Value;
            }
        }

        /// <summary>
        /// Calls the provider's Create on each call instead of reading a shared Value like the
        /// other members.
        /// </summary>
        public static IObjectFactory CreateDeviceObjectFactory()
        {
            return s_bag.Value.DeviceObjectFactoryProvider.Create();
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        // Custom scan
        public static ICustomScanService CustomScanService
        {
            get { return s_bag.Value.CustomScanServiceProvider.Value; }
        }

        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        // Language model
        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }
    }

    #endregion


    /// <summary>
    /// The constructor fills every attributed property through dependency injection, so the setters
    /// stay private and the bag is ready when APEnvironment's Lazy returns it.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager5> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager2> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// This provider is picked by the given id rather than by type, which is why it exposes
        /// Create instead of a shared Value.
        /// </summary>
        [InjectSpecificInstance("{84d12aa5-3225-473b-9df6-18af40889bdf}")]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICustomScanService> CustomScanServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        public void InjectionComplete()
        {
        }
    }

    class ErrorXML
    {
        public static Guid ASiErrorGuid = new Guid("{D77AB27D-B83C-43d6-929F-E0E83AD5A7A3}");

        public static string CreateLanguageModel(Guid applicationGuid, List<KeyValuePair<SlaveConfig, string>> compileErrors)
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter w = new XmlTextWriter(sw);

            w.WriteStartElement("language-model");
            w.WriteAttributeString("application-id", XmlConvert.ToString(applicationGuid));
            w.WriteStartElement("pou");
            w.WriteAttributeString("id", XmlConvert.ToString(ASiErrorGuid));
            string name = "ASi_Errors";
            w.WriteAttributeString("name", name);

            // The doubled braces are string.Format escapes and come out as single braces in the
            // declaration; {0} takes the pou name.
            string interfaceTemplate =
            "\r\n{{attribute 'signature_flag' := '1073741824'}}\r\n{{implicit}}\r\nPROGRAM {0}\r\nVAR\r\nEND_VAR\r\n";

            string bodyTemplate =
            "\r\n{0}\r\n";

            string interfaceDecl = string.Format(interfaceTemplate, name);



            StringBuilder sb = new StringBuilder();
            foreach (var pair in compileErrors)
            {
                String sError = String.Format("{{messageguid '{0}'}}\n", pair.Key.ObjectGuid);

                sError = sError + "{error '" + pair.Value + "' show_compile}\n\r";

                sb.Append(sError);
            }
            // With no errors the body is just the two line breaks of bodyTemplate.
            String st = sb.ToString();

            String body = string.Format(bodyTemplate, st);

            // XmlTextWriter escapes the texts as element content; the two WriteEndElement calls
            // close pou and language-model in that order.
            w.WriteElementString("interface", interfaceDecl);
            w.WriteElementString("body", body);
            w.WriteEndElement();
            w.WriteEndElement();
            w.Close();
            return sw.ToString();
        }
    }

    /// <summary>
    /// Maps a 4-bit IoCode (0..15) to four per-channel codes, channel 0 first; callers must keep
    /// IoCode in that range or the table lookups throw.
    /// </summary>
    public class IoConfig
    {
        /// <summary>
        /// Both tables have 16 rows of four entries; ioConfigEx replaces ioConfig when IdCode0 is
        /// 10.
        /// </summary>
        private static byte[][] ioConfig = new byte[16][];
        private static byte[][] ioConfigEx = new byte[16][];

        static byte I = 1;
        static byte O = 2;
        static byte B = 3;
        static byte T = 4;
        static byte N = 0;


        static IOBits[] inputBits = new IOBits[] { IOBits.DI0, IOBits.DI1, IOBits.DI2, IOBits.DI3 };
        static IOBits[] outputBits = new IOBits[] { IOBits.DO0, IOBits.DO1, IOBits.DO2, IOBits.DO3 };

        /// <summary>
        /// Rows are filled once per AppDomain, before the first use of any static member.
        /// </summary>
        static IoConfig()
        {
            ioConfig[0] = new byte[] { I, I, I, I };
            ioConfig[1] = new byte[] { I, I, I, O };
            ioConfig[2] = new byte[] { I, I, I, B };
            ioConfig[3] = new byte[] { I, I, O, O };
            ioConfig[4] = new byte[] { I, I, B, B };
            ioConfig[5] = new byte[] { I, O, O, O };
            ioConfig[6] = new byte[] { B, B, B, B };
            ioConfig[7] = new byte[] { B, B, B, B };
            ioConfig[8] = new byte[] { O, O, O, O };
            ioConfig[9] = new byte[] { O, O, O, I };
            ioConfig[10] = new byte[] { O, O, O, B };
            ioConfig[11] = new byte[] { O, O, I, I };
            ioConfig[12] = new byte[] { O, O, B, B };
            ioConfig[13] = new byte[] { O, I, I, I };
            ioConfig[14] = new byte[] { O, B, B, B };
            ioConfig[15] = new byte[] { T, T, T, T };

            ioConfigEx[0] = new byte[] { I, I, I, I };
            ioConfigEx[1] = new byte[] { I, I, I, N };
            ioConfigEx[2] = new byte[] { I, I, I, I };
            ioConfigEx[3] = new byte[] { I, I, O, N };
            ioConfigEx[4] = new byte[] { I, I, B, I };
            ioConfigEx[5] = new byte[] { I, O, O, N };
            ioConfigEx[6] = new byte[] { B, B, B, I };
            ioConfigEx[7] = new byte[] { B, B, B, I };
            ioConfigEx[8] = new byte[] { O, O, O, N };
            ioConfigEx[9] = new byte[] { O, O, O, I };
            ioConfigEx[10] = new byte[] { O, O, O, I };
            ioConfigEx[11] = new byte[] { O, O, I, I };
            ioConfigEx[12] = new byte[] { O, O, B, I };
            ioConfigEx[13] = new byte[] { O, I, I, I };
            ioConfigEx[14] = new byte[] { O, B, B, I };
            ioConfigEx[15] = new byte[] { T, T, T, T };
        }

        /// <summary>
        /// Identifies whether IO channel 3 is available.
        /// </summary>
        /// <param name="ioCode">The io code</param>
        /// <returns>Returns a flag whether the channel is supported or not.</returns>
        static public bool IsDataBit3Enabled(byte ioCode)
        {
            // Codes outside 0..15 yield false. Within that range, the result is true only when
            // bit 3 is neither O nor B.
            return ioCode >= 0 && ioCode <= 15 &&
                   (ioConfig[ioCode][3] != IoConfig.O && !(ioConfig[ioCode][3] == IoConfig.B));
        }

        #region Input configuration
        internal static IOBits[] InputBits
        {
            get { return inputBits; }
        }

        /// <summary>
        /// For IoCode 4 with the standard table {I,I,B,B} this gives DI0..DI3; with IdCode0 10 the
        /// row {I,I,B,I} gives the same inputs.
        /// </summary>
        internal static List<IOBits> GetInputBits(SlaveConfig slaveConfig)
        {
            List<IOBits> result = new List<IOBits>();

            byte[] config = ioConfig[slaveConfig.IoCode];
            if (slaveConfig.IdCode0 == 10)
                config = ioConfigEx[slaveConfig.IoCode];

            int idx = 0;
            // Inside this loop ioConfig is the channel code, which hides the static table of the
            // same name.
            foreach (byte ioConfig in config)
            {
                if (ioConfig == IoConfig.I || ioConfig == IoConfig.B)
                    result.Add(inputBits[idx]);

                idx++;
            }

            return result;
        }
        #endregion

        #region Output configuration
        internal static IOBits[] OutputBits
        {
            get { return outputBits; }
        }

        /// <summary>
        /// For IoCode 4 the standard row {I,I,B,B} gives DO2 and DO3, while the extended row
        /// {I,I,B,I} gives only DO2.
        /// </summary>
        internal static List<IOBits> GetOutputBits(SlaveConfig slaveConfig)
        {
            List<IOBits> result = new List<IOBits>();

            byte[] config = ioConfig[slaveConfig.IoCode];
            if (slaveConfig.IdCode0 == 10)
                config = ioConfigEx[slaveConfig.IoCode];

            int idx = 0;
            foreach (byte ioConfig in config)
            {
                if (ioConfig == IoConfig.O || ioConfig == IoConfig.B)
                    result.Add(outputBits[idx]);

                idx++;
            }

            return result;
        }
        #endregion

        #region Input bits
        /// <summary>
        /// Same row choice as GetInputBits, so the count equals that list's length; e.g. IoCode 3
        /// {I,I,O,O} gives 2.
        /// </summary>
        internal static uint GetInputCount(SlaveConfig slaveConfig)
        {
            uint fInputCount = 0;

            if (slaveConfig.IdCode0 == 10)
                fInputCount = CountInputs(ioConfigEx[slaveConfig.IoCode]);
            else
                fInputCount = CountInputs(ioConfig[slaveConfig.IoCode]);

            return fInputCount;
        }

        private static uint CountInputs(byte[] ioConfig)
        {
            uint fInputCount = 0;
            foreach (byte ioConfig2 in ioConfig)
            {
                if (ioConfig2 == IoConfig.I || ioConfig2 == IoConfig.B)
                    fInputCount++;
            }

            return fInputCount;
        }
        #endregion

        #region Output bits
        /// <summary>
        /// E.g. IoCode 3 gives 2 outputs with the standard row {I,I,O,O} but 1 with the extended
        /// row {I,I,O,N}.
        /// </summary>
        internal static uint GetOutputCount(SlaveConfig slaveConfig)
        {
            uint fOutputCount = 0;

            if (slaveConfig.IdCode0 == 10)
                fOutputCount = CountOutputs(ioConfigEx[slaveConfig.IoCode]);
            else
                fOutputCount = CountOutputs(ioConfig[slaveConfig.IoCode]);

            return fOutputCount;
        }

        private static uint CountOutputs(byte[] ioConfig)
        {
            uint fOutputCount = 0;
            foreach (byte ioConfig2 in ioConfig)
            {
                if (ioConfig2 == IoConfig.O || ioConfig2 == IoConfig.B)
                    fOutputCount++;
            }

            return fOutputCount;
        }
        #endregion
    }
}
