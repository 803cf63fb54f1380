/*
 * Presents several services as one by joining their GetAllCpus results in the order the services
 * were given. A null target gives an empty sequence without asking any service, and the joining
 * runs lazily, on enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using CommunityToolkit.Diagnostics;
using NetExtensions;

namespace NextoSet {
	using static NetExtensions.Contracts;

	class NextoSetServiceAggregated: INextoSetService {
		readonly IList<INextoSetService> services;
		public NextoSetServiceAggregated(IEnumerable<INextoSetService> services) {
			Guard.IsNotNull(services, nameof(services));

			this.services = services.ToReadOnlyCollection();
		}

		public IEnumerable<IDeviceIdentification> GetAllCpus(IDeviceIdentification targetIdentification, TargetCpuFeatures cpuFeatures) {
			if (targetIdentification is null) { return Enumerable.Empty<IDeviceIdentification>(); }

			return this.services
				.SelectMany(service => service.GetAllCpus(targetIdentification, cpuFeatures), (service, cpuIdent) => cpuIdent);
		}
	}
}
