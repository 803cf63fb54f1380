namespace Protocols.AdjustingMappings
{
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// Other adjusters take their arguments from the adjuster created here.
	/// </summary>
	public interface IMappingAdjusterFactory
	{
		/// <summary>
		/// This is the leading MappingAdjusters.
		/// All other MappingsAdjusters get the arguments from this mappings Adjuster.
		/// Typically used for servers.
		/// </summary>
		IMappingAdjuster CreateFromReference(IMetaObjectStub referenceStub);
	}
}
