using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.Store
{
	/// <summary>The texts of the store (Strings.resx).</summary>
	internal class Strings
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (s_resourceManager == null)
					s_resourceManager = new ResourceManager("PELTELOR.ElreVia.Store.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		internal static CultureInfo Culture { get; set; }

		internal static string Store { get { return ResourceManager.GetString("Store", Culture); } }

		internal static string ElreViaOnlineStore { get { return ResourceManager.GetString("ElreViaOnlineStore", Culture); } }

		internal static string DongleNeeded { get { return ResourceManager.GetString("DongleNeeded", Culture); } }

		internal static string ConfirmedPasswordMessage { get { return ResourceManager.GetString("ConfirmedPasswordMessage", Culture); } }

		internal static string SaveLoginQuestion { get { return ResourceManager.GetString("SaveLoginQuestion", Culture); } }
	}
}
