using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace License
{
	/// <summary>
	/// General license info component.
	/// </summary>
	[TypeGuid("{d67f1ff3-1438-43bd-b2b2-840743249d07}")]
	public class LicenseInfo : ILicenseInfo
	{
		private const string TryConfigurateLicenseValueName = "TryConfigurateLicense";
		private const string LicenseKeyGuid = "44a6f6bf-d0f9-45f2-b7f1-d72f40e80bbd";

		private static IOptionKey configLicenseKey;

		/// <summary>
		/// Gets or sets a value indicating whether the user has already tried to configure a license (in this case not show the default license dialog).
		/// </summary>
		public bool AlreadyTryConfigLicense
		{
			// Reads false when the value was never stored or is stored with another type.
			get => ConfigLicenseKeyInternal.HasValue(TryConfigurateLicenseValueName, typeof(bool)) &&
				   (bool)ConfigLicenseKeyInternal[TryConfigurateLicenseValueName];
			set => ConfigLicenseKeyInternal[TryConfigurateLicenseValueName] = value;
		}

		/// <summary>
		/// The subkey under the local root is created on first access. Because the field is static,
		/// every instance shares it.
		/// </summary>
		private static IOptionKey ConfigLicenseKeyInternal => configLicenseKey ??
				   (configLicenseKey = AP.OptionStorage.GetRootKey(OptionRoot.Local).CreateSubKey(LicenseKeyGuid));
	}
}
