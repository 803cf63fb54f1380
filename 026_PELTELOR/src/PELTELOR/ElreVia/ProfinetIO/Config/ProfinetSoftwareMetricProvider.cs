/*
 * Tracks PROFINET process-data sizes per controller configuration for license metrics. CalcMetrics
 * runs from Initialize and CodeChanged. It walks the config controller's PN configurations and
 * creates or updates one ProfinetLicensedSoftwareMetric per non-excluded configuration, keyed by
 * its Guid. It sums their process data into Size, then prunes metrics whose configuration vanished
 * or was excluded. Object relevance checks go through a device buffer filtered by CheckIsProfinet,
 * and ObjectRemoved also drops the matching metric.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    [TypeGuid("{B50E34BD-E71E-46D5-BC6A-8CAAA6290585}")]
    internal class ProfinetSoftwareMetricProvider : ILicensedSoftwareMetricProvider, IDisplayableLicensedSoftwareMetricsItem
    {
        private IDeviceManagerBuffer DeviceGuids;

        private readonly List<ProfinetLicensedSoftwareMetric> _Metrics = new List<ProfinetLicensedSoftwareMetric>();

        /// <remarks> default constructor needed since <see cref="ProfinetSoftwareMetricProvider"/> (being a <see cref="TypeGuidAttribute">RefGUIDed</see> class) shall be instantiable at runtime from guid. </remarks>
        public ProfinetSoftwareMetricProvider()
        {
            _Metrics = new List<ProfinetLicensedSoftwareMetric>();
            // CheckIsProfinet is the filter passed to the device buffer, whose DeviceGuids set
            // answers every relevance query below.
            DeviceGuids = APEnvironment.DeviceMgr.CreateDeviceBuffer(CheckIsProfinet);
        }

        public ILicensedSoftwareMetricsCategory Category
        {
            get { return new FieldbusCategory(); }
        }

        public bool Available
        {
            // True while the config controller holds at least one PN configuration, even if all of
            // them are excluded.
            get { return APEnvironment.ConfigController.PNConfigs.Count > 0; }
        }

        public ulong Size { get; private set; }

        public IEnumerable<ILicensedSoftwareMetric> Metrics
        {
            get { return _Metrics; }
        }

        public string Unit
        {
            get { return "Byte"; }
        }

        public IEnumerable<Type> RelevantObjectTypes
        {
            get { return new[] { typeof(IDeviceObject) }; }
        }

        public string Description
        {
            get { return "PROFINET Controller"; }
        }

        public Icon Icon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ProfinetIO.Resources.Master.ico"); }
        }

        public int SortOrder
        {
            get { return 0; }
        }

        /// <summary>
        /// Occours when code is changed and recalculates metric sizes
        /// </summary>
        public void CodeChanged(Guid gdApplication, bool bClean)
        {
            // Both parameters are ignored; every code change recomputes all metrics and the total
            // from scratch.
            Size = CalcMetrics();
        }

        private ulong CalcMetrics()
        {
            ulong DataLength = 0;

            foreach (var d in APEnvironment.ConfigController.PNConfigs)
            {
                var pnConfig = d.Value;
                if (!pnConfig.exclude)
                {
                    var il = pnConfig.CalcIOLenght();

                    // Reuses an existing metric for the same Guid, so a recalculation updates it
                    // in place instead of adding a duplicate.
                    var metric = _Metrics.Find(m => m.ObjectGuid == pnConfig.Guid);
                    if (metric == null)
                    {
                        metric = new ProfinetLicensedSoftwareMetric(pnConfig.Guid);
                        _Metrics.Add(metric);
                    }
                    metric.Description = pnConfig.deviceName;
                    // Counts payload bytes only by subtracting the IOxS bytes, e.g. input 20 plus
                    // output 10 minus IOxS 4 and 2 gives 24.
                    metric.ProcessData = il.inputLen + il.outputLen - (il.inIOxS + il.outIOxS);
                    DataLength += (ulong)metric.ProcessData;
                }
            }

            // Iterates over a copy because removing from _Metrics while enumerating it directly
            // would throw InvalidOperationException.
            var copyMetrics = new List<ProfinetLicensedSoftwareMetric>(_Metrics);
            foreach (var metric in copyMetrics)
            {
                PNIOConfig pn = null;
                // Drops metrics whose configuration was removed or is now excluded. The first loop
                // never visits those, so they would otherwise linger with stale sizes.
                if (!APEnvironment.ConfigController.PNConfigs.TryGetValue(metric.ObjectGuid, out pn))
                    _Metrics.Remove(metric);
                else if (pn.exclude)
                    _Metrics.Remove(metric);
            }

            return DataLength;
        }

        public ILicensedSoftwareMetricProvider Duplicate()
        {
            // The new instance starts with no metrics and a Size of zero until Initialize or
            // CodeChanged runs CalcMetrics.
            return new ProfinetSoftwareMetricProvider();
        }

        public void Initialize(int iProjectHandle, Guid gdDevice)
        {
            // The project handle and device Guid are ignored; metrics come from all configurations
            // of the config controller.
            Size = CalcMetrics();
        }

        public bool IsRelevantObject(int nProjectHandle, Guid gdObject, Guid gdDevice)
        {
            bool ret = DeviceGuids.DeviceGuids.Contains(gdObject);
            return ret;
        }

        private bool CheckIsProfinet(IDeviceManagerInfo info)
        {
            // An explicit connector matches when its own module type is one of the listed values;
            // a device matches when any of its connectors has one.
            if (info.IsExplicitConnector)
            {
                IExplicitConnector conn = info.Object as IExplicitConnector;
                switch (((IConnector)conn).ModuleType)
                {
                    case 80:
                    case 81:
                    case 82:
                    case 84:
                    case 162:
                    case 163:
                        return true;
                }
            }
            else if (info.IsDevice)
            {
                IDeviceObject dev = info.Object as IDeviceObject;
                foreach (IConnector conn in dev.Connectors)
                {
                    switch (conn.ModuleType)
                    {
                        case 80:
                        case 81:
                        case 82:
                        case 84:
                        case 162:
                        case 163:
                            return true;
                    }
                }
            }
            return false;
        }

        public bool ObjectAdded(Guid gdObject, Guid gdParentObject)
        {
            return DeviceGuids.DeviceGuids.Contains(gdObject);
        }

        public bool ObjectRemoved(Guid gdObject)
        {
            // Removes the metric right away, so Metrics stops listing the deleted controller
            // before the next recalculation; Size keeps the old total until then.
            if (_Metrics.Count > 0)
            {
                ProfinetLicensedSoftwareMetric metric = _Metrics.Find(m => { return m.ObjectGuid == gdObject; });
                if (metric != null)
                    _Metrics.Remove(metric);
            }
            // Relevance is still answered from the buffer, whether or not a metric was found.
            return DeviceGuids.DeviceGuids.Contains(gdObject);
        }

        public bool ObjectRenamed(Guid gdObject)
        {
            return DeviceGuids.DeviceGuids.Contains(gdObject);
        }
    }
}
