/*
 * Decides, for a list of definitions, whether a device identification is a target, bus, CPU or
 * module device, and which definition owns a target. Each test asks every definition's own
 * criteria and is true when any one of them accepts. The answer is stored per identification, in
 * one cache for each kind of test, and the owning definition is also cached per target.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using NetExtensions;

namespace NextoSet {
	using System;
	using static NetExtensions.Contracts;

	class NextoSetMatchCriteria: INextoSetMatchCriteria {
		readonly IList<INextoSetDefinition> definitions;
		readonly IDictionary<IDeviceIdentification, INextoSetDefinition> definitionsByTarget;
		/// <summary>
		/// Each kind of test has its own cache, so one device can be recorded as a CPU but not as a
		/// target without the answers mixing.
		/// </summary>
		readonly IDictionary<IDeviceIdentification, bool> targetCache, busCache, cpuCache, moduleCache;

		public NextoSetMatchCriteria(IList<INextoSetDefinition> definitions) {
			RequireArgNotNull(definitions, nameof(definitions));

			this.definitions = definitions;
			definitionsByTarget = new Dictionary<IDeviceIdentification, INextoSetDefinition>();
			targetCache = new Dictionary<IDeviceIdentification, bool>();
			busCache = new Dictionary<IDeviceIdentification, bool>();
			cpuCache = new Dictionary<IDeviceIdentification, bool>();
			moduleCache = new Dictionary<IDeviceIdentification, bool>();
		}

		public bool IsTargetDevice(IDeviceIdentification deviceIdentification) {
			return IsDevice(deviceIdentification, targetCache, IsTargetDevice);
		}

		public bool IsBusDevice(IDeviceIdentification deviceIdentification) {
			return IsDevice(deviceIdentification, busCache, IsBusDevice);
		}

		public bool IsCpuDevice(IDeviceIdentification deviceIdentification) {
			return IsDevice(deviceIdentification, cpuCache, IsCpuDevice);
		}

		public bool IsModuleDevice(IDeviceIdentification deviceIdentification) {
			return IsDevice(deviceIdentification, moduleCache, IsModuleDevice);
		}

		public INextoSetDefinition GetDefinitonForTargetDevice(IMetaObjectStub targetStub) {
			IDeviceIdentification target = CodeObject.Devicer.GetDeviceIdentification(targetStub);
			if (target == null) { return null; }

			// GetDefinition picks the first definition in list order whose criteria accept the
			// target, so when criteria overlap, the earlier definition wins.
			return definitionsByTarget.GetValueOrCreate(target, GetDefinition);
		}

		/// <summary>
		/// These static forms forward to a given criteria object. IsDevice uses them to run the
		/// same test against each definition's criteria instead of this one's.
		/// </summary>
		static bool IsTargetDevice(INextoSetMatchCriteria criteria, IDeviceIdentification deviceIdentification) => criteria.IsTargetDevice(deviceIdentification);
		static bool IsBusDevice(INextoSetMatchCriteria criteria, IDeviceIdentification deviceIdentification) => criteria.IsBusDevice(deviceIdentification);
		static bool IsCpuDevice(INextoSetMatchCriteria criteria, IDeviceIdentification deviceIdentification) => criteria.IsCpuDevice(deviceIdentification);
		static bool IsModuleDevice(INextoSetMatchCriteria criteria, IDeviceIdentification deviceIdentification) => criteria.IsModuleDevice(deviceIdentification);

		INextoSetDefinition GetDefinition(IDeviceIdentification targetIdentification) {
			foreach(INextoSetDefinition def in this.definitions) {
				if (!def.Criteria.IsTargetDevice(targetIdentification)) { continue; }
				return def;
			}
			return null;
		}

		bool IsDevice(IDeviceIdentification deviceIdentification, IDictionary<IDeviceIdentification, bool> cache, Func<INextoSetMatchCriteria, IDeviceIdentification, bool> criteria) {
			// A null identification is never cached and always gives false.
			if (deviceIdentification is null) { return false; }

			if (cache.TryGetValue(deviceIdentification, out bool result)) { return result; }

			// Example: with three definitions where only the second accepts the device, Any gives
			// true. That true is cached, so the definitions are not asked again for this
			// identification.
			result = definitions
				.Where((INextoSetDefinition def) => criteria(def.Criteria, deviceIdentification))
						.Any();

			cache.Add(deviceIdentification, result);
			return result;
		}
	}
}
