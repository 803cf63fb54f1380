using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.Utilities;
using System.Xml;

namespace PELTELOR.ElreVia.SoftMotion
{
    /// <summary>
    /// Pool of all loaded SoftMotion profiles
    /// </summary>
    class SoftMotionProfiles
    {
        /// <summary>
        /// Created lazily on first access of Singleton; the getter has no locking, so two threads
        /// reaching it at once could each construct an instance and scan the profile folder.
        /// </summary>
        private static SoftMotionProfiles s_singleton;

        /// <summary>
        /// Kept sorted by descending version, newest first; FindMatchingProfile relies on this
        /// order.
        /// </summary>
        IList<SoftMotionProfile> m_profiles;
        private string m_profileDir;

        /// <summary>
        /// Singleton for SoftMotionProfiles instance
        /// </summary>
        public static SoftMotionProfiles Singleton
        {
            get
            {
                if (s_singleton == null)
                    s_singleton = new SoftMotionProfiles();

                return s_singleton;
            }
        }

        /// <summary>
        /// Return the path that contains profile files
        /// </summary>
        public string ProfileBasePath
        {
            get { return m_profileDir; }
        }

        /// <summary>
        /// Return all available versions for which profiles were found
        /// </summary>
        public IEnumerable<Version> AvailableVersions
        {
            get
            {
                // Versions come from Profiles, which holds at most one profile per version, so the
                // list is already unique and newest first.
                return Fun.Unique(
                           Fun.Map(p => p.Version, Profiles)
                            );
            }
        }

        public IList<SoftMotionProfile> Profiles
        {
            get { return m_profiles; }
        }

        /// <summary>
        /// Return the matching profile for the given version
        /// If not found just return null
        /// </summary>
        public SoftMotionProfile FindMatchingProfile(Version v)
        {
            SoftMotionProfile stMatchingProfile = null;
            if (v != null)
            {
                // Because m_profiles is sorted newest first, the first profile not newer than v is
                // the newest suitable one. With profiles 4.2, 4.0 and 3.5 and v = 4.1, the result
                // is 4.0; with v = 3.0 it is null.
                foreach (SoftMotionProfile p in m_profiles)
                {
                    if (p.Version <= v)
                    {
                        stMatchingProfile = p;
                        break;
                    }
                }
            }
            return stMatchingProfile;
        }

        #region private

        /// <summary>
        /// Constructor will load all profiles
        /// </summary>
        private SoftMotionProfiles()
        {
            // The directory must be known before creating it, moving files into it or scanning it.
            // If reading the ini fails, GetProfileDir falls back to the stored option or the
            // default folder.
            GetProfileDir();

            if (!Directory.Exists(m_profileDir))
            {
                Directory.CreateDirectory(m_profileDir);
            }

            // Newly delivered files are moved first so that this same scan picks them up.
            MoveProfileToProfileDir();

            CollectProfiles();
        }

        /// <summary>
        /// Retrieve the profile directory
        /// </summary>
        private void GetProfileDir()
        {
            try
            {
                string[] locations =
					new string[]
					{
						Path.Combine(Path.Combine(ComponentManager.Singleton.RootFolder, "Settings"), "RepositoryLocations.ini")
					};
				// Saving is skipped only when the directory came from the stored option, since
				// there is nothing new to write back.
				bool bSave = true;
                foreach (string location in locations)
                {
                    IniFile ini = new IniFile();
                    ini.Load(location);
                    // A section named for the current profile overrides the "Default" section. If
                    // neither exists, section is null and the exception is caught below, where a
                    // fallback directory is chosen.
                    IniSection section = ini.ReadSection(APEnvironment.ProfileName);
                    if (section == null)
                    {
                        //RepositoryLocations.ini does not include a section for this profile --> take default section
                        section = ini.ReadSection("Default");
                    }
                    IniSectionEntry entry = section.GetSectionEntry("SoftMotion Profiles");
                    // Fallback order: the ini entry, then the stored option, then a SoftMotion
                    // folder under common application data.
                    if (entry != null)
                    {
                        m_profileDir = entry.GetValue();
                        break;
                    }
                    else
                    {
                        m_profileDir = OptionHelper.GetProfileDirectory();
                        if (m_profileDir != null)
                        {
                            bSave = false;
                        }
                        else
                        {
                            m_profileDir = GetDefaultProfileDir();
                        }
                    }
                }
                if (bSave)
                {
                    OptionHelper.SetProfileDirectory(m_profileDir);
                }
            }
            catch (Exception ex)
            {
                // Failures are traced; if no directory was found, the stored option or the
                // default folder is used so construction can continue.
                Trace.WriteLine(string.Format("Error during determination of profile directory: {0}", ex.Message), "SoftMotion");
                if (m_profileDir == null)
                {
                    m_profileDir = OptionHelper.GetProfileDirectory() ?? GetDefaultProfileDir();
                }
            }
        }

        /// <summary>The SoftMotion folder under common application data: the last fallback for the profile directory.</summary>
        private static string GetDefaultProfileDir()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ((PELTELOR.ElreVia.Core.IEngine3)APEnvironment.Engine).OEMCustomization.ProductPathComponent, "SoftMotion");
        }

        /// <summary>
        /// Moves files from temporary directory to profile directory
        /// </summary>
        private void MoveProfileToProfileDir()
        {
            var tempProfileDir = Path.Combine(ComponentManager.Singleton.RootFolder, "temp");

            if (!Directory.Exists(tempProfileDir))
            {
                Trace.WriteLine(string.Format("Path '{0}' does not exist", tempProfileDir), "SoftMotion");
                return;
            }

	        foreach (var sourcePath in Directory.EnumerateFiles(tempProfileDir, "*.smprofile"))
	        {
		        var destinationPath = Path.Combine(m_profileDir, Path.GetFileName(sourcePath));
		        try
		        {
			        // File.Move throws if the target exists, so an older file with the same name
			        // is removed first; the newly delivered file replaces it.
			        if (File.Exists(destinationPath))
			        {
				        File.Delete(destinationPath);
			        }

			        File.Move(sourcePath, destinationPath);
		        }
                catch (Exception ex)
		        {
			        // A failed move is traced and the loop goes on with the remaining files.
			        Trace.WriteLine(string.Format("Error moving SoftMotion profile to '{0}': {1}", destinationPath, ex.Message), "SoftMotion");
		        }
	        }
        }

        /// <summary>
        /// Load all SoftMotion profiles and update internal list
        /// </summary>
        private void CollectProfiles()
        {
            // Assigned before any early return so Profiles is never null, even when the folder is
            // missing.
            m_profiles = new List<SoftMotionProfile>();

            if (!Directory.Exists(m_profileDir))
            {
                Trace.WriteLine(string.Format("Path '{0}' does not exist", m_profileDir), "SoftMotion");
                return;
            }

            //will be used to check for multiple profiles with same version
            Dictionary<Version, SoftMotionProfile> stDictV2P = new Dictionary<Version, SoftMotionProfile>();

            Trace.WriteLine(string.Format("Scanning '{0}' for SoftMotion profiles ...", m_profileDir), "SoftMotion");

            // Enumeration order is file-system dependent, so when two files declare the same
            // version, which one is kept is not fixed.
            foreach (string sFilename in Directory.EnumerateFiles(m_profileDir, "*.smprofile"))
            {
                Trace.WriteLine(string.Format("Reading file '{0}' ...", sFilename), "SoftMotion");
                try
                {
                    string errorMsg;

                    using (var stream = new FileStream(sFilename, FileMode.Open, FileAccess.Read))
                    {
                        var stProf = LoadProfile(Path.GetFileName(sFilename), stream, out errorMsg);

                        if (stProf == null)
                        {
                            Trace.WriteLine(string.Format("Error reading SoftMotion profile '{0}': {1}", sFilename, errorMsg), "SoftMotion");
                        }
                        else if (stDictV2P.ContainsKey(stProf.Version))
                        {
                            Trace.WriteLine(string.Format("Ignoring profile {0}, version {1} already exists from profile {2}.", stProf.Filename, stProf.Version, stDictV2P[stProf.Version].Filename), "SoftMotion");
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("Adding version {0} with {1} entries.", stProf.Version, stProf.Entries.Count), "SoftMotion");

                            //add to dictionary to check for double versions
                            stDictV2P.Add(stProf.Version, stProf);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A broken file, for example invalid XML, is skipped, so one bad profile does
                    // not stop the others from loading.
                    Trace.WriteLine(string.Format("Error reading SoftMotion profile '{0}': {1}", sFilename, ex.Message), "SoftMotion");
                }
            }

            //copy profiles into sorted list
            m_profiles = Fun.Sorted(CompareProfiles, stDictV2P.Values);
        }

        /// <summary>
        /// Arguments are swapped to sort in descending order, newest version first.
        /// </summary>
        private static int CompareProfiles(SoftMotionProfile p1, SoftMotionProfile p2)
        {
            return p2.Version.CompareTo(p1.Version);
        }

        /// <summary>
        /// Load profile from disk
        /// </summary>
        private static SoftMotionProfile LoadProfile(string stFilename, System.IO.Stream stream, out string stErrorMsg)
        {
            // An empty file would make XmlDocument.Load throw; reporting it here gives a clearer
            // message.
            if (stream == null || stream.Length == 0)
            {
                stErrorMsg = "Empty stream";
                return null;
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities and DTDs are not fetched while loading.
            doc.XmlResolver = null;
            doc.Load(stream);

            XmlElement oRoot = doc.DocumentElement;
            if (oRoot == null || oRoot.Name != "LibraryProfile" || !oRoot.HasAttribute("Version"))
            {
                stErrorMsg = "Wrong root element or missing Version attribute";
                return null;
            }

            //check for valid version string
            string sVersion = oRoot.GetAttribute("Version");
            Version stVersion;
            if (!Version.TryParse(sVersion, out stVersion))
            {
                stErrorMsg = string.Format("Invalid version: '{0}'", sVersion);
                return null;
            }

            //create target dict (case insensitive key)
            IDictionary<string, SMProfileEntry> dict = CreateEmptyDict();

            //gather all elements
            foreach (XmlNode oNode in oRoot.ChildNodes)
            {
                var element = oNode as XmlElement;
                // Resolution elements without PlaceholderName or with blank text are silently
                // ignored.
                if (element != null && element.Name == "Resolution" && element.HasAttribute("PlaceholderName") &&
                    !string.IsNullOrWhiteSpace(element.InnerText))
                {
                    string stPlaceholderName = element.GetAttribute("PlaceholderName");
                    string stFilepath = element.InnerText;

                    bool bInsertToplevel;
                    if (element.HasAttribute("InsertToplevel"))
                    {
                        string attr = element.GetAttribute("InsertToplevel");
                        // Only "true" in any letter case enables InsertToplevel; other values such
                        // as "1" or "yes" mean false.
                        bInsertToplevel = attr.Equals("TRUE", StringComparison.InvariantCultureIgnoreCase);
                    }
                    else
                    {
                        bInsertToplevel = false;
                    }

                    // The indexer overwrites, so a repeated placeholder name, compared
                    // case-insensitively, keeps the last entry.
                    dict[stPlaceholderName] = new SMProfileEntry(stFilepath, bInsertToplevel);
                }
            }

            stErrorMsg = "";
            return new SoftMotionProfile(stFilename, stVersion, dict);
        }

        private static IDictionary<string, SMProfileEntry> CreateEmptyDict()
        {
            // Placeholder lookups ignore case, so "MyLib" and "MYLIB" are the same key.
            return new Dictionary<string, SMProfileEntry>(StringComparer.InvariantCultureIgnoreCase);
        }

        #endregion private
    }
}
