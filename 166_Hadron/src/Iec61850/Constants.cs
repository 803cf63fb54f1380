using System;
using System.Security.Permissions;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
namespace Hadron.Iec61850
{
	public static class Constants 
	{
		/// <summary>
		/// The node name of IED Project
		/// </summary>
		public const string NodeName = "NodeName";
		/// <summary>
		/// The node text
		/// </summary>
		public const string NodeText = "NodeText";
		/// <summary>
		/// IDS Project Description
		/// </summary>
		public const string IEC61850ProjectDescription = "IEC61850ProjectDescription";
		/// <summary>
		/// sLN Index
		/// </summary>
		public const string SLNIndex = "sLNIndex";
		/// <summary>
		/// IEC61850 server
		/// </summary>
		public const string Server = "Server";
		/// <summary>
		/// These keys carry no summary, but they are read by name in the same way as the documented
		/// ones above.
		/// </summary>
		public const string LogicalDevice = "LogicalDevice";
		public const string LogicalNode = "LogicalNode";
		public const string DeviceName = "DeviceName";
		/// <summary>
		/// This value is an int index, unlike the other members, which are string keys.
		/// </summary>
		public const int IndexZeroValue = 0;	
	}
}
