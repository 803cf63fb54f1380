// Stand-in of the host (IDE core) type ComponentManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Licensing;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// The component manager: loads the plug-ins of the program folder (and of the additional root
    /// folder), keeps the profile and culture choice, creates plug-in types by guid and holds the
    /// system instances.
    /// </summary>
    public class ComponentManager
    {
        static readonly object s_lock = new object();
        static ComponentManager s_singleton;
        static bool s_bShadowCopyFiles = true;
        static string s_stAdditionalRootFolder;
        static string s_stAllUsersCultureFileName;
        static string s_stUserCultureFileName;

        /// <summary>Additional root folder value that names no folder.</summary>
        const string ESSENTIALS = "<Essentials>";

        readonly PlugInCache _plugInCache = new PlugInCache();
        readonly InstanceFactory _instanceFactory;
        readonly ProfileList _profileList = new ProfileList();
        readonly ProfileList _informationalProfileList = new ProfileList(new Profile[0]);
        Profile _activeProfile;
        bool _bPlugInCacheInitialized;

        /// <summary>The first manager created (e.g. a launcher's ComponentManager5) becomes the singleton.</summary>
        protected ComponentManager()
        {
            _instanceFactory = new InstanceFactory(_plugInCache);
            lock (s_lock)
            {
                // A singleton the getter made on demand (e.g. asked "is there one?" before the launcher created its
                // manager) gives way to the first manager created, as long as it has not read the plug-ins yet.
                if (s_singleton == null || (s_singleton._bImplicit && !s_singleton._bPlugInCacheInitialized))
                    s_singleton = this;
            }
        }

        /// <summary>Made by the getter of <see cref="Singleton"/>, not by a launcher.</summary>
        bool _bImplicit;

        public static ComponentManager Singleton
        {
            get
            {
                lock (s_lock)
                {
                    if (s_singleton == null)
                        s_singleton = new ComponentManager { _bImplicit = true };
                    return s_singleton;
                }
            }
        }

        #region Settings made before the plug-ins are loaded

        /// <summary>Kept for the caller; the stand-in loads plug-ins in place (no shadow copies).</summary>
        public static void SetSetShadowCopyFiles(bool bShadowCopyFiles)
        {
            s_bShadowCopyFiles = bShadowCopyFiles;
        }

        public static bool ShadowCopyFiles
        {
            get { return s_bShadowCopyFiles; }
        }

        /// <summary>A second folder whose plug-ins are loaded beside those of the program folder.</summary>
        public static void SetAdditionalRootFolder(string stFolder)
        {
            s_stAdditionalRootFolder = stFolder;
        }

        public static void SetAllUsersStartupCultureSettingsFileName(string stFileName)
        {
            s_stAllUsersCultureFileName = stFileName;
        }

        public static void SetUserStartupCultureSettingsFileName(string stFileName)
        {
            s_stUserCultureFileName = stFileName;
        }

        #endregion

        #region Folders

        /// <summary>The program folder.</summary>
        public string RootFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }

        /// <summary>The additional root folder, or null when none (or the reserved value) is set.</summary>
        public string AdditionalRootFolder
        {
            get { return string.IsNullOrEmpty(s_stAdditionalRootFolder) || s_stAdditionalRootFolder == ESSENTIALS ? null : s_stAdditionalRootFolder; }
        }

        public string CommonFolder
        {
            get { return RootFolder; }
        }

        public string Common32Folder
        {
            get { return RootFolder; }
        }

        /// <summary>Where plug-in installations wait to be completed at the next start.</summary>
        public string DeferredInstallFolder
        {
            get { return Path.Combine(AdditionalRootFolder ?? RootFolder, "DeferredInstallations"); }
        }

        #endregion

        #region Plug-ins and instances

        public PlugInCache PlugInCache
        {
            get { return _plugInCache; }
        }

        public InstanceFactory InstanceFactory
        {
            get { return _instanceFactory; }
        }

        /// <summary>
        /// Loads the plug-ins. The stand-in keeps no cache between runs, so no entry is ever
        /// removed and <paramref name="bPlugInEntryRemoved"/> stays false.
        /// </summary>
        public void InitializePlugInCache(object reserved, ILicensingInitializationReporter reporter, ref bool bPlugInEntryRemoved)
        {
            lock (s_lock)
            {
                if (_bPlugInCacheInitialized)
                    return;
                _bPlugInCacheInitialized = true;
            }
            var folders = new List<string> { RootFolder };
            if (AdditionalRootFolder != null)
                folders.Add(AdditionalRootFolder);
            _plugInCache.Load(folders, reporter);
        }

        /// <summary>Loads the plug-ins (when not done yet) without a licence reporter.</summary>
        internal void EnsurePlugInCache()
        {
            bool bRemoved = false;
            InitializePlugInCache(null, null, ref bRemoved);
        }

        public void CreateSystemInstances(CreateSystemInstancesCallback callback)
        {
            EnsurePlugInCache();
            _instanceFactory.CreateSystemInstances(callback);
            AllSystemInstancesCreated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raised once all system instances are created (and injected).</summary>
        public event EventHandler AllSystemInstancesCreated;

        public object CreateInstance(Guid typeGuid)
        {
            EnsurePlugInCache();
            return _instanceFactory.CreateInstance(typeGuid);
        }

        public T CreateInstance<T>(Guid typeGuid)
        {
            EnsurePlugInCache();
            return _instanceFactory.CreateInstance<T>(typeGuid);
        }

        public T TryCreateInstance<T>(Guid typeGuid) where T : class
        {
            EnsurePlugInCache();
            return _instanceFactory.TryCreateInstance<T>(typeGuid);
        }

        public T GetSystemInstance<T>()
        {
            return _instanceFactory.GetSystemInstance<T>();
        }

        public object GetSystemInstance(string stInterfaceName)
        {
            return _instanceFactory.GetSystemInstance(stInterfaceName);
        }

        /// <summary>Whether a system instance of the interface is there (014's device grid asks before it subscribes).</summary>
        public bool IsSystemInstanceAvailable<T>() where T : class
        {
            return TryGetSystemInstance<T>() != null;
        }

        public T TryGetSystemInstance<T>() where T : class
        {
            return _instanceFactory.TryGetSystemInstance<T>();
        }

        public bool IsPlugInTypeExisting(Guid typeGuid)
        {
            EnsurePlugInCache();
            return _plugInCache.GetPlugInType(typeGuid) != null;
        }

        /// <summary>Whether a loaded plug-in holds the type; <paramref name="plugInName"/> names that plug-in (null when none).</summary>
        public bool IsPlugInTypeExisting(Guid typeGuid, out PlugInName plugInName)
        {
            EnsurePlugInCache();
            Type type = _plugInCache.GetPlugInType(typeGuid);
            plugInName = type == null ? null : _plugInCache.GetPlugInOfType(type)?.Name;
            return type != null;
        }

        /// <summary>The loaded plug-in class with the guid; null when none, unless <paramref name="bThrowIfNotExisting"/>.</summary>
        public Type GetPlugInType(Guid typeGuid, bool bThrowIfNotExisting)
        {
            EnsurePlugInCache();
            Type type = _plugInCache.GetPlugInType(typeGuid);
            if (type == null && bThrowIfNotExisting)
                throw new ArgumentException(string.Format("No plug-in type with guid {0} is loaded.", typeGuid.ToString("B")), "typeGuid");
            return type;
        }

        /// <summary>Reports an exception that nobody handled (on the error console).</summary>
        public void NotifyUnhandledException(UnhandledExceptionEventArgs e)
        {
            Console.Error.WriteLine("Unhandled exception: {0}", e.ExceptionObject);
        }

        #endregion

        #region Profiles

        public ProfileList ProfileList
        {
            get { return _profileList; }
        }

        /// <summary>Profiles known for information only (not installed); the stand-in knows none.</summary>
        public ProfileList InformationalProfileList
        {
            get { return _informationalProfileList; }
        }

        public Profile ActiveProfile
        {
            get { return _activeProfile; }
        }

        /// <summary>The active profile; setting a name that no installed profile has throws.</summary>
        public string ActiveProfileName
        {
            get { return _activeProfile?.Name; }
            set
            {
                Profile profile = _profileList.GetProfile(value);
                if (profile == null)
                    throw new ArgumentException(string.Format("The profile '{0}' is not installed.", value), "value");
                _activeProfile = profile;
            }
        }

        #endregion

        #region Culture

        /// <summary>The UI culture chosen on the command line, if any.</summary>
        public CultureInfo CultureOverride
        {
            get { return _cultureOverride; }
            set { _cultureOverride = value; EffectiveCultureChanged?.Invoke(this, EventArgs.Empty); }
        }

        CultureInfo _cultureOverride;

        /// <summary>Raised when the culture override is set (the startup culture only changes at the next start).</summary>
        public event EventHandler EffectiveCultureChanged;

        /// <summary>True when the saved startup culture is "same as the system" (an empty value).</summary>
        public bool SameStartupCultureAsOS
        {
            get { return ReadStartupCulture() == string.Empty; }
            set { _stStartupCultureSetting = value ? string.Empty : (ReadStartupCulture() ?? string.Empty) == string.Empty ? CultureInfo.InstalledUICulture.Name : ReadStartupCulture(); }
        }

        /// <summary>The startup culture set in this run (empty: same as the system); null when none was set.</summary>
        string _stStartupCultureSetting;

        /// <summary>The saved startup culture; the culture of the system when none (or "same as the system") is saved.</summary>
        public CultureInfo SpecificStartupCulture
        {
            get
            {
                string stCulture = ReadStartupCulture();
                return string.IsNullOrEmpty(stCulture) ? CultureInfo.InstalledUICulture : CultureInfo.GetCultureInfo(stCulture);
            }
            set { _stStartupCultureSetting = value == null ? null : value.Name; }
        }

        public CultureInfo EffectiveCulture
        {
            get { return CultureOverride ?? SpecificStartupCulture; }
        }

        /// <summary>
        /// The startup culture saved in the user's settings file, else in the all-users one: an XML
        /// file whose root element holds the culture name (e.g. &lt;StartupCulture&gt;de-DE&lt;/StartupCulture&gt;),
        /// empty for "same as the system". Null when no readable file holds a known culture.
        /// </summary>
        string ReadStartupCulture()
        {
            if (_stStartupCultureSetting != null)
                return _stStartupCultureSetting;
            var files = new List<string>();
            if (!string.IsNullOrEmpty(s_stUserCultureFileName))
                files.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AP", s_stUserCultureFileName));
            if (!string.IsNullOrEmpty(s_stAllUsersCultureFileName))
                files.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AP", s_stAllUsersCultureFileName));
            foreach (string file in files)
            {
                try
                {
                    if (!File.Exists(file))
                        continue;
                    string stCulture = XDocument.Load(file).Root.Value.Trim();
                    if (stCulture.Length > 0)
                        CultureInfo.GetCultureInfo(stCulture);
                    return stCulture;
                }
                catch (Exception)
                {
                    // An unreadable file, or an unknown culture, counts as no saved culture.
                }
            }
            return null;
        }

        #endregion
    }
}
