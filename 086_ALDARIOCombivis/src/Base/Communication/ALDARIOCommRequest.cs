/// <summary>
/// Defines a ALDARIO parameter request.
/// </summary>

using System;

namespace ALDARIO.Combivis.Base.Communication
{
	/// <summary>
	/// Managed data type for a ALDARIO parameter request.
	/// </summary>
	public class ALDARIOCommRequest : IKEBCommRequest_Service21
	{
		#region Constructors
		/// <summary>
		/// Create a new instance of a parameter request with default values.
		/// </summary>
		public ALDARIOCommRequest()
		{
			// The defaults describe a read of index 0 on the F-register-compatible service.
			this.Type = TransactionType.READ;
			// 0xFFFF is 65535, the largest ushort value.
			this.DeviceReference = 0xFFFF;
			this.Service = 1;  // compatible to F-register access
			// Service is only taken into account while IndirectSet stays true.
			this.IndirectSet = true; // always needs to be TRUE to use the 'service' value!
			this.SetCodeOrSubIndex = 0;
			this.ParameterAddress = 0;
			// For a read this stays 0 until a successful request stores the device value here.
			this.ParameterValue = 0;
			this.Mode = 0x00;
			this.Index = 0;
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Defines the request type.
		/// </summary>
		public TransactionType Type { get; set; }
		/// <summary>
		/// Parameter address in decimal format.
		/// </summary>
		public ushort DeviceReference { get; set; }
		/// <summary>
		/// Not used, do not change!
		/// </summary>
		public int Service { get; set; }
		/// <summary>
		/// Not used, do not change!
		/// </summary>
		public bool IndirectSet { get; set; }
		/// <summary>
		/// Not used, do not change!
		/// </summary>
		public byte SetCodeOrSubIndex { get; set; }
		/// <summary>
		/// Not used, do not change!
		/// </summary>
		public ushort ParameterAddress { get; set; }
		/// <summary>
		/// In case of writing includes the new value.
		/// After a succesful request the value contains the current device value.
		/// </summary>
		public int ParameterValue { get; set; }
		/// <summary>
		/// Not used, do not change!
		/// </summary>
		public byte Mode { get; set; }
		/// <summary>
		/// Parameter index. Always 0 for non-array parameters.
		/// In case of array parameters it will be 0..n.
		/// </summary>
		public short Index { get; set; }
		#endregion Properties
	}
}
