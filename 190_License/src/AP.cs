using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace License
{
	/// <summary>
	/// Global access for most of the CDS services/instances.
	/// This class should be used only when a normal constructor is not available or it would lead to unnecessary changes on the design.
	/// </summary>
	static class AP
	{
		/// <summary>
		/// Returns IEngine interface
		/// </summary>
		public static IEngine Engine
		{
			get
			{
				return LazyBag.Value.EngineProvider.Value;
			}
		}

		/// <summary>
		/// Returns IWinFormWrapper interface
		/// </summary>
		public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm
		{
			get
			{
				// The proxy is asked on every call rather than caching the form once.
				return LazyBag.Value.FrameFormProxy.FrameForm;
			}
		}

		/// <summary>
		/// Returns ILicenseInfo interface
		/// </summary>
		public static ILicenseInfo LicenseInfo
		{
			get
			{
				return LazyBag.Value.LicenseInfoProvider.Value;
			}
		}

		/// <summary>
		/// Returns IObjectManager interface
		/// </summary>
		public static PELTELOR.ElreVia.Core.Objects.IObjectManager ObjectMgr
		{
			get
			{
				return LazyBag.Value.ObjectMgrProvider.Value;
			}
		}

		/// <summary>
		/// Returns IOptionStorage interface
		/// </summary>
		public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage
		{
			get
			{
				return LazyBag.Value.OptionStorageProvider.Value;
			}
		}

		/// <summary>
		/// The bag is only built on first use of a property, so injection runs after the host has
		/// started. System.Lazy's default mode is thread-safe, so concurrent first calls still
		/// create one bag.
		/// </summary>
		private static readonly System.Lazy<DependencyBag> LazyBag = new System.Lazy<DependencyBag>(() => new DependencyBag());
	}
}
