/*
 * Contract through which device-binding types are registered for data-location updates.
 */
namespace Protocols.DataLocation
{
	using System;

	public interface IDataLocationUpdate
	{
		void AddDeviceBindingType(Type deviceBindingType);
	}
}
