/// <summary>
/// Provides settings for the serial protocol.
/// </summary>

using System;

namespace ALDARIO.Combivis.Base.Communication
{
	/// <summary>
	/// Structure for serial protocol settings.
	/// </summary>
	public class ALDARIOChannelSettingsSERIAL : IKEBChannelSettingsSERIAL
	{
		/// <summary>
		/// All four fields are mutable through the public setters, so equality and the hash code
		/// change if a setting is changed after the instance is stored in a hashed collection.
		/// </summary>
		private int _nodeAddress;
		private int _timeout;
		private int _baudRate;
		private int _comPort;

		/// <summary>
		/// Create a new instance of the serial protocol settings.
		/// </summary>
		/// <param name="baud">Baud rate (Example: 9600).</param>
		/// <param name="port">Port (Example: 1).</param>
		/// <param name="node">Node address (Example: 2).</param>
		/// <param name="timeout">Timeout (Example: 1500).</param>
		public ALDARIOChannelSettingsSERIAL(int baud, int port, int node, int timeout)
		{
			_baudRate = baud;
			_comPort = port;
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
				// Any IKEBChannelSettingsSERIAL implementation can compare equal to this one, not
				// only this class, when all four values match.
				if (obj is IKEBChannelSettingsSERIAL compareObj)
				{
					if (compareObj.BaudRate == this.BaudRate && compareObj.ComPort == this.ComPort
						&& compareObj.NodeAddress == this.NodeAddress && compareObj.Timeout == this.Timeout)
					{
						return true;
					}
				}
				// Null and objects of other types give false here.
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
				// XOR of the four values means equal settings always give equal hashes, but
				// different settings can collide, for example baud and port swapped.
				retVal = this.BaudRate.GetHashCode() ^ this.ComPort.GetHashCode() ^ this.NodeAddress.GetHashCode() ^ this.Timeout.GetHashCode();
			}
			catch
			{
				// The fallback hash is identity based, so it would not match the value-based hash
				// of an equal instance.
				retVal = base.GetHashCode();
			}

			return retVal;
		}
		#endregion Methods

		#region Properties
		/// <summary>
		/// Baud rate for serial communication.
		/// <remarks>Possible values are: 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200.</remarks>
		/// </summary>
		public int BaudRate { get => _baudRate; set => _baudRate = value; }

		/// <summary>
		/// COM port for serial communication.
		/// </summary>
		public int ComPort { get => _comPort; set => _comPort = value; }

		/// <summary>
		/// Gives the protocol type of the channel.
		/// </summary>
		public ProtocolType Type => ProtocolType.SERIAL;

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
