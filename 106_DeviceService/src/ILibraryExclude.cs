/*
 * Exclusion rule made of a library match delegate and a list of excepted strings.
 */
using System.Collections.Generic;

namespace DeviceService
{
	public interface ILibraryExclude
	{
		MatchLibraryCriteria MatchLibrary { get; }

		IEnumerable<string> Excepts { get; }
	}
}
