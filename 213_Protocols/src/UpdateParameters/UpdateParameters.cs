/*
 * Rewrites the stored device parameters for the devices under a target object. Update creates an
 * adapter from DeviceAdapterFactory, and GetObjectsToUpdate lazily yields the target's descendants
 * that have a device description in the repository, followed by explicit connectors whose parent
 * was yielded. The adapter loads bindings for those stubs. Each group, keyed by binding type and
 * meta object, then has its parameter list cleaned and is saved persistently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeBase.DeviceBinding;
using CodeObject;
using NetExtensions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Protocols.UpdateParameters
{
    [TypeGuid("{8d20ae78-6e3d-4b8b-bab0-531126d2a057}")]
    public class UpdateParameters : IParametersUpdater
    {
        public void Update(IMetaObjectStub targetStub)
        {
            // A null target makes the whole update a no-op, and no adapter is created.
            if (targetStub == null)
            {
                return;
            }
            DeviceAdapter adapter = DeviceAdapterFactory.CreateAdapter();
            IEnumerable<IMetaObjectStub> metaObjectStubs = GetObjectsToUpdate(targetStub);

            IEnumerable<IDeviceBinding> deviceBindings = adapter.LoadDevices(metaObjectStubs, false);

            // Grouping by the pair means each clean-and-save call covers one binding type of one
            // meta object, so cleaning one group cannot wipe parameters another group just saved.
            var x = deviceBindings.GroupBy(b => (b.GetType(), b.MetaObject));
            foreach (var dg in x)
            {
                UpdateAdapter(adapter, dg.ToList());
            }
        }

        private static void UpdateAdapter(DeviceAdapter adapter, List<IDeviceBinding> group)
        {
            // GroupBy never yields an empty group, so the first binding is always present and
            // stands in for the group's type and meta object.
            var representer = group.FirstOrDefault();
            adapter.CleanParametersList(representer.GetType(), representer.MetaObject);
            adapter.SaveDevices(group, SaveMode.Persistent, true);
        }

        private static IEnumerable<IMetaObjectStub> GetObjectsToUpdate(IMetaObjectStub targetStub)
        {
            // This dictionary caches the repository lookup per device identification, compared
            // with DeviceIdentificationEqualityComparer, so devices that share a description are
            // queried only once.
            var devdescs = new Dictionary<IDeviceIdentification, bool>(new DeviceIdentificationEqualityComparer());
            var descendantStubsLookup = new HashSet<ObjectRef>();

            var descendantStubsScanner = new DescendantStubsScanner(targetStub);
            int projectHandle = targetStub.ProjectHandle;
            Guid[] allObjects = AP.ObjectMgr.GetAllObjects(projectHandle);

            var stubs = Stubber.ToStubs(projectHandle, allObjects);
            var descendantStubs = descendantStubsScanner.GetDescendantsOfTop(stubs);

            var connectorGuidList = new List<IMetaObjectStub>();

            // Iteration is lazy, so the lookup set grows only as the caller consumes yielded
            // stubs. The connector pass therefore runs after every qualifying descendant has been
            // recorded.
            foreach (var descendantStub in descendantStubs)
            {
                // Connectors are remembered here whether or not they have a device description,
                // and are decided in the second loop by their parent.
                if (descendantStub.IsType<IExplicitConnector>())
                {
                    connectorGuidList.Add(descendantStub);
                }
                var deviceIdentification = Devicer.GetDeviceIdentification(descendantStub);
                // Descendants with no identification, or whose identification has no description
                // in the repository, are skipped.
                if (deviceIdentification == null || !ContainsDeviceDescription(deviceIdentification, ref devdescs))
                {
                    continue;
                }
                yield return descendantStub;
                descendantStubsLookup.Add(ObjectRef.ToObjectRef(descendantStub));
            }

            foreach (var connectorStub in connectorGuidList)
            {
                // The parent is looked up in the same project as the target.
                var parentRef = new ObjectRef(projectHandle, connectorStub.ParentObjectGuid);
                if (!descendantStubsLookup.Contains(parentRef))
                {
                    continue;
                }
                yield return connectorStub;
            }
        }

        private static bool ContainsDeviceDescription(IDeviceIdentification deviceIdentification,
        ref Dictionary<IDeviceIdentification, bool> devdescs)
        {
            // Each identification is resolved once through the single-argument overload, and its
            // result is reused from the dictionary afterwards.
            var containsDeviceDescription = devdescs.GetValueOrCreate(deviceIdentification, ContainsDeviceDescription);
            return containsDeviceDescription;
        }

        private static bool ContainsDeviceDescription(IDeviceIdentification deviceIdentification)
        {
            // A description counts as present when the repository returns a non-null device.
            IDeviceDescription iDeviceDescription = AP.DeviceRepository.GetDevice(deviceIdentification);
            bool hasDeviceDescription = iDeviceDescription != null;
            return hasDeviceDescription;
        }
    }
}
