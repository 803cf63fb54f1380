/*
 * Tracks EtherCAT master devices under one PLC device and reports their process-data size as a
 * licensed software metric. Initialize fills the shared dictionary with the masters from
 * ETCNotification.MasterBuffer that belong to the given device, and ObjectAdded and ObjectRemoved
 * keep it in step afterwards. CodeChanged recomputes each master's size. It walks every slave in
 * SlaveBuffer up the tree to its master, sums the PDO entry sizes and rounds the total to bytes. A
 * clean build instead marks each master as not calculated (-1). Size and Metrics only read the
 * values stored by the last CodeChanged, so they change only after that call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{10A797BA-8DA6-4A65-8CDA-2B17993DA51F}")]
    class EtherCatSoftwareMetricProvider : ILicensedSoftwareMetricProvider, IDisplayableLicensedSoftwareMetricsItem
    {
        /// <summary>
        /// Keyed by the master object guid. ConsiderEtherCAT adds entries, ObjectRemoved deletes
        /// them, and CodeChanged writes their ProcessData and Description.
        /// </summary>
        private readonly LDictionary<Guid, EtherCatLicensedSoftwareMetric> _dictEtherCAT =
            new LDictionary<Guid, EtherCatLicensedSoftwareMetric>();

        /// <summary>
        /// Adds a metric only when the guid is absent, so repeated calls for the same master keep
        /// its computed ProcessData; a new metric starts at -1.
        /// </summary>
        private void ConsiderEtherCAT(Guid gdEtherCAT)
        {
            EtherCatLicensedSoftwareMetric metric;
            if (!_dictEtherCAT.TryGetValue(gdEtherCAT, out metric))
            {
                metric = new EtherCatLicensedSoftwareMetric(gdEtherCAT);
                _dictEtherCAT[gdEtherCAT] = metric;
            }
        }

        #region ILicensedSoftwareMetricProvider Members

        public string Description => Strings.MetricsDescriptionEtherCAT;

        public Icon Icon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Ethercat.Resources.EtherCAT.ico");

        /// <summary>
        /// Goes through Metrics, which skips guids whose objects no longer exist, so a dictionary
        /// holding only such guids reports unavailable.
        /// </summary>
        public bool Available => Metrics.Any();

        //Implementation returns zero if the process data size of one or more masters is not calculated
        public ulong Size
        {
            get
            {
                //1st Step: check for error results caused by missing code or reading problem
                foreach (
                    KeyValuePair<Guid, EtherCatLicensedSoftwareMetric> kvpEtherCAT in _dictEtherCAT)
                {
                    // A value of -1 means the master was never computed or was reset by a clean
                    // build.
                    if (kvpEtherCAT.Value.ProcessData < 0)
                        return 0;
                }
                // The int values are summed first and then cast; for example, masters at 3 and 5
                // bytes give 8.
                return (ulong) _dictEtherCAT.Values.Select(aucs => aucs.ProcessData).Sum();
            }
        }

        public IEnumerable<ILicensedSoftwareMetric> Metrics
        {
            get
            {
                // Uses the primary project's handle, not the handle that was passed to Initialize.
                int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                foreach (KeyValuePair<Guid, EtherCatLicensedSoftwareMetric> keyValuePair in _dictEtherCAT)
                {
                    Guid gdEtherCAT = keyValuePair.Key;
                    // Entries for missing objects are skipped but stay in the dictionary; because
                    // this is an iterator, the name refresh happens only as the caller enumerates.
                    if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdEtherCAT))
                    {
                        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdEtherCAT);
                        keyValuePair.Value.Description = metaObjectStub.Name;
                        yield return keyValuePair.Value;
                    }
                }
            }
        }

        public string Unit => Strings.MetricsUnit;

        public int SortOrder => 0;

        public IEnumerable<Type> RelevantObjectTypes => new[] {typeof (IDeviceObject)};

        public ILicensedSoftwareMetricsCategory Category => new FieldbusCategory();

        public bool IsRelevantObject(int nProjectHandle, Guid gdObject, Guid gdDevice)
        {
            // Relevance depends only on membership in MasterBuffer; nProjectHandle and gdDevice
            // are not consulted.
            return ETCNotification.MasterBuffer != null && ETCNotification.MasterBuffer.DeviceGuids.Contains(gdObject);
        }

        public ILicensedSoftwareMetricProvider Duplicate()
        {
            // Returns a fresh empty provider that copies no tracked masters, so Initialize must
            // run on it before it reports anything.
            return new EtherCatSoftwareMetricProvider();
        }

        #endregion ILicensedSoftwareMetricProvider Members

        #region Initialization

        public void Initialize(int iProjectHandle, Guid gdDevice)
        {
            // With no master buffer the dictionary stays as it was.
            if (ETCNotification.MasterBuffer != null)
            {
                foreach (Guid etherCatMasterGuid in ETCNotification.MasterBuffer.DeviceGuids)
                {
                    // A master is tracked only when its PLC device stub is the device being
                    // initialized.
                    IMetaObjectStub deviceStub = APEnvironment.DeviceMgr.GetPlcDevice(iProjectHandle, etherCatMasterGuid);

                    if (deviceStub != null && deviceStub.ObjectGuid == gdDevice)
                    {
                        ConsiderEtherCAT(etherCatMasterGuid);
                    }
                }
            }
        }

        #endregion Initialization

        #region Notifications

        public bool ObjectAdded(Guid gdObject, Guid gdParentObject)
        {
            // Returns true only for objects listed as masters, adding them through
            // ConsiderEtherCAT.
            if (ETCNotification.MasterBuffer != null && ETCNotification.MasterBuffer.DeviceGuids.Contains(gdObject))
            {
                ConsiderEtherCAT(gdObject);
                return true;
            }
            return false;
        }

        public bool ObjectRemoved(Guid gdObject)
        {
            if (_dictEtherCAT.Keys.Contains(gdObject))
            {
                _dictEtherCAT.Remove(gdObject);
                return true;
            }
            return false;
        }

        public bool ObjectRenamed(Guid gdObject)
        {
            // Only signals that a tracked master changed; the new name is picked up later in
            // Metrics or CodeChanged.
            if (_dictEtherCAT.Keys.Contains(gdObject))
                return true;
            return false;
        }

        /// <summary>
        /// gdApplication is not used, so every tracked master is recomputed or reset.
        /// </summary>
        public void CodeChanged(Guid gdApplication, bool bClean)
        {
            int iPrimProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (KeyValuePair<Guid, EtherCatLicensedSoftwareMetric> keyValuePair in _dictEtherCAT)
            {
                if (bClean)
                {
                    // After a clean build the provider's Size becomes 0 and each metric's Size
                    // becomes null.
                    keyValuePair.Value.ProcessData = -1;
                    continue;
                }

                uint size = CalcMasterSize(iPrimProjectHandle, keyValuePair.Key);
                var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(iPrimProjectHandle, keyValuePair.Key);
                keyValuePair.Value.Description = metaObjectStub.Name;
                // Divides by eight and rounds up: 17 gives (17+7)/8 = 3, and 16 gives 2.
                keyValuePair.Value.ProcessData = (int) (size + 7)/8; //ULONGLONG_BYTE(size)
            }
        }

        #endregion Notifications

        #region Size-Functions

        /// <summary>
        /// For each slave, climbs the ancestors until it meets masterGuid or reaches an object
        /// whose parent guid is empty; that topmost object is never compared.
        /// </summary>
        internal uint CalcMasterSize(int nProjectHandle, Guid masterGuid)
        {
            uint size = 0;
            if (ETCNotification.SlaveBuffer != null)
                foreach (Guid slaveGuid in ETCNotification.SlaveBuffer.DeviceGuids)
                {
                    //The master can be above the slave device in the device tree or lying above...
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, slaveGuid);

                    while (stub != null && stub.ParentObjectGuid != Guid.Empty)
                    {
                        //1st step: Found network where one slave is connected to
                        if (stub.ObjectGuid == masterGuid)
                        {
                            // A slave excluded from the build adds nothing, and the break stops
                            // its walk either way.
                            if (APEnvironment.LanguageModelMgr.IsExcludedFromBuild(nProjectHandle, slaveGuid))
                                break;
                            size += CalcSlaveSize(nProjectHandle, slaveGuid);
                            break;
                        }
                        // A null stub for the parent ends the walk for this slave.
                        stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
                    } 
                }
            return size;
        }

        internal uint CalcSlaveSize(int nProjectHandle, Guid slaveGuid)
        {
            uint size = 0;
            // Returns 0 when the object cannot be read or is not an IDeviceObject.
            var deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, slaveGuid)?.Object as IDeviceObject;
            if (deviceObject != null)
            {
                foreach (IConnector connector in deviceObject.Connectors)
                {
                    // Skips connectors of other module types. size is assigned rather than added,
                    // so if several connectors match, the last one's PDO size is returned.
                    if (connector.ModuleType != 65)
                        continue;

                    var pdoList = new ArrayList();
                    var pdoDataIo = new LoadSavePDOData();
                    // Fills pdoList with PDOITEM objects read from the connector's configuration,
                    // which CalcPdoSize then casts back.
                    pdoDataIo.LoadDataFromConfig(pdoList, connector);
                    size = CalcPdoSize(pdoList);
                }
            }
            return size;
        }

        internal uint CalcPdoSize(ArrayList arPDOItems)
        {
            uint size = 0;
            foreach (PDOITEM pdoitem in arPDOItems)
            {
                // Items with a negative iSm are left out; every entry of the remaining items adds
                // its uiSize.
                if (pdoitem.iSm >= 0)
                    foreach (PDOITEMENTRY pdoitementry in pdoitem.Entry)
                    {
                        size += pdoitementry.uiSize;
                    }
            }
            return size;
        }

        #endregion Size-Functions

        #region FieldbusCategory class

        /// <summary>
        /// Each read of the provider's Category builds a new instance of this class.
        /// </summary>
        public class FieldbusCategory : ILicensedSoftwareMetricsCategory, IDisplayableLicensedSoftwareMetricsItem
        {
            public string Description => Strings.MetricsDescriptionsFieldbus;

            public Icon Icon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Ethercat.Resources.ETCMaster.ico");

            public int SortOrder => 0;
        }
        #endregion FieldbusCategory class

        #region EtherCatLicensedSoftwareMetric class

        public class EtherCatLicensedSoftwareMetric : ILicensedSoftwareMetric
        {
            private readonly LList<ILicensedSoftwareMetric> _lstSubMetrics = new LList<ILicensedSoftwareMetric>();

            public string Description { get; set; } = string.Empty;

            /// <summary>
            /// ProcessData starts at -1, meaning not calculated, until CodeChanged sets it.
            /// </summary>
            internal EtherCatLicensedSoftwareMetric(Guid gdEtherCAT)
            {
                ObjectGuid = gdEtherCAT;
                ProcessData = -1;
            }

            public Icon Icon => APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Ethercat.Resources.EtherCAT.ico");

            /// <summary>
            /// Turns the -1 marker into null, so callers can tell an uncalculated master from one
            /// that is 0 bytes.
            /// </summary>
            public ulong? Size => ProcessData >= 0 ? (ulong?) ProcessData : null;

            public string Unit => Strings.MetricsUnit;

            public Guid ObjectGuid { get; private set; }

            public IEnumerable<ILicensedSoftwareMetric> SubMetrics => _lstSubMetrics;

            internal int ProcessData { get; set; }
        }

        #endregion EtherCatLicensedSoftwareMetric class
    }
}
