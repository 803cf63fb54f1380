/*
 * Produces connector match delegates from an integer expected type, plus a default any-connector
 * match.
 */
namespace DeviceService
{
	public interface IMatchConnectorFactory
	{
		MatchConnectorCriteria Create(int expectedType);

		MatchConnectorCriteria DefaultMatchAnyConnector { get; }
	}
}
