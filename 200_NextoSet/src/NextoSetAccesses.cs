/*
 * Answers bus, CPU and module questions for a PLC stub. It finds the definition whose criteria
 * accept the stub and asks that definition's own accesses.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using NetExtensions;

namespace NextoSet {
	using static NetExtensions.Contracts;

	class NextoSetAccesses: INextoSetAccesses {
		readonly NextoSetMatchCriteria criteria;

		public NextoSetAccesses(NextoSetMatchCriteria criteria) {
			RequireArgNotNull(criteria, nameof(criteria));
			this.criteria = criteria;
		}

		public IMetaObjectStub GetBusDevice(IMetaObjectStub plcStub) {
			return criteria.GetDefinitonForTargetDevice(plcStub)?.Accesses.GetBusDevice(plcStub);
		}

		public IMetaObjectStub GetCpuDevice(IMetaObjectStub plcStub) {
			return criteria.GetDefinitonForTargetDevice(plcStub)?.Accesses.GetCpuDevice(plcStub);
		}

		public IEnumerable<IMetaObjectStub> GetModuleDevices(IMetaObjectStub plcStub) {
			INextoSetDefinition d = criteria.GetDefinitonForTargetDevice(plcStub);
			// With no matching definition, modules give an empty sequence, while bus and CPU above
			// give null through the null-conditional call.
			if (d == null) { return Enumerable.Empty<IMetaObjectStub>(); }
			return d.Accesses.GetModuleDevices(plcStub);
		}
	}
}
