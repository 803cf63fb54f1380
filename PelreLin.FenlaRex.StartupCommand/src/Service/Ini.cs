// Written for this build: reads and writes the keys of INI files (the startup commands' files; not shipped), in plain text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PelreLin.FenlaRex.StartupCommand.Service
{
    internal static class Ini
    {
        /// <summary>The value of the key in the section ("[section]", "key=value" lines; names without case), or the default.</summary>
        public static string Read(string section, string key, string defaultValue, string filePath)
        {
            if (!File.Exists(filePath))
                return defaultValue;
            string current = null;
            foreach (string raw in File.ReadAllLines(filePath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[", StringComparison.Ordinal) && line.EndsWith("]", StringComparison.Ordinal))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int equals = line.IndexOf('=');
                if (equals > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(equals + 1).Trim();
            }
            return defaultValue;
        }

        /// <summary>Writes the sections in their order, each with its keys in their order.</summary>
        public static void Write(string filePath, IEnumerable<KeyValuePair<string, IDictionary<string, string>>> sections)
        {
            var text = new StringBuilder();
            foreach (var section in sections)
            {
                text.Append('[').Append(section.Key).Append(']').AppendLine();
                foreach (var entry in section.Value)
                    text.Append(entry.Key).Append('=').Append(entry.Value).AppendLine();
            }
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, text.ToString(), Encoding.UTF8);
        }
    }
}
