/*
 * Predicate delegate returning a bool for a library display name string; it is used as the library
 * match criteria.
 */
namespace DeviceService
{
	public delegate bool MatchLibraryCriteria(string displayName);
}
