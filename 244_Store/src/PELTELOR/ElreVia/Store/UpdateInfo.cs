namespace PELTELOR.ElreVia.Store
{
	/// <summary>The kind of licence that comes with a bought product.</summary>
	internal class UpdateInfo
	{
		/// <summary>SCL: a licence for a dongle; RL: a runtime licence ticket for a controller.</summary>
		internal enum LicenseType
		{
			SCL,
			RL
		}

		public UpdateInfo(LicenseType license)
		{
			License = license;
		}

		public LicenseType License { get; private set; }
	}
}
