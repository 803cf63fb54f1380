/*
 * Contract for mapping-adjust results: options, mapping count, initializations and per-mapping
 * argument text.
 */
namespace Protocols.AdjustingMappings
{
	public interface IMappingAdjustArgs
	{
		AdjustingOptions Options { get; }

		int MappingCount { get; }

		string[] MappingInitializations { get; }

		string GetMappingArguments(string mapping);
	}
}
