/*
 * Contract for collecting device-binding types and handing them back as an enumeration.
 */
namespace Protocols
{
	using System;
	using System.Collections.Generic;

	public interface IStoreListenDeviceBinding
	{
		void Add(Type deviceBindingType);

		IEnumerable<Type> GetTypes();
	}
}
