/*
 * Wraps each of the four device tests of one match criteria as a DeviceLook, so callers share that
 * criteria object's caches through the looks.
 */
using CodeObject;
using PELTELOR.ElreVia.Core.Device;

namespace NextoSet {
	using static NetExtensions.Contracts;

	class NextoSetLooks: INextoSetLooks {
		public NextoSetLooks(INextoSetMatchCriteria criteria) {
			RequireArgNotNull(criteria, nameof(criteria));

			Target = new DeviceLook(criteria.IsTargetDevice);
			Bus = new DeviceLook(criteria.IsBusDevice);
			Cpu = new DeviceLook(criteria.IsCpuDevice);
			Module = new DeviceLook(criteria.IsModuleDevice);
		}

		public DeviceLook Target { get; }
		public DeviceLook Bus { get; }
		public DeviceLook Cpu { get; }
		public DeviceLook Module { get; }
	};
}
