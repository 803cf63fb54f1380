/// <summary>
/// Provides settings for the UDP protocol.
/// </summary>

using System;

namespace ALDARIO.Combivis.Base.Communication
{
	/// <summary>
	/// Structure for UDP protocol settings.
	/// </summary>
	public class ALDARIOChannelSettingsUDP : IKEBChannelSettingsUDP
	{
		/// <summary>
		/// All four fields are mutable through the public setters, so equality and the hash code
		/// change if a setting is changed after the instance is stored in a hashed collection.
		/// </summary>
		private string _host;
		private ushort _port;
		private int _nodeAddress;
		private int _timeout;

		/// <summary>
		/// Create a new instance of the UDP protocol settings.
		/// </summary>
		/// <param name="host">Host name or IP address.</param>
		/// <param name="port">Port (Example: 1).</param>
		/// <param name="node">Node address (Example: 2).</param>
		/// <param name="timeout">Timeout (Example: 1500).</param>
		public ALDARIOChannelSettingsUDP(string host, ushort port, int node, int timeout)
		{
			_host = host;
			_port = port;
			_nodeAddress = node;
			_timeout = timeout;
		}

		#region Methods
		/// <summary>
		/// Compares if two class instances are equal in all values.
		/// </summary>
		/// <param name="obj">Object to compare againt this instance.</param>
		/// <returns>True if the given object and the current instance are equal.</returns>
		public override bool Equals(object obj)
		{
			try
			{
				// Any IKEBChannelSettingsUDP implementation can compare equal to this one, not
				// only this class, when host, node, port and timeout match.
				if (obj is IKEBChannelSettingsUDP compareObj)
				{
					// The host comparison is ordinal and case-sensitive, so the same host with
					// different letter case compares unequal.
					if (compareObj.Host == this.Host && compareObj.NodeAddress == this.NodeAddress && 
						compareObj.Port == this.Port && compareObj.Timeout == this.Timeout)
					{
						return true;
					}
				}
				return false;
			}
			catch
			{
				return base.Equals(obj);
			}
		}

		/// <summary>
		/// Calculates a unique hashcode of the instance.
		/// </summary>
		/// <returns>Unique hashcode.</returns>
		public override int GetHashCode()
		{
			int retVal = 0;

			try
			{
				// A null Host throws here and falls back to the identity hash, so two equal
				// instances with a null host hash differently.
				retVal = this.Host.GetHashCode() ^ this.NodeAddress.GetHashCode() ^ this.Port.GetHashCode() ^ this.Timeout.GetHashCode();
			}
			catch
			{
				retVal = base.GetHashCode();
			}

			return retVal;
		}
		#endregion Methods

		#region Properties
		/// <summary>
		/// Name or IP address of the ALDARIO device.
		/// Not relevant for serial protocol.
		/// </summary>
		public string Host { get => _host; set => _host = value; }

		/// <summary>
		/// IP post of the ALDARIO device.
		/// Not relevant for serial protocol.
		/// </summary>
		public ushort Port { get => _port; set => _port = value; }

		/// <summary>
		/// Gives the protocol type of the channel.
		/// </summary>
		public ProtocolType Type => ProtocolType.UDP;

		/// <summary>
		/// Defines the node address of a bus slave, range 1..255.
		/// </summary>
		public int NodeAddress { get => _nodeAddress; set => _nodeAddress = value; }

		/// <summary>
		/// Defines the timeout (ms) of the communication link.
		/// </summary>
		public int Timeout { get => _timeout; set => _timeout = value; }
		#endregion Properties
	}
}
