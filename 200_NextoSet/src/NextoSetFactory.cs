/*
 * Public entry point that builds definitions and services from parts the caller supplies, without
 * exposing the internal definition class. Each service it creates is a plain NextoSetService over
 * the pairs given.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace NextoSet {
	[TypeGuid("{8af0d3a5-cac6-418b-9b53-ba834f1ad462}")]
	public class NextoSetFactory: INextoSetFactory {
		public INextoSetDefinition CreateDefinition(INextoTag tag, INextoSetMatchCriteria criteria, INextoSetAccesses accesses, INextoSetService service) {
			return new NextoSetDefinition(tag, criteria, accesses, service);
		}

		public INextoSetService CreateService(IEnumerable<TargetCpuPair> targetCpuPairs) {
			return new NextoSetService(targetCpuPairs);
		}
	}
}
