/*
 * Groups a fixed set of definitions into one object that finds a stub's target device and that
 * target's bus, CPU and module devices. The constructor builds one match-criteria object and hands
 * it to both the accesses and the looks, so their answers and caches come from the same
 * definitions. Service queries fan out to the service of every definition.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using NetExtensions;
using System.Collections.ObjectModel;

namespace NextoSet {
	using static NetExtensions.Contracts;

	class NextoSet: INextoSet {
		readonly IList<INextoSetDefinition> definitions;
		readonly NextoSetAccesses accesses;

		public NextoSet(IEnumerable<INextoSetDefinition> definitions) {
			// A null argument becomes an empty set, and the array copy keeps later changes to the
			// caller's sequence from showing up here.
			definitions = definitions ?? Enumerable.Empty<INextoSetDefinition>();
			this.definitions = new ReadOnlyCollection<INextoSetDefinition>(definitions.ToArray());

			var criteria = new NextoSetMatchCriteria(this.definitions);

			this.accesses = new(criteria);
			this.Looks = new NextoSetLooks(criteria);

			this.Service = new NextoSetServiceAggregated(this.definitions.Select(d => d.Service));
			this.Tags = this.definitions.Select(d => d.Tag).ToReadOnlyCollection();
		}

		public IList<INextoTag> Tags { get; }
		public INextoSetLooks Looks { get; }
		public INextoSetService Service { get; }

		public IMetaObjectStub GetTargetDeviceFrom(IMetaObjectStub referenceStub) {
			IMetaObjectStub target = referenceStub.GetPlcDeviceFrom();
			if (!Looks.Target.IsDevice(target)) { return null; }
			return target;
		}

		public IMetaObjectStub GetBusDeviceFrom(IMetaObjectStub referenceStub) {
			// When the stub is not a target device, the target is null here, and that null is
			// passed on unchanged.
			IMetaObjectStub target = GetTargetDeviceFrom(referenceStub);
			return accesses.GetBusDevice(target);
		}

		public IMetaObjectStub GetCpuDeviceFrom(IMetaObjectStub referenceStub) {
			IMetaObjectStub target = GetTargetDeviceFrom(referenceStub);
			return accesses.GetCpuDevice(target);
		}

		public IEnumerable<IMetaObjectStub> GetModulesFrom(IMetaObjectStub referenceStub) {
			IMetaObjectStub target = GetTargetDeviceFrom(referenceStub);
			return accesses.GetModuleDevices(target);
		}
	}
}
