// Written for this build: the part's user code size metric provider, which the part does not hold; written from its callers (the supervisor's code change and clean notices, the storage it fills, the download check that reads the storage).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.LicensedSoftwareMetrics
{
    /// <summary>
    /// The user code size of the applications of a device. A code change of an application recalculates its size in the
    /// shared storage (which the download check reads), a clean drops it; the rows are the device's applications, an
    /// application below another one as its sub-row.
    /// </summary>
    [TypeGuid("{6041D254-DD0B-4B43-9569-EEA94C3AE6EB}")]
    public class UserCodesizeMetricProvider : ILicensedSoftwareMetricProvider
    {
        int _nProjectHandle;
        Guid _gdDevice;

        public string Description => Strings.UserCodeSize;

        public ILicensedSoftwareMetricsCategory Category => null;

        public Icon Icon => Utils.GetIcon("ApplicationSmall");

        public bool Available => true;

        /// <summary>The sizes of all applications of the device together.</summary>
        public ulong Size => (ulong)ApplicationsOfDevice().Sum(entry => entry.Value.CodeSize ?? 0);

        public IEnumerable<ILicensedSoftwareMetric> Metrics
        {
            get
            {
                var applications = ApplicationsOfDevice();
                var metrics = new List<ILicensedSoftwareMetric>();
                foreach (KeyValuePair<Guid, ApplicationUserCodeSizeDetailedForUI> entry in applications)
                {
                    IMetaObjectStub application = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, entry.Key);
                    if (applications.Any(parent => parent.Key == application.ParentObjectGuid))
                        continue;
                    entry.Value.Description = application.Name;
                    entry.Value.DetermineSubMetrics(entry.Key, _nProjectHandle, applications);
                    metrics.Add(entry.Value);
                }
                return metrics;
            }
        }

        public string Unit => "Byte";

        /// <summary>Listed after the metrics of the other providers.</summary>
        public int SortOrder => int.MaxValue;

        /// <summary>The size changes with the compiled code, not with objects.</summary>
        public IEnumerable<Type> RelevantObjectTypes => new Type[0];

        public bool IsRelevantObject(int nProjectHandle, Guid gdObject, Guid gdDevice)
        {
            return UserCodesizeMetricStorage.Instance.IsApplicationSizeKnown(gdObject);
        }

        public ILicensedSoftwareMetricProvider Duplicate()
        {
            return new UserCodesizeMetricProvider();
        }

        public void Initialize(int iProjectHandle, Guid gdDevice)
        {
            _nProjectHandle = iProjectHandle;
            _gdDevice = gdDevice;
        }

        public bool ObjectAdded(Guid gdObject, Guid gdParentObject) => false;

        public bool ObjectRemoved(Guid gdObject) => false;

        public bool ObjectRenamed(Guid gdObject) => false;

        /// <summary>A changed application's size is calculated anew, a cleaned one's dropped; Guid.Empty with a clean drops all.</summary>
        public void CodeChanged(Guid gdApplication, bool bClean)
        {
            if (gdApplication == Guid.Empty)
            {
                if (bClean)
                    UserCodesizeMetricStorage.Instance.ClearAll();
            }
            else if (bClean)
                UserCodesizeMetricStorage.Instance.RemoveForApplication(gdApplication);
            else
                UserCodesizeMetricStorage.Instance.UpdateUserCodeSize(gdApplication);
        }

        /// <summary>The applications in the storage that run on this provider's device.</summary>
        List<KeyValuePair<Guid, ApplicationUserCodeSizeDetailedForUI>> ApplicationsOfDevice()
        {
            return UserCodesizeMetricStorage.Instance.AllApplicationSizes
                .Where(entry => APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, entry.Key)
                    && APEnvironment.DeviceMgr.GetPlcDevice(_nProjectHandle, entry.Key)?.ObjectGuid == _gdDevice)
                .ToList();
        }
    }
}
