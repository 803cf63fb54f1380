/*
 * Exposes an object's MapRange through a get-only property.
 */
namespace CodeBase.Mappings
{
	public interface IMapRangeable
	{
		MapRange MapRangeInformations { get; }
	}
}
