// Missing code of part 146 (not shipped): the library download options, written for this build from their callers.
using System.Collections;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.LibManObject.Options
{
    /// <summary>
    /// The library download servers of the options (a list of addresses) and those of them switched off, under the
    /// plug-in's option sub key (its key names are this build's own).
    /// </summary>
    internal static class LibraryDownloadOptionsHelper
    {
        private const string LIBRARY_DOWNLOAD_SERVERS = "LibraryDownloadServers";
        private const string LIBRARY_DOWNLOAD_DISABLED_SERVERS = "LibraryDownloadDisabledServers";
        private const string SUB_KEY = "{743BB663-138C-4141-903E-C0CE1DD0588E}";

        public static ArrayList LibraryDownloadServers
        {
            get { return GetList(LIBRARY_DOWNLOAD_SERVERS); }
            set { OptionKey[LIBRARY_DOWNLOAD_SERVERS] = value; }
        }

        public static ArrayList LibraryDownloadDisabledServers
        {
            get { return GetList(LIBRARY_DOWNLOAD_DISABLED_SERVERS); }
            set { OptionKey[LIBRARY_DOWNLOAD_DISABLED_SERVERS] = value; }
        }

        /// <summary>The stored list, or a new empty one (not stored) when there is none.</summary>
        private static ArrayList GetList(string stName)
        {
            if (OptionKey.HasValue(stName, typeof(ArrayList)))
                return (ArrayList)OptionKey[stName] ?? new ArrayList();
            return new ArrayList();
        }

        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY); }
        }
    }
}
