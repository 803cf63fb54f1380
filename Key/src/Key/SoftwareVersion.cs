// Missing vendor code (Key), written for this build with only the members that parts 190, 196 and 230 use; not the
// vendor's own library. The vendor's key check is not known here: no key is ever accepted.
using System;
using System.Collections.Generic;

namespace Key
{
    /// <summary>A version of the software (of the program, or the one a key was issued for).</summary>
    public class SoftwareVersion
    {
        static readonly List<string> s_keysVersionsAllowed = new List<string>();

        public SoftwareVersion(Version version)
        {
            Version = version;
        }

        public Version Version { get; }

        /// <summary>Major and minor version, e.g. "1.01".</summary>
        public string Text
        {
            get { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1:00}", Version.Major, Version.Minor); }
        }

        /// <summary>The key versions (e.g. "1.00") that keys of this program may carry.</summary>
        public static void SetKeysVersionsAllowed(string[] versions)
        {
            lock (s_keysVersionsAllowed)
            {
                s_keysVersionsAllowed.Clear();
                s_keysVersionsAllowed.AddRange(versions ?? new string[0]);
            }
        }

        /// <summary>The full version, e.g. "1.2.3.4".</summary>
        public string ToLongVersionString()
        {
            return Version.ToString();
        }
    }
}
