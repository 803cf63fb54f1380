using PELTELOR.ElreVia.Core;

namespace License
{
	/// <summary>
	/// Accesses common singleton instances on Elrevia core library.
	/// </summary>
	internal static class SystemInstances
	{
		/// <summary>
		/// Gets the instance of <see cref="IEngine" />.
		/// </summary>
		public static IEngine Engine => AP.Engine;

		/// <summary>
		/// Gets the instance of <see cref="PELTELOR.ElreVia.Core.Views.IWinFormWrapper" />.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm => AP.FrameForm;

		/// <summary>
		/// Gets the instance of <see cref="ILicenseInfo" />.
		/// </summary>
		public static ILicenseInfo LicenseInfo => AP.LicenseInfo;

		/// <summary>
		/// Gets the instance of <see cref="PELTELOR.ElreVia.Core.Objects.IObjectManager" />.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Objects.IObjectManager ObjectMgr => AP.ObjectMgr;

		/// <summary>
		/// Gets the instance of <see cref="PELTELOR.ElreVia.Core.Options.IOptionStorage" />.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage => AP.OptionStorage;
	}
}
