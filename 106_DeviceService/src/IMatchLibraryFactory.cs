/*
 * Produces library match delegates from a company string, merges several into one, and exposes a
 * default any-library match.
 */
using System.Collections.Generic;

namespace DeviceService
{
	public interface IMatchLibraryFactory
	{
		MatchLibraryCriteria Create(string company);

		MatchLibraryCriteria CreateAny(IEnumerable<MatchLibraryCriteria> matches);

		MatchLibraryCriteria DefaultMatchAnyLibrary { get; }
	}
}
