/*
 * Contract listing listen ports as protocol, port and position descriptions.
 */
namespace Protocols.Verifiers
{
	using System.Collections.Generic;

	public interface IListenVerifier
	{
		IEnumerable<ListenDescription> GetListenPorts();
	}
}
