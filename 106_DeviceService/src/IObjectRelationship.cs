/*
 * Object relationship that exposes only its object filter of excluded factories.
 */
namespace DeviceService
{
	public interface IObjectRelationship
	{
		IObjectFilter Filter { get; }
	}
}
