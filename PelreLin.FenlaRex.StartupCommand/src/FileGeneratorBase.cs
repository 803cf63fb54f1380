// Written for this build: the base of the file generators of the startup commands (not shipped): the temporary folder the commands'
// files are made in before they are copied to the card.
using System;
using System.IO;

namespace PelreLin.FenlaRex.StartupCommand
{
    internal abstract class FileGeneratorBase
    {
        private static string s_tempRandomPath;

        /// <summary>One temporary folder for the files of the current run (made at first use, new after <see cref="ResetTempRandomPath"/>).</summary>
        public static string GetTempRandomPath()
        {
            if (string.IsNullOrEmpty(s_tempRandomPath))
            {
                s_tempRandomPath = Path.Combine(Path.GetTempPath(), "StartupCmd_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(s_tempRandomPath);
            }
            return s_tempRandomPath;
        }

        public static void ResetTempRandomPath()
        {
            s_tempRandomPath = null;
        }
    }
}
