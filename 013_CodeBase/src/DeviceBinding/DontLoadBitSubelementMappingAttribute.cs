using System;


namespace CodeBase.DeviceBinding
{
	/// <summary>This is just a marker attribute for property sets, to prevent the restore of parameters to BOOL-Sub-Elements.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DontLoadBitSubelementMappingAttribute : Attribute
	{
		#region Constructors

		/// <summary>
		/// Marker attribute only. Presence is the whole signal, so no state is kept.
		/// </summary>
		public DontLoadBitSubelementMappingAttribute()
		{
		}

		#endregion Constructors
	}
}
