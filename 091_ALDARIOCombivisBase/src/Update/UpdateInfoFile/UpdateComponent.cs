/*
 * Models one Component entry of the update info XML, storing each setting as an attribute string
 * and adding typed views over some of them. Callers check an entry with IsValid,
 * IsValidForThisVersion and IsValidForThisProfile. They then read its installed state through
 * GetLocalVersionOrDateString or GetLocalFileDate. Versioned entries ask UpdateComponent_Device or
 * UpdateComponent_Library; date-based entries read a file's last write date. Relative paths
 * resolve against a folder two levels above the ElreVia executable directory, or against an
 * Environment.SpecialFolder when the path holds a %Name% placeholder.
 */
using System;
using System.Xml.Serialization;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities; using ALDARIO.Combivis.Utilities;
using ALDARIO.Utilities.FileUtilities;
using System.IO;
using System.Windows.Forms;
using ALDARIO.Combivis.Base.Update.Components;
using System.Text.RegularExpressions;

namespace ALDARIO.Combivis.Base.Update.UpdateInfoFile
{
    public class UpdateComponent
    {
        /// <summary>
        /// These defaults admit every application version until the XML sets MinVersion or
        /// MaxVersion.
        /// </summary>
        private Version _minVersion = new Version(0, 0, 0, 0);
        private Version _maxVersion = new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);


        /// <summary>
        /// The defaults go through the private setters, which fill the string attributes;
        /// XmlSerializer calls this constructor and then overwrites the attributes it finds.
        /// VersionComparisonDeviceType starts at int.MinValue, so device actions fail IsValid
        /// unless the XML supplies a positive value.
        /// </summary>
        public UpdateComponent()
        {
            Category = string.Empty;
            VersionComparisonDeviceType = int.MinValue;
            ProfileVersion = ProfileVersion.BASE;
            Action = UpdateAction.COPY;
            AfterUpdateAction = AfterUpdateAction.RESTART_APP;
        }

        [XmlAttribute("Category")]
        public string Category { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("ProfileVersion")]
        public string ProfileVersion_String { get; set; }

        /// <summary>
        /// Parsing is case-sensitive, and missing or unparsable text falls back to BASE.
        /// </summary>
        [XmlIgnore]
        public ProfileVersion ProfileVersion
        {
            get
            {
                ProfileVersion value;
                return Enum.TryParse(ProfileVersion_String, out value) ? value : ProfileVersion.BASE;
            }
            private set
            {
                ProfileVersion_String = value.ToString();
            }
        }

        [XmlAttribute("Location")]
        public string Location { get; set; }

        [XmlAttribute("Action")]
        public string Action_String { get; set; }

        /// <summary>
        /// Enum.TryParse sets the out value to the enum's zero value on failure, so unparsable or
        /// missing text yields that member instead of an explicit fallback.
        /// </summary>
        [XmlIgnore]
        public UpdateAction Action
        {
            get
            {
                UpdateAction value;
                Enum.TryParse<UpdateAction>(Action_String, out value);
                return value;
            }
            private set
            {
                Action_String = value.ToString();
            }
        }

        [XmlAttribute("AfterUpdateAction")]
        public string AfterUpdateAction_String { get; set; }

        /// <summary>
        /// As with Action, text that does not parse yields the enum's zero value.
        /// </summary>
        [XmlIgnore]
        public AfterUpdateAction AfterUpdateAction
        {
            get
            {
                AfterUpdateAction value;
                Enum.TryParse(AfterUpdateAction_String, out value);
                return value;
            }
            private set
            {
                AfterUpdateAction_String = value.ToString();
            }
        }

        [XmlAttribute("ComponentDate")]
        public string DateString { get; set; }

        /// <summary>
        /// Parsed on every read with the invariant culture, so a missing or malformed attribute
        /// throws here rather than during deserialization.
        /// </summary>
        [XmlIgnore]
        public DateTime ComponentDate
        {
            get { return DateTime.Parse(DateString, System.Globalization.DateTimeFormatInfo.InvariantInfo); }
        }

        [XmlAttribute("DateComparisonFile")]
        public string DateComparisonFile { get; set; }

        [XmlAttribute("CopyPath")]
        public string CopyPath { get; set; }

        [XmlAttribute("ComponentVersion")]
        public string ComponentVersion { get; set; }

        /// <summary>
        /// Serialized as four components, for example 5.1.0.0. The setter parses through Version's
        /// constructor, which throws on malformed text.
        /// </summary>
        [XmlAttribute("MinVersion")]
        public string MinVersion
        {
            get { return _minVersion.ToString(4); }
            set { _minVersion = new Version(value); }
        }

        [XmlAttribute("MaxVersion")]
        public string MaxVersion
        {
            get { return _maxVersion.ToString(4); }
            set { _maxVersion = new Version(value); }
        }

        [XmlAttribute("VersionComparisonLib")]
        public string VersionComparisonLib { get; set; }

        [XmlAttribute("VersionComparisonDeviceType")]
        public int VersionComparisonDeviceType { get; set; }

        [XmlAttribute("VersionComparisonDeviceID")]
        public string VersionComparisonDeviceID { get; set; }

        [XmlAttribute("ExecOrInstallFilePattern")]
        public string ExecOrInstallFilePattern { get; set; }

        /// <summary>
        /// Name and Location are required for every action, and each action also needs the fields
        /// its own step reads. Copy actions need a comparison file, a component date and a copy
        /// path, while EXECUTE needs no copy path. Install actions need a component version plus
        /// either a library title or a device ID with a positive type. UNZIP_AND_EXECUTE needs only
        /// a file pattern. Any other value returns false.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrEmpty(Location)
                || string.IsNullOrEmpty(Name))
            {
                return false;
            }

            switch (Action)
            {
                case UpdateAction.COPY:
                    return !string.IsNullOrEmpty(DateComparisonFile)
                        && !string.IsNullOrEmpty(DateString)
                        && !string.IsNullOrEmpty(CopyPath);
                case UpdateAction.EXECUTE:
                    return !string.IsNullOrEmpty(DateComparisonFile)
                        && !string.IsNullOrEmpty(DateString);
                case UpdateAction.INSTALL_DEVDESC:
                    return !string.IsNullOrEmpty(ComponentVersion)
                        && !string.IsNullOrEmpty(VersionComparisonDeviceID)
                        && VersionComparisonDeviceType > 0;
                case UpdateAction.INSTALL_LIB:
                    return !string.IsNullOrEmpty(ComponentVersion)
                        && !string.IsNullOrEmpty(VersionComparisonLib);
                case UpdateAction.UNZIP_AND_COPY:
                    return !string.IsNullOrEmpty(DateComparisonFile)
                        && !string.IsNullOrEmpty(DateString)
                        && !string.IsNullOrEmpty(CopyPath);
                case UpdateAction.UNZIP_AND_EXECUTE:
                    return !string.IsNullOrEmpty(ExecOrInstallFilePattern);
                case UpdateAction.UNZIP_AND_INSTALL_LIB:
                    return !string.IsNullOrEmpty(ExecOrInstallFilePattern)
                        && !string.IsNullOrEmpty(ComponentVersion)
                        && !string.IsNullOrEmpty(VersionComparisonLib);
                case UpdateAction.UNZIP_AND_INSTALL_DEVDESC:
                    return !string.IsNullOrEmpty(ExecOrInstallFilePattern)
                        && !string.IsNullOrEmpty(ComponentVersion)
                        && !string.IsNullOrEmpty(VersionComparisonDeviceID)
                        && VersionComparisonDeviceType > 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// An empty or whitespace copy path falls back to a folder from
        /// FilePathHelper.GetUniqueTempFolderPath, which is created before it is returned.
        /// </summary>
        public string GetAbsoluteCopyPath()
        {
            if (string.IsNullOrWhiteSpace(CopyPath))
            {
                var tempDirectory = FilePathHelper.GetUniqueTempFolderPath();
                Directory.CreateDirectory(tempDirectory);
                return tempDirectory;
            }

            return GetAbsoluteCopyPathUnchecked();
        }

        /// <summary>
        /// Entries without a ComponentVersion are date-based and show the comparison file's date as
        /// a short date in the current culture, or "---" if the file is absent. Versioned entries
        /// go to the device or library lookup.
        /// </summary>
        public string GetLocalVersionOrDateString()
        {
            if (string.IsNullOrEmpty(ComponentVersion))
            {
                var date = GetLocalFileDate();

                if (date != DateTime.MinValue)
                {
                    return date.ToShortDateString();
                }
                else
                {
                    return "---";
                }
            }
            else
            {
                return getLocalVersion();
            }
        }

        public bool IsValidForThisVersion()
        {
            var v_version = new Version(Application.ProductVersion);
            return v_version >= _minVersion && v_version <= _maxVersion;
        }

        /// <summary>
        /// BASE entries apply only without the studio profile, and FULL entries only with it. Any
        /// other profile value applies in both cases.
        /// </summary>
        public bool IsValidForThisProfile()
        {
            switch (ProfileVersion)
            {
                case ProfileVersion.BASE:
                    return !ALDARIOUtilities.Common.StudioProfileEnabled;
                case ProfileVersion.FULL:
                    return ALDARIOUtilities.Common.StudioProfileEnabled;
            }

            return true;
        }

        /// <summary>
        /// Only the four install actions have a source for a local version; every other action
        /// shows "---".
        /// </summary>
        private string getLocalVersion()
        {
            switch (Action)
            {
                case UpdateAction.INSTALL_DEVDESC:
                case UpdateAction.UNZIP_AND_INSTALL_DEVDESC:
                    return UpdateComponent_Device.GetLocalDeviceVersion(VersionComparisonDeviceType
                                                                       ,VersionComparisonDeviceID);
                case UpdateAction.INSTALL_LIB:
                case UpdateAction.UNZIP_AND_INSTALL_LIB:
                    return UpdateComponent_Library.GetLocalLibraryVersion(VersionComparisonLib);
                default:
                    return "---";
            }
        }

        /// <summary>
        /// Keeps only the date part of the last write time, so a file written at any time on a
        /// given day compares equal to that day. Returns MinValue when no file is named or the file
        /// does not exist.
        /// </summary>
        public DateTime GetLocalFileDate()
        {
            var localDate = DateTime.MinValue;

            if (!string.IsNullOrEmpty(DateComparisonFile))
            {
                var v_FileInfo = new FileInfo(GetAbsoluteDateComparisonFilePath());
                if (v_FileInfo.Exists)
                {
                    localDate = v_FileInfo.LastWriteTime.Date;
                }
            }

            return localDate;
        }

        public string GetAbsoluteCopyPathUnchecked()
        {
            return getAbsolutePath(CopyPath);
        }

        public string GetAbsoluteDateComparisonFilePath()
        {
            return Path.Combine(getAbsolutePath(DateComparisonFile));
        }

        /// <summary>
        /// A path with a recognised %Name% placeholder resolves through the special folder alone.
        /// Any other path is combined with the installation folder, and Path.Combine returns it
        /// unchanged if it is already rooted.
        /// </summary>
        private string getAbsolutePath(string relativePath)
        {
            var placeHolder = findPlaceholder(relativePath);
            if (!string.IsNullOrEmpty(placeHolder))
            {
                return fillPlaceholder(relativePath, placeHolder);
            }

            return Path.Combine(getApplicationInstallationFolder(), relativePath);
        }

        /// <summary>
        /// The placeholder is the canonical name returned by findPlaceholder, so the case-sensitive
        /// Enum.Parse succeeds. The greedy pattern replaces everything from the first % to the last
        /// %. For example, "%ApplicationData%\Vendor\x.cfg" becomes the ApplicationData folder
        /// followed by \Vendor\x.cfg.
        /// </summary>
        private string fillPlaceholder(string path, string placeholder)
        {
            var specialFolder = (Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), placeholder);
            var specialFolderPath = getFolderPath(specialFolder);

            return Regex.Replace(path, @"\%(.*)\%", specialFolderPath, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Takes the text between the outermost % signs and returns the enum's canonical name when
        /// it parses as an Environment.SpecialFolder, ignoring case. Otherwise it returns null.
        /// </summary>
        private string findPlaceholder(string path)
        {
            var regex = new Regex(@"\%(.*)\%");
            var match = regex.Match(path);
            if (match != null
                && match.Groups?.Count > 1
                && Enum.TryParse<Environment.SpecialFolder>(match.Groups[1].Value, true, out var specialFolder))
            {
                return specialFolder.ToString();
            }

            return null;
        }

        /// <summary>
        /// Two levels up from the executable directory. Path.Combine keeps the ..\ segments as text
        /// rather than resolving them.
        /// </summary>
        private string getApplicationInstallationFolder()
        {
            return Path.Combine(getElreViaExeDirectory(), @"..\", @"..\");
        }

        /// <summary>
        /// Virtual, like getFolderPath below, so a subclass can redirect the base directory and the
        /// special-folder lookups.
        /// </summary>
        protected virtual string getElreViaExeDirectory()
        {
            return ALDARIOUtilities.Common.ElreViaExeDirectory;
        }

        protected virtual string getFolderPath(Environment.SpecialFolder specialFolder)
        {
            var folder = Environment.GetFolderPath(specialFolder);

            return folder;
        }
    }
}
