// Missing vendor code (CodeBase.Guids), written for this build with only the members that the parts in the build use
// (007; 013's helpers: the host object types as the stand-in host registers them, the rest this build's own); not the vendor's own file. Compiled into 013_CodeBase.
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

		public static readonly Guid FolderObjectGuid = new Guid("{738BEA1E-99BB-4f04-90BB-A7A567E74E3A}");

		public static readonly Guid POUObjectGuid = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");

		public static readonly Guid STImplementationObjectGuid = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");

		public static readonly Guid BuildPropertyGuid = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

		public static readonly Guid PouObjectFactoryGuid = new Guid("{5E2C7A41-93B8-4F16-A0D2-6C1B8E4F7A93}");

		public static readonly Guid GVLObjectFactoryGuid = new Guid("{8B4D2F19-6E73-4A05-B9C1-2F7E5D8A3C64}");

		public static readonly Guid DutObjectFactoryGuid = new Guid("{1F6A9C35-D482-4E7B-8A13-9C5E2B7D4F08}");

		public static readonly Guid WorkspaceObjectGuid = new Guid("{4C7E1B92-3A5D-4F68-B2E0-7D9A1C6F3E85}");

		public static readonly Guid LibraryProfilesGuid = new Guid("{9A3F5C17-2E84-4B6D-A1C9-5F8E3D2B7A40}");

		public static readonly Guid ReferencedLibrariesGuid = new Guid("{2D8B6E41-7C39-4A15-9F02-B6E4A8C1D573}");

		public static readonly Guid ReferencedDevicesGuid = new Guid("{6E1C4A87-5B92-4D3F-8E70-1A9C7F5B2D46}");

		public static readonly Guid DownloadInformationFiles = new Guid("{B5F2A8D3-9C61-4E47-A3B8-4D7E1F9C6A25}");
	}
}
