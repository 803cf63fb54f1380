/*
 * Provides the per-device task-count license metric by reading per-application counters from the
 * shared TaskMetricStorage singleton, keyed by application GUID. Initialize has to run first,
 * because it stores the project handle and device used to decide which applications belong to this
 * device, and it fills the counters for those applications. Added and removed objects update
 * single task entries. Code changes and edits to tasks or task configurations re-collect every
 * stored application. Metrics keeps only the stored counters of existing applications of this
 * device, and Size sums them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskObject.LicensedSoftwareMetrics
{
    [TypeGuid("{AAAF1D59-CA69-4250-A380-9325784B91A1}")]
    public class TaskObjectLicensedSoftwareMetricProvider : ILicensedSoftwareMetricProvider2
    {
        /// <summary>
        /// Set only by Initialize, and compared against the PLC device found for an application.
        /// </summary>
        Guid _gdDevice;
        int _iProjectHandle;

        bool IsApplicationOfOurDevice(Guid gdApplication)
        {
            // If the device manager is absent, the application is treated as not belonging to this
            // device.
            IMetaObjectStub parentDevice = APEnvironment.DeviceMgrOrNull?.GetPlcDevice(_iProjectHandle, gdApplication);
            return parentDevice != null && parentDevice.ObjectGuid == _gdDevice;
        }

        void ComputeMetric()
        {
            // Unlike Initialize, this walks every application already in storage without checking
            // the device, and skips only applications no longer in the project.
            foreach (KeyValuePair<Guid, TaskLicensedSoftwareMetric> kvp in TaskMetricStorage.Instance.AllApplicationMetrics)
            {
                Guid gdApplication = kvp.Key;
                if (!APEnvironment.ObjectMgr.ExistsObject(_iProjectHandle, gdApplication))
                    continue;
                TaskMetricStorage.Instance.CollectTasksOfApplication(_iProjectHandle, gdApplication);
            }
        }

        #region ILicensedSoftwareMetricProvider Members

        public string Description
        {
            get { return Resources.NumberOfTasksMetricDescription; }
        }

        public ILicensedSoftwareMetricsCategory Category
        {
            get { return null; }
        }

        public Icon Icon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskObject.Resources.TaskObjectSmallIcon.ico"); }
        }

        public bool Available
        {
            get { return true; }
        }

        public ulong Size
        {
            get
            {
                // The counts are summed as long and cast back, so applications with 3 and 2 tasks
                // give 5.
                return (ulong)Metrics.Where(lsm => lsm.Size.HasValue).Sum(lsm => (long)lsm.Size.Value);
            }
        }

        public IEnumerable<ILicensedSoftwareMetric> Metrics
        {
            get
            {
                // The existence check and the name lookup use the primary project's handle, while
                // the device check uses the handle stored by Initialize.
                int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                foreach (KeyValuePair<Guid, TaskLicensedSoftwareMetric> kvp in TaskMetricStorage.Instance.AllApplicationMetrics)
                {
                    Guid gdApplication = kvp.Key;
                    if (!APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdApplication))
                        continue;
                    if (!IsApplicationOfOurDevice(gdApplication))
                        continue;
                    IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApplication);
                    // The shared metric's Description is overwritten with the application's
                    // current name each time it is yielded.
                    kvp.Value.Description = mo.Name;
                    yield return kvp.Value;
                }
            }
        }

        public string Unit
        {
            get { return string.Empty; }
        }

        public int SortOrder
        {
            get { return -9999; }
        }

        public IEnumerable<Type> RelevantObjectTypes
        {
            get
            {
                return new Type[] { typeof(ITaskObject) };
            }
        }

        public bool IsRelevantObject(int nProjectHandle, Guid gdObject, Guid gdDevice)
        {
            return true;
        }

        /// <summary>
        /// The copy carries no project handle or device; they keep their default values until
        /// Initialize is called on it.
        /// </summary>
        public ILicensedSoftwareMetricProvider Duplicate()
        {
            return new TaskObjectLicensedSoftwareMetricProvider();
        }

        public void Initialize(int iProjectHandle, Guid gdDevice)
        {
            _iProjectHandle = iProjectHandle;
            _gdDevice = gdDevice;
            // Only applications whose PLC device matches gdDevice get their tasks collected.
            foreach (IObject o in APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IApplicationObject)))
            {
                Guid gdApplication = o.MetaObject.ObjectGuid;
                if (!IsApplicationOfOurDevice(gdApplication))
                    continue;
                TaskMetricStorage.Instance.CollectTasksOfApplication(_iProjectHandle, gdApplication);
            }
        }

        public bool ObjectAdded(Guid gdObject, Guid gdParentObject)
        {
            IMetaObjectStub o = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, gdObject);
            if (o != null)
            {
                if (typeof(ITaskObject).IsAssignableFrom(o.ObjectType))
                {
                    IMetaObjectStub moApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, gdParentObject);
                    // The task's parent is not taken as the application; that parent's own parent
                    // GUID is used as the application.
                    Guid gdParent = moApplication.ParentObjectGuid;
                    if (IsApplicationOfOurDevice(gdParent))
                        TaskMetricStorage.Instance.AddTaskToApplication(gdObject, gdParent);
                }
            }
            // Returns true for every added object, whether or not a count changed.
            return true;
        }

        public bool ObjectRemoved(Guid gdObject)
        {
            // The result from storage is passed on unchanged.
            return TaskMetricStorage.Instance.RemoveTaskFromApplication(gdObject);
        }

        public bool ObjectRenamed(Guid gdObject)
        {
            // A rename never changes a task count, and names are refreshed when Metrics is
            // enumerated.
            return false;
        }

        public void CodeChanged(Guid gdApplication, bool bClean)
        {
            // Both arguments are ignored, and any code change triggers a full re-collection.
            ComputeMetric();
        }

        #endregion

        #region ILicensedSoftwareMetricProvider2 Members

        public uint ProductCode
        {
            get { return 5000u; }
        }

        public string UnitLicenseLimit
        {
            get { return Unit; }
        }

        public double ConversionFactor
        {
            get { return 1.0; }
        }

        #endregion

        #region ILicensedSoftwareMetricObserver2 Members

        public bool SupportsObjectModified => true;

        public bool ObjectModified(Guid gdObject)
        {
            IMetaObjectStub o = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, gdObject);
            // An edit to a task configuration object triggers the same full re-collection as an
            // edit to a task, while other object types report no change.
            if (typeof(ITaskObject).IsAssignableFrom(o.ObjectType) ||
                typeof(ITaskConfigObject).IsAssignableFrom(o.ObjectType))
            {
                ComputeMetric();
                return true;
            }
            return false;
        }

        public string GetMetricSizeToolTipText(bool bChildNode)
        {
            return string.Empty;
        }

        #endregion
    }
}
