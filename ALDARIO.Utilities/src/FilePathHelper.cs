// Written for this build: the ALDARIO utilities' file path helper (used by part 091's update components).
using System;
using System.IO;

namespace ALDARIO.Utilities.FileUtilities
{
    public static class FilePathHelper
    {
        /// <summary>A new, empty folder below the temporary folder (created).</summary>
        public static string GetUniqueTempFolderPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "ALDARIO_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    
        /// <summary>The name with every character a file name cannot hold replaced (e.g. "A/B:C" with "_" gives "A_B_C").</summary>
        public static string GenerateValidFileName(string name, string replacement)
        {
            var invalid = System.IO.Path.GetInvalidFileNameChars();
            var result = new System.Text.StringBuilder();
            foreach (char c in name ?? string.Empty)
            {
                if (System.Array.IndexOf(invalid, c) >= 0) result.Append(replacement);
                else result.Append(c);
            }
            return result.ToString();
        }
    }
}
