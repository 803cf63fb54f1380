/*
 * Library filter consisting only of a sequence of exclusion rules.
 */
using System.Collections.Generic;

namespace DeviceService
{
	public interface ILibraryFilter
	{
		IEnumerable<ILibraryExclude> Excludes { get; }
	}
}
