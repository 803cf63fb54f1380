namespace Protocols.AdjustingMappings
{
	using _3S.ElreVia.Core.Objects;

	/// <summary>
	/// Builds the mapping arguments for a single object stub.
	/// </summary>
	public interface IMappingAdjuster
	{
		IMappingAdjustArgs CreatesMappingAdjustArguments(IMetaObjectStub stub);
	}
}
