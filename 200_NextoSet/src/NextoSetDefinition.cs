/*
 * Immutable bundle of one tag with its match criteria, accesses and service. Each part goes
 * through Guard, which throws on null, so none of the properties can be null.
 */
using CommunityToolkit.Diagnostics;

namespace NextoSet {
	using static NetExtensions.Contracts;

	class NextoSetDefinition: INextoSetDefinition {
		public NextoSetDefinition(INextoTag tag, INextoSetMatchCriteria criteria, INextoSetAccesses accesses, INextoSetService service) {
			Guard.IsNotNull(tag, nameof(tag));
			Guard.IsNotNull(criteria, nameof(criteria));
			Guard.IsNotNull(accesses, nameof(accesses));
			Guard.IsNotNull(service, nameof(service));

			Tag = tag;
			Criteria = criteria;
			Accesses = accesses;
			Service = service;
		}

		public INextoTag Tag { get; }
		public INextoSetMatchCriteria Criteria { get; }
		public INextoSetAccesses Accesses { get; }
		public INextoSetService Service { get; }
	}
}
