/*
 * Groups CPU pairs by target device id and, for a PLC target, lists that target's CPUs whose
 * features include all the expected ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Diagnostics;
using NetExtensions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace NextoSet {
	[TypeGuid("{3be78444-e052-45af-bc75-5adb06592107}")]
	public class NextoSetService: INextoSetService {
		readonly IDictionary<string, IList<TargetCpuPair>> pairsByTargetId;
		public NextoSetService(IEnumerable<TargetCpuPair> targetCpuPairs) {
			Guard.IsNotNull(targetCpuPairs, nameof(targetCpuPairs));

			this.pairsByTargetId = targetCpuPairs
				.GroupBy(p => p.TargetDeviceId)
				.ToDictionary(g => g.Key, g => (IList<TargetCpuPair>)g.ToReadOnlyCollection())
				.ToReadOnlyDictionary();
		}

		public IEnumerable<IDeviceIdentification> GetAllCpus(IDeviceIdentification targetIdentification, TargetCpuFeatures expectedFeatures) {
			var result = Enumerable.Empty<IDeviceIdentification>();
			if (!targetIdentification.IsPlcDevice()) { return result; }
			if (expectedFeatures == TargetCpuFeatures.NotAssigned) { return result; }

			string targetDeviceId = targetIdentification.Id;
			if (!pairsByTargetId.TryGetValue(targetDeviceId, out var pairs)) { return result; }

			// The sequence is lazy, so the device repository is reached only while a caller
			// enumerates it. Each CPU identification takes the target's version.
			return pairs
				.Where(pair => {
					// Unknown accepts every pair. Otherwise a pair passes only if it has every
					// expected flag: with two flags expected and only one on the pair, the AND
					// keeps one flag, which differs from expected, so the pair is dropped.
					if (expectedFeatures == TargetCpuFeatures.Unknown) { return true; }
					TargetCpuFeatures resultFeatures = expectedFeatures & pair.Features;
					return expectedFeatures == resultFeatures;
				}).Select(pair => AP.DeviceRepository.CreateDeviceIdentification(pair.CpuDeviceType, pair.CpuDeviceId, targetIdentification.Version));
		}
	}
}
