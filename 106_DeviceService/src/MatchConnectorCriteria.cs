/*
 * Predicate delegate returning a bool for an explicit connector; it is used as the connector match
 * criteria.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceService
{
	public delegate bool MatchConnectorCriteria(IExplicitConnector explicitConnector);
}
