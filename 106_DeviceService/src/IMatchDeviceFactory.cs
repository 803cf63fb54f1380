/*
 * Produces device match delegates from a type, an id and an optional version, or merges several
 * matches into one. It also exposes a default any-device match.
 */
using System.Collections.Generic;

namespace DeviceService
{
	public interface IMatchDeviceFactory
	{
		MatchDeviceCriteria Create(int expectedType, string expectedId, string expectedVersion);

		MatchDeviceCriteria Create(int expectedType, string expectedId);

		MatchDeviceCriteria CreateAny(IEnumerable<MatchDeviceCriteria> mateches);

		MatchDeviceCriteria DefaultMatchAnyDevice { get; }
	}
}
