/*
 * Listens to object add, removing, removed, rename and modify events. For changes in the primary
 * project to objects below a PLC device, it runs a callback on each affected licensed software
 * metric provider. Removal is handled in two steps: OnObjectRemoving caches the affected providers
 * by object GUID while the object can still be resolved, and OnObjectRemoved consumes and drops
 * that entry. NotifyProvidersAndController runs the callback on each provider. If any provider
 * reports a change, it refills every controller for that device and reapplies the device's license
 * limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ELREVIA.LicensedSoftwareMetrics.Model;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.LicensedSoftwareMetrics
{
    /// <summary>
    /// Class that observes relevant changes of the structure of the object tree in order to be informed about adding, removing, etc. objects.
    /// </summary>
    internal class ObjectStructureObserver
    {
        /// <summary>
        /// Pending removals keyed by object GUID. OnObjectRemoving writes them through the indexer,
        /// so a repeated removing event for the same GUID overwrites the earlier entry instead of
        /// throwing.
        /// </summary>
        private readonly Dictionary<Guid, ObjectToRemove> _htObjectsToRemove;

        /// <summary>
        /// Constructor
        /// </summary>
        public ObjectStructureObserver()
        {
            // Every handler starts by checking IsModificationOfPrimaryProject, so changes in any
            // non-primary project are ignored.
            APEnvironment.ObjectMgr.ObjectAdded += this.OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectRemoving += this.OnObjectRemoving;
            APEnvironment.ObjectMgr.ObjectRemoved += this.OnObjectRemoved;
            APEnvironment.ObjectMgr.ObjectRenamed += this.OnObjectRenamed;
            APEnvironment.ObjectMgr.ObjectModified += this.OnObjectModified;

            this._htObjectsToRemove = new Dictionary<Guid, ObjectToRemove>();
        }

        #region Types

        /// <summary>
        /// Snapshot taken while the object still exists: the project handle, the PLC device and the
        /// providers affected by the removal. OnObjectRemoved receives only the removed meta object
        /// and relies on this record.
        /// </summary>
        private class ObjectToRemove
        {
            internal ObjectToRemove(int iProjectHandle, Guid objectGuid, Guid deviceGuid, IEnumerable<ILicensedSoftwareMetricProvider> affectedProviders)
            {
                this.ProjectHandle = iProjectHandle;
                this.ObjectGuid = objectGuid;
                this.DeviceGuid = deviceGuid;
                this.AffectedProviders = affectedProviders;
            }

            internal int ProjectHandle
            {
                get;
                private set;
            }

            internal Guid ObjectGuid
            {
                get;
                private set;
            }

            internal Guid DeviceGuid
            {
                get;
                private set;
            }

            internal IEnumerable<ILicensedSoftwareMetricProvider> AffectedProviders
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Per-provider callback; it returns true when that provider's licensed software metrics
        /// changed.
        /// </summary>
        internal delegate bool GenericObjectAction(Guid gdObject, Guid gdParent, ILicensedSoftwareMetricProvider provider);

        #endregion

        #region Methods

        /// <summary>
        /// Asks the supervisor for the providers of the object on the device and invokes the action
        /// only on those also in affectedProviders; a provider in affectedProviders that the
        /// supervisor does not return is skipped. For example, if three providers come back and two
        /// are affected, with actions returning false and true, the flag ends up true and all
        /// controllers are refilled.
        /// </summary>
        private void NotifyProvidersAndController(int iProjectHandle, Guid gdObject, Guid gdParent, Guid gdDevice, IEnumerable<ILicensedSoftwareMetricProvider> affectedProviders, GenericObjectAction action)
        {
            bool bMetricsOfProviderChanged = false;
            
            //Get list of providers, but only the affected ones
            IEnumerable<ILicensedSoftwareMetricProvider> licSwMetricProviders = APEnvironment.LicensedSoftwareMetricsSupervisor.DetermineLicensedSoftwareMetricProviders(gdObject, gdDevice);
            // Enumerates affectedProviders once, so a lazily built sequence is evaluated here. The
            // HashSet collapses duplicates and keeps each Contains check cheap.
            HashSet<ILicensedSoftwareMetricProvider> affectedProvidersSet = new HashSet<ILicensedSoftwareMetricProvider>(affectedProviders);
            foreach (ILicensedSoftwareMetricProvider provider in licSwMetricProviders)
            {
                if (affectedProvidersSet.Contains(provider))
                {
                    // Using |= instead of || means every affected provider's action runs, even
                    // after an earlier one has already reported a change.
                    bMetricsOfProviderChanged |= action.Invoke(gdObject, gdParent, provider);
                }
            }

            //If at least one affected provider has changed his licensed software metrics, refill the metrics in the controller and add limits again
            if (bMetricsOfProviderChanged)
            {
                //Get device license info of concrete device
                DeviceLicenseInfo deviceLicenseInfo = APEnvironment.LicensedSoftwareMetricsSupervisor.DeviceLicenseCollector.GetLicensesOfDevice(gdDevice);

                // For each controller, Refill runs before DisplayLicenseLimits, so limits are
                // applied to the freshly rebuilt rows. When the device has no license info,
                // controllers are only refilled.
                APEnvironment.LicensedSoftwareMetricsSupervisor.ControllerNotifier.NotifyAllControllers((LicensedSoftwareMetricsController controller) =>
                {
                    controller.Refill(iProjectHandle, gdDevice);
                    if (deviceLicenseInfo != null)
                    {
                        controller.DisplayLicenseLimits(gdDevice, deviceLicenseInfo);
                    }
                });
            }
        }

        /// <summary>
        /// Check if the project that is modified is the primary project
        /// </summary>
        private bool IsModificationOfPrimaryProject(int iHandleOfModifiedProject)
        {
            var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
            {
                // With no primary project open, every object event is ignored.
                return false;
            }
            return iHandleOfModifiedProject == primaryProject.Handle;
        }

        private void OnObjectAdded(Object sender, ObjectEventArgs e)
        {
            if (!this.IsModificationOfPrimaryProject(e.ProjectHandle))
            {
                return;
            }

            Guid gdAddedObject = e.ObjectGuid;
            IMetaObjectStub metaObjectStubOfObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, gdAddedObject);

            if (APEnvironment.LicensedSoftwareMetricsSupervisor.IsRelevantObject(metaObjectStubOfObject.ObjectType))
            {
                IMetaObjectStub metaObjectStubOfParentObject = null;
                // Objects without a parent have an empty ParentObjectGuid. In that case no parent
                // stub is fetched and gdParent stays Guid.Empty.
                if (Guid.Empty != metaObjectStubOfObject.ParentObjectGuid)
                {
                    metaObjectStubOfParentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectStubOfObject.ProjectHandle, metaObjectStubOfObject.ParentObjectGuid);
                }

                Guid gdParent = (null == metaObjectStubOfParentObject) ? Guid.Empty : metaObjectStubOfParentObject.ObjectGuid;

                //Determine the device of the added object and only do something if the added object is located below a PLC device
                IMetaObjectStub metaObjectStubOfDevice = APEnvironment.DeviceMgr.GetPlcDevice(e.ProjectHandle, gdAddedObject);
                // Objects not located below a PLC device are ignored, because providers are
                // determined per device.
                if (metaObjectStubOfDevice != null)
                {
                    //A relevant object has been added -> determine all providers, that are affected by this action
                    IEnumerable<ILicensedSoftwareMetricProvider> affectedProviders = APEnvironment.LicensedSoftwareMetricsSupervisor.CollectAffectedProviders(metaObjectStubOfObject, metaObjectStubOfDevice);

                    // The callback passes the captured gdAddedObject and the parent GUID supplied
                    // by NotifyProvidersAndController, which here is gdParent.
                    NotifyProvidersAndController(e.ProjectHandle, gdAddedObject, gdParent, metaObjectStubOfDevice.ObjectGuid, affectedProviders,
                        (Guid gdObject, Guid gdParentObject, ILicensedSoftwareMetricProvider provider) => { return provider.ObjectAdded(gdAddedObject, gdParentObject); });
                }
            }
        }

        /// <summary>
        /// Runs before the removal takes place, while the object's stub and its device can still be
        /// looked up. It only records the affected providers; no provider is called at this point.
        /// </summary>
        private void OnObjectRemoving(Object sender, ObjectCancelEventArgs e)
        {
            if (!this.IsModificationOfPrimaryProject(e.ProjectHandle))
            {
                return;
            }

            IMetaObjectStub metaObjectStubOfObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            if (APEnvironment.LicensedSoftwareMetricsSupervisor.IsRelevantObject(metaObjectStubOfObject.ObjectType))
            {
                //Determine the device of the added object and only do something if the added object is located below a PLC device
                IMetaObjectStub metaObjectStubOfDevice = APEnvironment.DeviceMgr.GetPlcDevice(e.ProjectHandle, e.ObjectGuid);
                if (metaObjectStubOfDevice != null)
                {
                    //The object will be actually removed -> determine all providers, that are affected by this action and cache this list
                    //Event OnObjectRemoved will be fired in the future and then we will use this list in order to notify exactly the affected providers
                    IEnumerable<ILicensedSoftwareMetricProvider> affectedProviders = APEnvironment.LicensedSoftwareMetricsSupervisor.CollectAffectedProviders(metaObjectStubOfObject, metaObjectStubOfDevice);
                    _htObjectsToRemove[metaObjectStubOfObject.ObjectGuid] = new ObjectToRemove(e.ProjectHandle, metaObjectStubOfObject.ObjectGuid, metaObjectStubOfDevice.ObjectGuid, affectedProviders);
                }
            }
        }

        /// <summary>
        /// Handles only objects that OnObjectRemoving recorded. The project handle and device come
        /// from that record, and the parent is passed as Guid.Empty.
        /// </summary>
        private void OnObjectRemoved(Object sender, ObjectRemovedEventArgs e)
        {
            if (!this.IsModificationOfPrimaryProject(e.MetaObject.ProjectHandle))
            {
                return;
            }

            Guid gdRemovedObject = e.MetaObject.ObjectGuid;

            ObjectToRemove objectToRemove;
            //Notify only affected providers
            if (_htObjectsToRemove.TryGetValue(e.MetaObject.ObjectGuid, out objectToRemove))
            {
                NotifyProvidersAndController(objectToRemove.ProjectHandle, gdRemovedObject, Guid.Empty, objectToRemove.DeviceGuid, objectToRemove.AffectedProviders,
                        (Guid gdObject, Guid gdParentObject, ILicensedSoftwareMetricProvider provider) => { return provider.ObjectRemoved(gdRemovedObject); });
                // The entry is dropped only after the providers and controllers have been
                // notified.
                _htObjectsToRemove.Remove(gdRemovedObject);
            }
        }

        /// <summary>
        /// Same path as an add, except that the parent is passed as Guid.Empty and providers
        /// receive ObjectRenamed.
        /// </summary>
        private void OnObjectRenamed(Object sender, ObjectRenamedEventArgs e)
        {
            if (!this.IsModificationOfPrimaryProject(e.ProjectHandle))
            {
                return;
            }

            Guid gdRenamedObject = e.ObjectGuid;
            IMetaObjectStub metaObjectStubOfObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, gdRenamedObject);

            if (APEnvironment.LicensedSoftwareMetricsSupervisor.IsRelevantObject(metaObjectStubOfObject.ObjectType))
            {
                //Determine the device of the added object and only do something if the added object is located below a PLC device
                IMetaObjectStub metaObjectStubOfDevice = APEnvironment.DeviceMgr.GetPlcDevice(e.ProjectHandle, gdRenamedObject);
                if (metaObjectStubOfDevice != null)
                {
                    IEnumerable<ILicensedSoftwareMetricProvider> affectedProviders = APEnvironment.LicensedSoftwareMetricsSupervisor.CollectAffectedProviders(metaObjectStubOfObject, metaObjectStubOfDevice);

                    NotifyProvidersAndController(e.ProjectHandle, gdRenamedObject, Guid.Empty, metaObjectStubOfDevice.ObjectGuid, affectedProviders,
                        (Guid gdObject, Guid gdParentObject, ILicensedSoftwareMetricProvider provider) => { return provider.ObjectRenamed(gdRenamedObject); });
                }
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one has no IsRelevantObject check. Instead, the provider
        /// list is narrowed to ILicensedSoftwareMetricProvider2 instances that report
        /// SupportsObjectModified.
        /// </summary>
        private void OnObjectModified(Object sender, ObjectModifiedEventArgs e)
        {
            if (!this.IsModificationOfPrimaryProject(e.ProjectHandle))
            {
                return;
            }
            
            Guid gdModifiedObject = e.ObjectGuid;
            IMetaObjectStub metaObjectStubOfObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, gdModifiedObject);
            IMetaObjectStub metaObjectStubOfDevice = APEnvironment.DeviceMgr.GetPlcDevice(e.ProjectHandle, gdModifiedObject);

            if (metaObjectStubOfDevice != null)
            {
                // This filtered query serves as the affected set. NotifyProvidersAndController
                // intersects it with the same supervisor query, so every supporting provider is
                // called.
                IEnumerable<ILicensedSoftwareMetricProvider2> lsmProviders2 =
                    APEnvironment.LicensedSoftwareMetricsSupervisor.DetermineLicensedSoftwareMetricProviders(metaObjectStubOfObject.ObjectGuid, metaObjectStubOfDevice.ObjectGuid).
                    OfType<ILicensedSoftwareMetricProvider2>().Where(lsm2 => lsm2.SupportsObjectModified);

                // The cast inside the lambda holds, because only ILicensedSoftwareMetricProvider2
                // instances can pass the affected-set filter.
                NotifyProvidersAndController(e.ProjectHandle, gdModifiedObject, Guid.Empty, metaObjectStubOfDevice.ObjectGuid, lsmProviders2,
                    (Guid gdObject, Guid gdParentObject, ILicensedSoftwareMetricProvider provider) => { return ((ILicensedSoftwareMetricProvider2)provider).ObjectModified(gdModifiedObject); });
            }
        }

        #endregion
    }
}
