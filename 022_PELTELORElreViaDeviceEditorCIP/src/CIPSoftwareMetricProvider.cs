using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// Provides software metric for CIP
    /// </summary>
    [TypeGuid("{AE51639C-BDDE-4F01-91A6-D839B6303B6E}")]
    class CIPSoftwareMetricProvider : ILicensedSoftwareMetricProvider, IDisplayableLicensedSoftwareMetricsItem
    {
        readonly LDictionary<Guid, CIPLicensedSoftwareMetric> _dictCIP = new LDictionary<Guid, CIPLicensedSoftwareMetric>();

        private void ConsiderCIP(Guid gdCIP)
        {
            // Calling this again for a known GUID keeps the existing metric and its measured
            // value.
            if (!_dictCIP.TryGetValue(gdCIP, out CIPLicensedSoftwareMetric cipLicensedSoftwareMetric))
            {
                cipLicensedSoftwareMetric = new CIPLicensedSoftwareMetric(gdCIP);
                _dictCIP[gdCIP] = cipLicensedSoftwareMetric;
            }

        }
        
        #region implementation of IDisplayableLicensedSoftwareMetricsItem

        /// <summary>
        /// Returns the descriptive text of this provider
        /// </summary>
        public string Description
        {
            get { return Strings.MetricsDescriptionCIP; }
        }


        /// <summary>
        /// Returns the icon that is displayed for this provider
        /// </summary>
        public Icon Icon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceEditorCIP.Resources.EthernetIP_Small.ico");
            }
        }

        #endregion

        #region implementation of ILicensedSoftwareMetricProvider

        /// <summary>
        /// Returns true if at least one metric provides a value (false else)
        /// </summary>
        public bool Available
        {
            get
            {
                // This enumerates Metrics, so the result depends on the objects still existing in
                // the primary project, not just on the dictionary being non-empty.
                return Metrics.Any();
            }
        }


        /// <summary>
        /// Returns the sum over all metrics of this provider
        /// </summary>
        public ulong Size
        {
            get
            {
                // If any kept metric still holds -1 (not measured), the provider total is reported
                // as 0 rather than as a partial sum of the measured ones.
                if (_dictCIP.Values.Any(cips => cips.ProcessData < 0))
                    return 0;

                // Every value is non-negative here because of the check above, so the cast to
                // ulong holds; e.g. metrics of 12 and 30 bytes give 42.
                return (ulong)_dictCIP.Values.Sum(aucs => aucs.ProcessData);
            }
        }

        /// <summary>
        /// Returns the metrics of all considered objects that still exist in the primary project
        /// </summary>
        public IEnumerable<ILicensedSoftwareMetric> Metrics
        {
            get
            {
                // Only objects that still exist in the primary project are yielded, so entries of
                // deleted objects stay in the dictionary but are hidden.
                int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                foreach (KeyValuePair<Guid, CIPLicensedSoftwareMetric> keyPair in _dictCIP)
                {
                    Guid g = keyPair.Key;
                    if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, g))
                    {
                        IMetaObjectStub m = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, g);
                        // The description is refreshed on every enumeration so that renamed
                        // objects show their current name.
                        keyPair.Value.Description = m.Name;
                        yield return keyPair.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns measurement unit
        /// </summary>
        public string Unit
        {
            get { return Strings.MetricsUnit; }
        }


        /// <summary>
        /// Defines the sort oder for metric providers in the license info dialog and result info dialog
        /// </summary>
        public int SortOrder
        {
            // Both this provider and its category use sort order 0.
            get { return 0; }
        }

        /// <summary>
        /// Returns the list of object types that are relevant for this software metric (this is a performance optimization, so that IsRelevantObject() is called only for relevant types)
        /// </summary>
        public IEnumerable<Type> RelevantObjectTypes
        {
            // Restricting to device objects keeps IsRelevantObject from being called for other
            // object types.
            get { return new Type[] { typeof(IDeviceObject) }; }
        }


        /// <summary>
        /// Returns the category that this metric belongs to (providers with the same category belong to this category)
        /// </summary>
        public ILicensedSoftwareMetricsCategory Category
        {
            // A new category instance is returned on each call.
            get { return new FieldbusCategory(); }
        }


        public class FieldbusCategory : ILicensedSoftwareMetricsCategory, IDisplayableLicensedSoftwareMetricsItem
        {
            public string Description
            {
                get { return Strings.MetricsDescriptionsFieldbus; }
            }


            public Icon Icon
            {
                get
                {
                    return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceEditorCIP.Resources.Fieldbus.ico");
                }

            }

            public int SortOrder
            {
                get { return 0; }
            }
        }


        /// <summary>
        /// Checks whether a metric provider is relevant for the specified object (true) or not (false).
        /// </summary>
        public bool IsRelevantObject(int nProjectHandle, Guid gdObject, Guid gdDevice)
        {
            //if existing PLC has CIP objects
            if (CIPNotification.EthernetIPMasterBuffer != null && CIPNotification.EthernetIPMasterBuffer.DeviceGuids.Contains(gdObject))
                return true;
            return false;
        }
           

        /// <summary>
        /// Creates a new metric provider of the same type taking into account device identification GUIDs and versions.
        /// After ChangeProfile operation the new provider might provide different values because of different modules behind a plc.
        /// <para/>Always a new instance is provided because the provider encapsulates the logic for the current device profile (and the dependencies and distribution decisions taken therefrom)
        /// </summary>
        public ILicensedSoftwareMetricProvider Duplicate()
        {
            // The copy starts empty; considered objects and their values are not carried over and
            // must be gathered again by Initialize.
            return new CIPSoftwareMetricProvider();
        }

        /// <summary>
        /// Prepares the engine for the measurement for the specified device (may be the whole project) and prepares the specified device (may be the whole project) for the measurement
        /// <para/>After initialization, the result of <see cref="ILicensedSoftwareMetricProvider.Metrics"/> and <see cref="ILicensedSoftwareMetricProvider.Size"/> has to represent the (expected) result of the measurement.
        /// </summary>
        public void Initialize(int iProjectHandle, Guid gdDevice)
        {
            // With no master buffer nothing is considered and the provider stays empty.
            if (CIPNotification.EthernetIPMasterBuffer != null)
            {
                foreach (Guid gdDevices in CIPNotification.EthernetIPMasterBuffer.DeviceGuids)
                {                   
                    // Resolves the PLC that owns the device, so only devices below the measured
                    // controller are taken.
                    IMetaObjectStub iOMS = APEnvironment.DeviceMgr.GetPlcDevice(iProjectHandle, gdDevices);

                    // Devices without an owning PLC are skipped.
                    if (iOMS != null)
                    {
                        if (iOMS.ObjectGuid == gdDevice)
                        {
                            ConsiderCIP(gdDevices);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Informs the provider that a new object has been added (true) into the project or was not related to this (false) type and group.
        /// </summary>
        public bool ObjectAdded(Guid gdObject, Guid gdParentObject)
        {
            // Only GUIDs listed in the master buffer are taken; a duplicate add leaves the
            // existing metric unchanged.
            if (CIPNotification.EthernetIPMasterBuffer != null && CIPNotification.EthernetIPMasterBuffer.DeviceGuids.Contains(gdObject))
            {   // new object added, consider it
                ConsiderCIP(gdObject);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Informs providers that a device has been removed. Parameter specifies whether the object has been part of the provider. Return value true if it was related to this, false else.
        /// </summary>
        public bool ObjectRemoved(Guid gdObject)
        {
            // Returns false for GUIDs this provider never considered, so unrelated removals leave
            // it untouched.
            if (_dictCIP.Keys.Contains(gdObject))
            {   // object has been removed
                _dictCIP.Remove(gdObject);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Informs providers that an object has been renamed. Return value specifies whether this object is processed by the software metric (true) or not (false).
        /// </summary>
        /// <remarks>Used to update view.</remarks>
        public bool ObjectRenamed(Guid gdObject)
        {
            // Nothing is updated here; the new name is read the next time Metrics is enumerated.
            if (_dictCIP.Keys.Contains(gdObject))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Informs providers that the code has been changed (either by the user or as the result of a measurement) and provides the "dirty/valid" state
        /// </summary>
        public void CodeChanged(Guid gdApplication, bool bClean)
        {
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            foreach (KeyValuePair<Guid, CIPLicensedSoftwareMetric> kvpCip in _dictCIP)
            {
                // A clean notification resets every metric to -1, so the per-metric Size becomes
                // null and the provider Size becomes 0 until a later notification recomputes them.
                if (bClean)
                    kvpCip.Value.ProcessData = -1;
                else
                {
                    // The stub is looked up for every key; ObjectRemoved is expected to have
                    // dropped keys of deleted objects first.
                    IMetaObjectStub oms = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, kvpCip.Key);
                    uint iCipSize = SearchAdapterRecursive(oms);
                    kvpCip.Value.Description = oms.Name;
                    // The uint total is stored as int so that it fits the -1 marker scheme.
                    kvpCip.Value.ProcessData = (int)iCipSize;
                }
            }
        }

        internal uint SearchAdapterRecursive(IMetaObjectStub mos)
        {
            uint iCipSize = 0;
            // An object excluded from build contributes nothing, and neither does its whole
            // subtree, because its children are not visited.
            if (!APEnvironment.LanguageModelMgr.IsExcludedFromBuild(mos.ProjectHandle, mos.ObjectGuid))
            {
                foreach (Guid gdSubID in mos.SubObjectGuids)
                {
                    IMetaObjectStub oms = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, gdSubID);
                    // Children are summed before the object itself; e.g. two child adapters of 16
                    // and 24 bytes plus 0 for this object give 40.
                    iCipSize += SearchAdapterRecursive(oms);
                }
                iCipSize += CalcOneAdapter(mos);
            }
            return iCipSize;
        }


        internal uint CalcOneAdapter(IMetaObjectStub mos)
        {
            uint iCipSize = 0;
            // Objects of another device type add 0 themselves, but their children are still
            // searched by the caller.
            if (EtherNetIP.EtherNetIPHelper.IsDeviceTypeOf(mos, 101))
            {
                IObjectHandle ih = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                // A missing handle or an object that is not a device object adds 0.
                if ((ih?.Object is IDeviceObject devob))
                {
                    foreach (IConnector cn in devob.Connectors)
                    {
                        iCipSize += CalcConnectionSize(cn);
                    }
                }
            }
            return iCipSize;
        }

        internal uint CalcConnectionSize(IConnector con)
        {
            uint iSize = 0;
            // Only connectors of the same module type are read; all others add 0.
            if (con.ModuleType == 101)
            {
                EtherNetIP.EthernetIPDevice enet = new EtherNetIP.EthernetIPDevice(con);
                List<EtherNetIP.EthernetIpConnection> conlist = enet.ReadAllConnectionsFromConfig(con);
                foreach (EtherNetIP.EthernetIpConnection connection in conlist)
                {
                    // Both directions count; a connection with ToSize 4 and OtSize 8 adds 12
                    // bytes.
                    iSize += connection.ToSize;
                    iSize += connection.OtSize;
                }
            }
            return iSize;
        }

        #endregion

        #region implementation of ILicensedSoftwareMetric

        /// <summary>
        /// Nested class for CIP
        /// </summary>
        public class CIPLicensedSoftwareMetric : ILicensedSoftwareMetric
        {
            public string Description { get; set; } = string.Empty;

            /// <summary>
            /// Nothing is ever added here, so SubMetrics is always empty.
            /// </summary>
            readonly LList<ILicensedSoftwareMetric> _lstSubMetrics = new LList<ILicensedSoftwareMetric>();

            internal CIPLicensedSoftwareMetric(Guid gdCIP)
            {
                ObjectGuid = gdCIP;
                // -1 marks "not measured yet"; Size turns it into null until CodeChanged stores a
                // real byte count.
                ProcessData = -1;
            }

            /// <summary>
            /// Returns the icon that is displayed for the measurement
            /// </summary>
            public Icon Icon
            {
                get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceEditorCIP.Resources.EthernetIP_Small.ico"); }
            }

            /// <summary>
            /// Returns the size of the metric (may return null)
            /// </summary>
            public ulong? Size
            {
                get
                {
                    // Zero is a real measurement and is returned as 0; only negative values mean
                    // "no value".
                    if (ProcessData >= 0)
                        return (ulong)ProcessData;
                    return null;
                }
            }

            /// <summary>
            /// Returns measurement unit
            /// </summary>
            public string Unit
            {
                get { return Strings.MetricsUnit; }
            }


            /// <summary>
            /// GUID of the object, that this metric is provided for
            /// </summary>
            public Guid ObjectGuid { get; private set; }


            /// <summary>
            /// Returns a list of sub metrics of this metric (for hierarchical representation)
            /// </summary>
            public IEnumerable<ILicensedSoftwareMetric> SubMetrics
            {
                get { return _lstSubMetrics; }
            }

            /// <summary>
            /// Kept as int rather than uint so that -1 can serve as the "not measured" marker.
            /// </summary>
            internal int ProcessData { set; get; }
        }       

    #endregion
    }
}
