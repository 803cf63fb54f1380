/*
 * One include rule: device and connector match delegates, an optional count cap, and interface
 * names.
 */
using System.Collections.Generic;

namespace DeviceService
{
	public interface IDeviceInclude
	{
		MatchDeviceCriteria MatchDevice { get; }

		MatchConnectorCriteria MatchConnector { get; }

		int? MaxCount { get; }

		IEnumerable<string> Interfaces { get; }
	}
}
