/*
 * Holds one controller's process-data byte count as a license metric, keyed by the controller
 * Guid. ProfinetSoftwareMetricProvider creates it and writes Description and ProcessData on each
 * recalculation. The sub-metric list stays empty here.
 */
using System.Collections.Generic;
using System.Drawing;
using System;

using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    public class ProfinetLicensedSoftwareMetric : ILicensedSoftwareMetric
    {
        private readonly List<ILicensedSoftwareMetric> _subMetrics = new List<ILicensedSoftwareMetric>();

        public string Description { get; set; } = string.Empty;

        internal ProfinetLicensedSoftwareMetric(Guid controllerGuid)
        {
            this.ObjectGuid = controllerGuid;
            // -1 marks the size as not yet computed, so Size reports null until a recalculation
            // assigns a non-negative value.
            this.ProcessData = -1;
        }

        public Icon Icon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ProfinetIO.Resources.Module.ico"); }
        }

        public ulong? Size
        {
            get
            {
                if (ProcessData >= 0)
                    return (ulong)ProcessData;
                return null;
            }
        }

        public string Unit
        {
            get { return "Byte"; }
        }

        public Guid ObjectGuid { get; private set; }

        public IEnumerable<ILicensedSoftwareMetric> SubMetrics
        {
            get { return _subMetrics; }
        }

        internal int ProcessData { get; set; }
    }
}
