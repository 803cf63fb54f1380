using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ProjectCompare {
    /// <summary>
    /// Project comparison preferences are stored in the application profile under a fixed subkey.
    /// Each getter returns a default when the value is absent or has another type.
    /// </summary>
    internal static class OptionsHelper {
        static readonly string PROJECT_ON_DISK = "ProjectOnDisk";
        static readonly string FILE_LOCATION = "FileLocation";
        static readonly string IGNORE_WHITESPACE = "IgnoreWhitespace";
        static readonly string IGNORE_COMMENTS = "IgnoreComments";
        static readonly string IGNORE_PROPERTIES = "IgnoreProperties";
        static readonly string OPPOSE_CHANGES = "OpposeChanges";
        static readonly string SUB_KEY = "{1FD5B586-C8A7-438f-8A7D-D0B2C06C38E4}";

        /// <summary>
        /// This property defines whether the project was on disk 
        /// and to which place to save
        /// </summary>
        internal static bool ProjectOnDisk {
            // Defaults to true when nothing of type bool is stored.
            get { return (OptionKey.HasValue(PROJECT_ON_DISK, typeof(bool))) ? (bool)OptionKey[PROJECT_ON_DISK] : true; }
            set {  OptionKey[PROJECT_ON_DISK] = value; }
        }

        /// <summary>
        /// This property defines the stored file location
        /// </summary>
        internal static string FileLocation {
            // Defaults to an empty string when no string is stored.
            get { return (OptionKey.HasValue(FILE_LOCATION, typeof(string))) ? (string)OptionKey[FILE_LOCATION] : String.Empty; }
            set { OptionKey[FILE_LOCATION] = value; }
        }

        /// <summary>
        /// This property defines whether the project is set to ignore whitespace
        /// </summary>
        internal static  bool IgnoreWhitespace {
            get { return (OptionKey.HasValue(IGNORE_WHITESPACE, typeof(bool))) ? (bool)OptionKey[IGNORE_WHITESPACE] : false; }
            set { OptionKey[IGNORE_WHITESPACE] = value; }
        }

        /// <summary>
        /// This property defines whether the project is set to ignore comments
        /// </summary>
        internal static bool IgnoreComments {
            get { return (OptionKey.HasValue(IGNORE_COMMENTS, typeof(bool))) ? (bool)OptionKey[IGNORE_COMMENTS] : false; }
            set { OptionKey[IGNORE_COMMENTS] = value; }
        }

        /// <summary>
        /// This property defines whether the project is set to ignore properties
        /// </summary>
        internal static bool IgnoreProperties {
            get { return (OptionKey.HasValue(IGNORE_PROPERTIES, typeof(bool))) ? (bool)OptionKey[IGNORE_PROPERTIES] : false; }
            set { OptionKey[IGNORE_PROPERTIES] = value; }
        }

        /// <summary>
        /// This property defines whether the project is set to opposed changes 
        /// </summary>
        internal static bool OpposeChanges {
            // Defaults to true, unlike the ignore flags, which default to false.
            get { return (OptionKey.HasValue(OPPOSE_CHANGES, typeof(bool))) ? (bool)OptionKey[OPPOSE_CHANGES] : true; }
            set { OptionKey[OPPOSE_CHANGES] = value; }
        }
        
        /// <summary>
        /// the ProjectCompare option key 
        /// </summary>
        static IOptionKey OptionKey {
            // Resolved again on every access. CreateSubKey is called each time, so the subkey
            // exists before a first read or write.
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProfileApplication).CreateSubKey(SUB_KEY); }
        }
    }
}
