/*
 * Contract that produces mapping-adjust arguments for a given meta object stub.
 */
namespace Protocols.AdjustingMappings
{
	using PELTELOR.ElreVia.Core.Objects;

	public interface IMappingAdjuster
	{
		IMappingAdjustArgs CreatesMappingAdjustArguments(IMetaObjectStub stub);
	}
}
