/*
 * Gives typed access to the plugin's localised strings and icons. Each property asks a shared
 * ResourceManager for one named entry, using the Culture override. While that override is null,
 * the manager falls back to the current UI culture. The manager is created on first use from the
 * embedded resources named after this class in the same assembly.
 */
namespace PelreLin.FenlaRex.CompileInfoReload.Properties
{
	using System.Reflection;
	using System.Resources;

	internal class Resources
	{
		/// <summary>
		/// Created on first access to ResourceManager and reused for every later lookup.
		/// </summary>
		private static ResourceManager resourceMan;

		/// <summary>
		/// Null until Culture is set; every getter passes it to the manager unchanged.
		/// </summary>
		private static System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (ReferenceEquals(resourceMan, null))
				{
					// The base name must match the embedded resource's name, or lookups throw
					// MissingManifestResourceException.
					resourceMan = new ResourceManager("PelreLin.FenlaRex.CompileInfoReload.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			// Changes the language of later lookups only; strings already returned are not
			// affected.
			set
			{
				resourceCulture = value;
			}
		}

		internal static string CommandCategoryDescription
		{
			get
			{
				// GetString returns null for a key that is absent, so callers can receive null.
				return ResourceManager.GetString("CommandCategoryDescription", resourceCulture);
			}
		}

		internal static string CommandCategoryName
		{
			get
			{
				return ResourceManager.GetString("CommandCategoryName", resourceCulture);
			}
		}

		public static string DownloadActiveAppCommandDescription
		{
			get
			{
				return ResourceManager.GetString("DownloadActiveAppCommandDescription", resourceCulture);
			}
		}

		public static string DownloadActiveAppCommandName
		{
			get
			{
				return ResourceManager.GetString("DownloadActiveAppCommandName", resourceCulture);
			}
		}

		/// <summary>
		/// Shared by both download commands as the small icon and, through LargeIcon, the large
		/// icon.
		/// </summary>
		internal static System.Drawing.Icon DownloadCompileInfo
		{
			get
			{
				object obj = ResourceManager.GetObject("DownloadCompileInfo", resourceCulture);
				// A missing entry gives null; an entry of another type makes the cast throw
				// InvalidCastException.
				return (System.Drawing.Icon)obj;
			}
		}

		public static string DownloadSelectedAppCommandDescription
		{
			get
			{
				return ResourceManager.GetString("DownloadSelectedAppCommandDescription", resourceCulture);
			}
		}

		public static string DownloadSelectedAppCommandName
		{
			get
			{
				return ResourceManager.GetString("DownloadSelectedAppCommandName", resourceCulture);
			}
		}

		/// <summary>
		/// A format string that the download commands fill with the exception message.
		/// </summary>
		internal static string ErrorDownloadCompileInfo
		{
			get
			{
				return ResourceManager.GetString("ErrorDownloadCompileInfo", resourceCulture);
			}
		}

		internal static string ErrorUploadCompileInfo
		{
			get
			{
				return ResourceManager.GetString("ErrorUploadCompileInfo", resourceCulture);
			}
		}

		public static string UploadActiveAppCommandDescription
		{
			get
			{
				return ResourceManager.GetString("UploadActiveAppCommandDescription", resourceCulture);
			}
		}

		public static string UploadActiveAppCommandName
		{
			get
			{
				return ResourceManager.GetString("UploadActiveAppCommandName", resourceCulture);
			}
		}

		/// <summary>
		/// Shared by both upload commands as the small icon and, through LargeIcon, the large icon.
		/// </summary>
		internal static System.Drawing.Icon UploadCompileInfo
		{
			get
			{
				object obj = ResourceManager.GetObject("UploadCompileInfo", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		public static string UploadSelectedAppCommandDescription
		{
			get
			{
				return ResourceManager.GetString("UploadSelectedAppCommandDescription", resourceCulture);
			}
		}

		public static string UploadSelectedAppCommandName
		{
			get
			{
				return ResourceManager.GetString("UploadSelectedAppCommandName", resourceCulture);
			}
		}
	}
}
