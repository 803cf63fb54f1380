/*
 * Library relationship that exposes only its library filter of exclusion rules.
 */
namespace DeviceService
{
	public interface ILibraryRelationship
	{
		ILibraryFilter Filter { get; }
	}
}
