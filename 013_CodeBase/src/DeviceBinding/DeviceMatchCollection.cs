/*
 * Merges several IDeviceMatch instances into one IDeviceMatch2 whose queries ask each member in
 * list order and take the answer from the first member that responds. The member list is fixed at
 * construction, and the parameterless constructor gives an empty set for which every query returns
 * null or false.
 */
using NetExtensions;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;


namespace CodeBase.DeviceBinding
{
	internal class DeviceMatchCollection : IDeviceMatch2
	{
		#region Fields

		private readonly IList<IDeviceMatch> deviceMatches;

		#endregion Fields

		#region Constructors

		public DeviceMatchCollection()
		{
			this.deviceMatches = new IDeviceMatch[0];
		}


		public DeviceMatchCollection(IEnumerable<IDeviceMatch> deviceMatches)
		{
			Contracts.RequireArgNotNull(deviceMatches, nameof(deviceMatches));

			this.deviceMatches = deviceMatches.ToReadOnlyCollection();
		}
		#endregion Constructors

		#region Methods


		/// <see cref="CodeBase.DeviceBinding.IDeviceMatch.FindConnector" />
		public IConnector FindConnector(IConnectorCollection connectorCollection)
		{
			// Order matters: when two members could each find a connector, the earlier one in the
			// list wins.
			foreach (var item in this.deviceMatches)
			{
				var connector = item.FindConnector(connectorCollection);
				if (connector != null)
				{
					return connector;
				}
			}

			return null;
		}


		/// <see cref="CodeBase.DeviceBinding.IDeviceMatch.IsMatch" />
		public bool IsMatch(IDeviceIdentification deviceIdentification)
		{
			return GetDeviceMatchOrNull(deviceIdentification) != null;
		}


		/// <see cref="CodeBase.DeviceBinding.IDeviceMatch.IsValidConnector" />
		public bool IsValidConnector(IConnector connector)
		{
			// Only members that also implement IDeviceMatch2 are asked, so plain IDeviceMatch
			// members never make a connector valid here.
			foreach (var item in this.deviceMatches.OfType<IDeviceMatch2>())
			{
				if (item.IsValidConnector(connector))
				{
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Returns the first member that matches; IsMatch needs only to know whether one exists.
		/// </summary>
		private IDeviceMatch GetDeviceMatchOrNull(IDeviceIdentification deviceIdentification)
		{
			foreach (var item in this.deviceMatches)
			{
				if (item.IsMatch(deviceIdentification))
				{
					return item;
				}
			}

			return null;
		}

		#endregion Methods

	}
}
