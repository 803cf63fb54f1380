/*
 * Builds library constraints in layers. Excludes come from a library match and excepted strings,
 * filters from excludes, and relationships from a filter. It also exposes default pieces.
 */
using System.Collections.Generic;

namespace DeviceService
{
	public interface ILibraryConstraintsFactory
	{
		ILibraryRelationship CreateRelationship(ILibraryFilter filter);

		ILibraryFilter CreateFilter(IEnumerable<ILibraryExclude> excludes);

		ILibraryExclude CreateExclude(MatchLibraryCriteria matchLibrary, IEnumerable<string> excepts);

		ILibraryExclude DefaultExcludeNoLibrary { get; }

		ILibraryFilter DefaultFilterAnyLibrary { get; }
	}
}
