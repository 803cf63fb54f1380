/*
 * Builds HTML fragments for a test report that describe the running platform, the installed
 * product version, the installed packages and the plug-ins in use. Version detection reads a JSON
 * add-on file next to CommonFolder and an INI file one directory higher. GetInstalledVersions
 * tries both files and classifies the installation as add-on, setup, dual or missing. Plug-in
 * listing walks the plug-in cache and takes, for each plug-in, the version that the active
 * profile's constraint selects. It then filters the titles with an optional regular expression and
 * returns them sorted by title. All methods are static and keep no state between calls.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.TestReport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.Serialization.Json;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using TestReport;

namespace PELTELOR.ElreVia.TestDriverShared.TestReport
{
    internal class Helper
    {
        //Constants////////////////
        public const string INIFILE_VERSION = "VersionKey.ini";
        /// <summary>
        /// TryGetVersionFromAppaddon parses this file as JSON into ApaddonActive, and
        /// GetInstalledVersions names it in the dual-installation error.
        /// </summary>
        public const string APADDON_FILE = ".addon";
        /// <summary>
        /// TryGetVersionFromSetup picks one of these platform labels from the bitness of the
        /// current process, because the INI file carries no platform entry.
        /// </summary>
        internal const string x64 = "x64";
        internal const string x86 = "x86";
        //Methods//////////////////
        public static string FormatELREVIAVersion(
            string stVersion,
            string stPlatform,
            string stBuild,
            string stBuildType,
            string stInstallationType)
        {
            // With a null or empty build, the build is left out. For example, version "V7",
            // platform "x64", build type "Release" and installation type "Setup" give "<li><i>V7
            // x64 Release (Setup) </i></li>".
            if (string.IsNullOrEmpty(stBuild))
            {

                return "<li><i>" + stVersion + " " + stPlatform + " " + stBuildType + " (" + stInstallationType + ") </i></li>";
            }

            // The build is appended directly after the build type with no space. With build "3",
            // the example above becomes "... x64 Release3 (Setup) ...".
            return "<li><i>" + stVersion + " " + stPlatform + " " + stBuildType + stBuild + " (" + stInstallationType + ") </i></li>";
        }

        /// <summary>
        /// Reports the Windows caption and OS bitness as one value, and the CLR version and process
        /// bitness as another, and combines them in one formatted string.
        /// </summary>
        public static string GetPlatformInformation()
        {
            string sOsInfo = SharedStrings.Caption_UnknownOS; //find in Win32_OperatingSystem and put here
            string sClrInfo;
            try
            {
                // Only the first WMI result is used, because of the break. If the query throws,
                // for example because WMI is unavailable, the caption stays at Caption_UnknownOS.
                var searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
                foreach (ManagementObject os in searcher.Get())
                {
                    sOsInfo = os["Caption"].ToString();
                    break;
                }
            }
            catch (Exception)
            {
                // do nothing -> keep unknown OS
            }

            // OS bitness and process bitness are checked separately. A 32-bit process on 64-bit
            // Windows therefore shows the 64-bit suffix on the OS part and the 32-bit suffix on
            // the CLR part.
            if (Environment.Is64BitOperatingSystem)
            {
                sOsInfo += SharedStrings.TextPart_Slash64bit;
            }
            else
            {
                sOsInfo += SharedStrings.TextPart_Slash32bit;
            }

            sClrInfo = Environment.Version.ToString();
            if (Environment.Is64BitProcess)
            {
                sClrInfo += SharedStrings.TextPart_Slash64bit;
            }
            else
            {
                sClrInfo += SharedStrings.TextPart_Slash32bit;
            }

            // The format string receives the OS text as {0} and the CLR text as {1}.
            return string.Format(SharedStrings.VERSION_INFO_ENGINEERING_PLATFORM, sOsInfo, sClrInfo);
        }





        /// <summary>
        /// Returns false with a message in stError when the file is missing or cannot be read. On
        /// success it returns true with the formatted list item in stVersions.
        /// </summary>
        public static bool TryGetVersionFromAppaddon(out string stVersions, out string stError)
        {
            // For example, a CommonFolder of "C:\A\B\Common" gives "C:\A\B\.addon".
            var path = Path.Combine(Path.GetDirectoryName(ComponentManager.Singleton.CommonFolder), APADDON_FILE);
            stVersions = null;
            stError = "";

            if (!File.Exists(path))
            {
                stError = string.Format(SharedStrings.ERROR_VERSION_APPADON_NOT_FOUND0, path);
                return false;
            }

            try
            {
                // The JSON must hold an object with an "sdk" member whose fields map onto
                // ApaddonSdk.
                var serializer = new DataContractJsonSerializer(typeof(ApaddonActive));
                ApaddonActive s;
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    s = (ApaddonActive)serializer.ReadObject(fs);
                    fs.Close();
                }

                // If the JSON has no "sdk" object, s.sdk is null and the NullReferenceException is
                // caught below, so the file is reported as corrupt.
                if (s.sdk.version != null && s.sdk.build_type != null)
                {
                    stVersions = FormatELREVIAVersion("ELREVIA V" + s.sdk.version, s.sdk.platform, s.sdk.build, s.sdk.build_type, "Apaddon");
                }
            }
            catch (Exception ex)
            {
                // A parse error, an I/O error or a null sdk all end here and return false with the
                // path and the exception message.
                stError = string.Format(SharedStrings.ERROR_UNKNOWN_VERSION_FILE0_CORRUPT_ERROR1, path, ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns each section of the INI version file into one list item and concatenates the
        /// items. The section name is shown as the version text.
        /// </summary>
        public static bool TryGetVersionFromSetup(out string stVersions, out string stError)
        {
            stVersions = null;
            stError = "";

            // The path goes two directory levels up from CommonFolder. For example,
            // "C:\A\B\Common" gives "C:\A\VersionKey.ini".
            var path = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(ComponentManager.Singleton.CommonFolder)), INIFILE_VERSION);

            if (!File.Exists(path))
            {
                stError = string.Format(SharedStrings.ERROR_VERSION_SETUP_NOT_FOUND0, path);
                return false;
            }
            IniFile iniFile = new IniFile();

            try
            {
                var stringbuild = new StringBuilder();

                iniFile.Load(path);
                foreach (IniSection sect in iniFile.Sections)
                {
                    string stName = sect.GetSectionName();
                    string number = "";
                    string type = "";

                    // Number is read only when a Type entry exists. A section without Type
                    // therefore shows only its name, the platform and "(Setup)".
                    var valType = sect.GetSectionEntry("Type");
                    if (valType != null)
                    {
                        type = valType.GetValue();

                        var valnumber = sect.GetSectionEntry("Number");
                        if (valnumber != null)
                        {
                            number = valnumber.GetValue();
                        }
                    }

                    string platform = "";
                    if (Environment.Is64BitProcess)
                    {
                        platform = Helper.x64;
                    }
                    else
                    {
                        platform = Helper.x86;
                    }
                    stringbuild.Append(Helper.FormatELREVIAVersion(stName, platform, number, type, "Setup"));
                }

                // A file with no sections yields an empty string, and the method still returns
                // true.
                stVersions = stringbuild.ToString();
            }
            catch (Exception ex)
            {
                stError = string.Format(SharedStrings.ERROR_UNKNOWN_VERSION_FILE0_CORRUPT_ERROR1, path, ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decides which installation kind is present. Add-on file readable and setup file not:
        /// add-on. Both readable: dual installation error. Only setup readable: setup. Neither
        /// readable: both error messages.
        /// </summary>
        public static string GetInstalledVersions()
        {
            string stInstallationType = "";
            string sVersionAppaddon;
            string sVersionSetup;
            string stErrorApaddon = "";
            string stErrorSetup = "";
            string sFinal = "";

            if (TryGetVersionFromAppaddon(out sVersionAppaddon, out stErrorApaddon))
            {
                stInstallationType = "Apaddon";
                // The setup result is read only to detect a dual installation, and its text is
                // discarded.
                if (TryGetVersionFromSetup(out sVersionSetup, out var tmp))
                {
                    stInstallationType = "Invalid_Dual_Installation";
                }
            }
            else if (TryGetVersionFromSetup(out sVersionAppaddon, out stErrorSetup))
            {
                // In this branch the setup call wrote its result into sVersionAppaddon, so the
                // shared case below formats it the same way as an add-on result.
                stInstallationType = "Setup";
            }
            else
            {
                stInstallationType = "Corrupt_Or_No_Installation";
            }

            switch (stInstallationType)
            {
                case "Apaddon":
                case "Setup":
                    sFinal = string.Format(SharedStrings.VERSION_INFO_ENGINEERING_INSTALLED_VERSIONS, sVersionAppaddon.ToString());
                    break;
                case "Invalid_Dual_Installation":
                    // Returns at once with the dual-installation error, so no version list is
                    // shown.
                    return string.Format(SharedStrings.ERROR_VERSION_APPADDON_AND_SETUP, Helper.INIFILE_VERSION, Helper.APADDON_FILE);
                case "Corrupt_Or_No_Installation":
                    // Both failure messages are joined with an HTML line break, add-on first.
                    return stErrorApaddon + "<br />" + stErrorSetup;

            }
            return sFinal;
        }

        public static string GetInstalledPackagesAsHtmlList()
        {
            // The engine's result is copied into a list so that Count can choose between the
            // header-and-list output and the fallback text.
            var installedPackages = new List<IPackageInstallationInfo>(SharedAPEnvironment.PackageEngine.GetInstalledPackages());
            StringBuilder packages = new StringBuilder();

            if (installedPackages.Count > 0)
            {
                packages.AppendLine("<strong>" + SharedStrings.PACKAGES_HEADER + "</strong>");
                packages.AppendLine("<ul>");
                foreach (var installationInfo in installedPackages)
                {
                    packages.Append("<li>");

                    packages.Append("<dl>");
                    packages.Append(installationInfo.Name.LocalizedString + " V" + installationInfo.Version);
                    packages.Append("</dl>");

                    packages.AppendLine("</li>");
                }
                packages.AppendLine("</ul>");
            }
            else
            {
                // Without packages, the output is this plain text rather than an empty list.
                packages.AppendLine("No Packages installed");
            }
            return packages.ToString();
        }

        /// <summary>
        /// Writes a header that names the filter, or says there is none, followed by one list item
        /// per matching plug-in in title order. Titles and versions are HTML-escaped.
        /// </summary>
        public static string GetPlugInsAsHtmlList(string pluginsFilter)
        {
            StringBuilder plugins = new StringBuilder();
            if (string.IsNullOrEmpty(pluginsFilter))
            {
                plugins.AppendLine(SharedStrings.VERSION_INFO_ENGINEERING_PLUGINS_NOFILTER);
            }
            else
            {
                plugins.AppendFormat(SharedStrings.VERSION_INFO_ENGINEERING_PLUGINS_FILTERED, pluginsFilter).AppendLine();
            }
            plugins.AppendLine("<ul>");
            var sortedPlugins = GetPlugins(pluginsFilter);
            foreach (var title in sortedPlugins.Keys)
            {
                plugins.Append("<li>");

                plugins.Append("<dl>");
                plugins.Append("<dt>");
                plugins.Append(SecurityElement.Escape(title));
                plugins.Append("</dt>");
                plugins.Append("<dd>");
                plugins.Append(SecurityElement.Escape(sortedPlugins[title]));
                plugins.Append("</dd>");
                plugins.Append("</dl>");

                plugins.AppendLine("</li>");
            }
            plugins.AppendLine("</ul>");
            return plugins.ToString();
        }

        /// <summary>
        /// For each cached plug-in GUID, the method asks the active profile for its version
        /// constraint and lets that constraint pick one of the available versions. It then looks up
        /// the title for that GUID and version and keeps the plug-in only if the filter matches its
        /// title.
        /// </summary>
        private static SortedList<string, string> GetPlugins(string stFilter)
        {
            Predicate<string> matches = CreateMatcher(stFilter);
            SortedList<string, string> sortedNames = new SortedList<string, string>();

            foreach (Guid id in ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
            {
                IEnumerable<Version> availableVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(id);
                VersionConstraint vc = ComponentManager.Singleton.ActiveProfile.GetVersionConstraint(id);
                // Plug-ins with no known versions or no constraint in the active profile are
                // skipped.
                if (availableVersions != null && vc != null)
                {
                    Version selected = vc.FindVersionFast(availableVersions);
                    if (selected != null)
                    {
                        PlugInName name = new PlugInName(id, selected);
                        PlugInInformation pii = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(name);

                        if (matches(pii.Title))
                        {
                            // SortedList.Add throws an ArgumentException if two selected plug-ins
                            // share a title.
                            sortedNames.Add(pii.Title, selected.ToString());
                        }
                    }
                }
            }
            return sortedNames;
        }

        /// <summary>
        /// A single shared predicate returned for an empty filter, so every title is accepted.
        /// </summary>
        protected readonly static Predicate<string> MatchAlways = ignored => true;

        public static Predicate<string> CreateMatcher(string stRegEx)
        {
            if (string.IsNullOrEmpty(stRegEx))
            {
                return MatchAlways;
            }
            else
            {
                // IsMatch searches anywhere in the text, so filter "Dev" matches the title
                // "MyDevice". A pattern that is not valid throws an ArgumentException here.
                return new Regex(stRegEx).IsMatch;
            }
        }
    }
}
