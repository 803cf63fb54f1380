/*
 * Reads and writes the repository plugin's persisted settings in the option storage, all under one
 * fixed subkey. The selected vendor, the dialog window location and size, and the download server
 * list live under the CurrentUser root. The download-disabled flag, the default download server
 * and the repository list live under LocalMachine. Each getter first checks HasValue with the
 * expected type and returns a built-in default when that check fails. Points and sizes are stored
 * as culture-independent strings through type converters.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Provides methods to get and set options for the open contractors base repository plugin
	/// </summary>
	internal static class OptionsHelper
	{
		/// <summary>
		/// Value names used under the CurrentUser subkey.
		/// </summary>
		private static readonly string SELECTED_VENDOR = "SelectedVendor";
		private static readonly string DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION = "DeviceRepositoryDialogWindowLocation";
		private static readonly string DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE = "DeviceRepositoryDialogWindowSize";

        /// <summary>
        /// The same subkey name is used under both roots; changing it would leave previously stored
        /// settings unreachable.
        /// </summary>
        private static readonly string SUB_KEY = "{A7749CBB-5959-468e-90E4-DA809585CDE3}";
		/// <summary>
		/// Invariant conversion keeps the stored text readable under any UI culture.
		/// </summary>
		private static readonly System.ComponentModel.TypeConverter POINT_CONVERTER = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Point));
		private static readonly System.ComponentModel.TypeConverter SIZE_CONVERTER = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Size));

		static OptionsHelper()
		{
		}

		/// <summary>
		/// Returns null when no string value is stored.
		/// </summary>
		internal static string SelectedVendor
		{
			get
			{
				if (OptionKey.HasValue(SELECTED_VENDOR, typeof(string)))
				{
					return (string) OptionKey[SELECTED_VENDOR];
				}
				else
					return null;
			}
			set
			{
				OptionKey[SELECTED_VENDOR] = value;
			}
		}


		internal static System.Drawing.Point DeviceRepositoryDialogWindowLocation
		{
			// Returns Point.Empty (0,0) when nothing is stored; a stored string the converter
			// cannot parse throws from ConvertFromInvariantString.
			get
			{
				if (OptionKey.HasValue(DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION, typeof(string)))
				{
					return (System.Drawing.Point) POINT_CONVERTER.ConvertFromInvariantString((string) OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION]);
				}
				else
					return System.Drawing.Point.Empty;
			}
			set
			{
				OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_LOCATION] = POINT_CONVERTER.ConvertToInvariantString(value);
			}
		}

		internal static System.Drawing.Size DeviceRepositoryDialogWindowSize
		{
			get
			{
				// Defaults to 640 by 480 when no size is stored.
				if (OptionKey.HasValue(DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE, typeof(string)))
				{
					return (System.Drawing.Size) SIZE_CONVERTER.ConvertFromInvariantString((string) OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE]);
				}
				else
					return new System.Drawing.Size(640, 480);
			}
			set
			{
				OptionKey[DEVICE_REPOSITORY_DIALOG_WINDOW_SIZE] = SIZE_CONVERTER.ConvertToInvariantString(value);
			}
		}

        //********
        //Extended
        //********

        /// <summary>
        /// Device Download Not Supported
        /// </summary>
        private static readonly string DEVICE_DOWNLOAD_NOT_SUPPORTED = "DeviceDownloadNotSupported";

        /// <summary>
        /// gets if Device Download Not Supported
        /// </summary>
        public static bool DeviceDownloadNotSupported
        {
            get
            {
                // The && short-circuits, so the cast to bool only runs once HasValue has confirmed
                // a bool value; the result is false unless true is stored.
                return MachineOptionKey.HasValue(DEVICE_DOWNLOAD_NOT_SUPPORTED, typeof(bool)) && (bool)MachineOptionKey[DEVICE_DOWNLOAD_NOT_SUPPORTED] ;
            }
        }

        /// <summary>
        /// Device Download Default Server
        /// </summary>
        private static readonly string DEVICE_DOWNLOAD_DEFAULT_SERVER = "DeviceDownloadDefaultServer";

        /// <summary>
        /// gets the Default Server
        /// </summary>
        public static string DeviceDownloadDefaultServer
        {
            get
            {
                // Falls back to the built-in default server when the machine setting is absent.
                if (MachineOptionKey.HasValue(DEVICE_DOWNLOAD_DEFAULT_SERVER, typeof(string)))
                {
                    return (string)MachineOptionKey[DEVICE_DOWNLOAD_DEFAULT_SERVER];
                }
                else
                    return "https://devicestore.example/DeviceDownloads/";
            }
        }

        /// <summary>
        /// Device Download Servers
        /// </summary>
        private static readonly string DEVICE_DOWNLOAD_SERVERS = "DeviceDownloadServers";

        /// <summary>
        /// gets or sets the device download servers
        /// </summary>
        public static System.Collections.ArrayList DevicesDownloadServers
        {
            get
            {
                // When no list is stored, a new list is built holding only the default server, or
                // nothing if that server is null or whitespace; this fallback list is not saved
                // unless the setter is called.
                if (OptionKey.HasValue(DEVICE_DOWNLOAD_SERVERS, typeof(System.Collections.ArrayList)))
                {
                    return (System.Collections.ArrayList)OptionKey[DEVICE_DOWNLOAD_SERVERS];
                }
                else
                {
                    System.Collections.ArrayList al = new System.Collections.ArrayList();

                    string val = DeviceDownloadDefaultServer;
                    if (!string.IsNullOrWhiteSpace(val))
                    {
                        al.Add(val);
                    }
                    return al;
                }
            }
            set
            {
                OptionKey[DEVICE_DOWNLOAD_SERVERS] = value;
            }
        }

        /// <summary>
        /// Opens or creates the subkey under CurrentUser on each access.
        /// </summary>
        private static PELTELOR.ElreVia.Core.Options.IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.CurrentUser).CreateSubKey(SUB_KEY);
            }
        }

        private static readonly string REPOSITORIES = "DeviceRepositories";

        /// <summary>
        /// Stored as an ArrayList of inner ArrayLists, each holding name, location URL and the
        /// Internal flag as text; inner lists with any other count than 3 are skipped.
        /// </summary>
        public static PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.DeviceObject.IRepositorySource> Repositories
        {
            get
            {
                if (OptionKeyRoot.HasValue(REPOSITORIES, typeof(System.Collections.ArrayList)))
                {
                    System.Collections.ArrayList p_arr = ((System.Collections.ArrayList)OptionKeyRoot[REPOSITORIES]);

                    PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.DeviceObject.IRepositorySource> p_ret = new PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.DeviceObject.IRepositorySource>();

                    bool p_bInternal = false;

                    foreach (System.Collections.ArrayList p_items in p_arr)
                    {
                        if (p_items.Count == 3)
                        {
                            // TryParse sets the flag on every entry, so "True" gives true while
                            // unparsable text gives false and nothing carries over from the
                            // previous entry.
                            System.Boolean.TryParse(p_items[2].ToString(), out p_bInternal);

                            RepositorySource rs = new RepositorySource(
                                      p_items[0].ToString(), //RepositoryName
                                      p_items[1].ToString(), //LocationUrl
                                      p_bInternal); //Internal
                            p_ret.Add(rs);

                        }
                    }
                    return p_ret;

                }

                // No stored list yields an empty list.
                return new PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.DeviceObject.IRepositorySource>();
            }
            set
            {
                System.Collections.ArrayList p_arr = new System.Collections.ArrayList();
                
            	System.Collections.ArrayList p_itemList = null;
                // Every element must be a RepositorySource because the foreach casts each one.
                foreach(RepositorySource rs in value)
                {
                    p_itemList = new System.Collections.ArrayList();
                    p_itemList.Add(rs.RepositoryName);
                    p_itemList.Add(rs.LocationUrl);
                    // bool.ToString writes "True" or "False", which TryParse in the getter reads
                    // back.
                    p_itemList.Add(rs.Internal.ToString());
                    p_arr.Add(p_itemList);
                }
            	

                // Replaces the whole stored list.
                OptionKeyRoot[REPOSITORIES] = p_arr;
            }
        }

        /// <summary>
        /// Resolves to the same LocalMachine subkey as MachineOptionKey.
        /// </summary>
        private static PELTELOR.ElreVia.Core.Options.IOptionKey OptionKeyRoot
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.LocalMachine).CreateSubKey(SUB_KEY);
            }
        }

        private static PELTELOR.ElreVia.Core.Options.IOptionKey MachineOptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.LocalMachine).CreateSubKey(SUB_KEY);
            }
        }
    }
}
