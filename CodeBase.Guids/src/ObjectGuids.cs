// Missing vendor code (CodeBase.Guids), written for this build with only the members that the parts in the build use
// (007); not the vendor's own file. Compiled into 013_CodeBase.
namespace CodeBase.Guids
{
	using System;

	/// <summary>
	/// Type guids of host plug-ins that the family creates.
	/// </summary>
	public static class ObjectGuids
	{
		/// <summary>
		/// The factory of the device objects.
		/// </summary>
		public static readonly Guid DeviceObjectFactoryGuid = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");
	}
}
