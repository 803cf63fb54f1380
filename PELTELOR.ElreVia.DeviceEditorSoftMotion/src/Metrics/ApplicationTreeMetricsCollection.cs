// Written for this build: 027's collection of the applications below a device with their metric data (not shipped).
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Metrics
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using AO = PELTELOR.ElreVia.ApplicationObject;
    using LM = PELTELOR.ElreVia.LicenseManagement;

    /// <summary>
    /// The applications below one device, each with its data (made by the provider's factory) shown as one metric row
    /// named after the application; the rows keep the order in which the applications were found.
    /// </summary>
    class ApplicationTreeMetricsCollection<T> where T : IApplicationMetricsTreeNodeData
    {
        class ApplicationMetric : LM.ILicensedSoftwareMetric
        {
            readonly int _nProjectHandle;

            internal ApplicationMetric(int nProjectHandle, Guid gdApplication, T data)
            {
                _nProjectHandle = nProjectHandle;
                ObjectGuid = gdApplication;
                Data = data;
            }

            internal T Data { get; }

            public string Description => APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, ObjectGuid).Name;
            public Icon Icon => SoftMotionMetricsCommon.ApplicationIcon;
            public ulong? Size => Data.Size;
            public string Unit => Data.Unit;
            public Guid ObjectGuid { get; }
            public IEnumerable<LM.ILicensedSoftwareMetric> SubMetrics => Data.Metrics;
        }

        readonly int _nProjectHandle;
        readonly Guid _gdDevice;
        readonly Func<Guid, T> _createData;
        readonly List<ApplicationMetric> _applications = new List<ApplicationMetric>();

        public ApplicationTreeMetricsCollection(int nProjectHandle, Guid gdDevice, Func<Guid, T> createData)
        {
            _nProjectHandle = nProjectHandle;
            _gdDevice = gdDevice;
            _createData = createData;
            AddBelow(gdDevice);
        }

        public IEnumerable<LM.ILicensedSoftwareMetric> Metrics => _applications.ToList();

        public IEnumerable<T> MetricsFlat => _applications.Select(a => a.Data).ToList();

        public void CodeChanged(Guid gdApplication, bool bClean)
        {
            Find(gdApplication)?.Data.Update(bClean);
        }

        /// <summary>True when the object is an application below the device that was not held yet.</summary>
        public bool Add(Guid gdObject)
        {
            if (Find(gdObject) != null || !IsApplicationBelowDevice(gdObject))
                return false;
            Track(gdObject);
            return true;
        }

        public bool Remove(Guid gdObject)
        {
            return _applications.Remove(Find(gdObject));
        }

        /// <summary>The row reads the name when shown, so a rename only matters for a held application.</summary>
        public bool Rename(Guid gdObject)
        {
            return Find(gdObject) != null;
        }

        ApplicationMetric Find(Guid gdObject)
        {
            return _applications.FirstOrDefault(a => a.ObjectGuid == gdObject);
        }

        void Track(Guid gdApplication)
        {
            var application = new ApplicationMetric(_nProjectHandle, gdApplication, _createData(gdApplication));
            application.Data.Update(false);
            _applications.Add(application);
        }

        void AddBelow(Guid gdParent)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, gdParent))
                return;
            foreach (Guid gdChild in APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, gdParent).SubObjectGuids)
            {
                if (APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, gdChild).Object is AO.IApplicationObject)
                    Track(gdChild);
                AddBelow(gdChild);
            }
        }

        bool IsApplicationBelowDevice(Guid gdObject)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, gdObject))
                return false;
            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, gdObject);
            if (!(meta.Object is AO.IApplicationObject))
                return false;
            for (Guid gdParent = meta.ParentObjectGuid; gdParent != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, gdParent);
                gdParent = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, gdParent).ParentObjectGuid)
            {
                if (gdParent == _gdDevice)
                    return true;
            }
            return false;
        }
    }
}
