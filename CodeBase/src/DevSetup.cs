// Missing vendor code (CodeBase), written for this build from its callers (194's start, debug builds only); not the vendor's
// own file. Compiled into 013_CodeBase.
using System;
using System.IO;

namespace CodeBase
{
    /// <summary>Settings of a developer's machine: "key=value" lines of DevSetup.config beside the program.</summary>
    public static class DevSetup
    {
        /// <summary>The value of the key; null when the file or the key is missing.</summary>
        public static string ReadConfig(string key)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DevSetup.config");
            if (!File.Exists(file))
                return null;
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(eq + 1).Trim();
            }
            return null;
        }
    }
}
