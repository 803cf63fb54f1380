/*
 * Plain data describing one listen entry: its protocol, port number and position id.
 */
namespace Protocols.Verifiers
{
	public class ListenDescription
	{
		public string Protocol { get; set; }

		public int Port { get; set; }

		public long PositionId { get; set; }
	}
}
