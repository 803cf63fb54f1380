/*
 * Contract for collecting mapping device-binding types and returning them as an enumeration.
 */
namespace Protocols.Verifiers
{
	using System;
	using System.Collections.Generic;

	public interface IStoreMappingDeviceBinding
	{
		void Add(Type deviceBindingType);

		IEnumerable<Type> GetTypes();
	}
}
