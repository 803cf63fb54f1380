// Missing vendor code (CodeBase.Customization), written for this build from its callers (194's start); not the vendor's own
// file. Compiled into 013_CodeBase. Only the OEM file's name and path (no OEM settings are read here).
using System;
using System.IO;

namespace CodeBase.Customization
{
    /// <summary>The product's OEM customization file.</summary>
    public static class Oem
    {
        /// <summary>The file name of the OEM customization file, beside the program.</summary>
        public static string OEMFileName { get; set; } = "OEMCustomization.xml";

        /// <summary>The full path of the OEM customization file.</summary>
        public static string OemFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, OEMFileName); }
        }
    }
}
