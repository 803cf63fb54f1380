/*
 * Holds a library's name, version and company, and converts between them and a single text of the
 * form "Name, Version (Company)". CreateFromString splits that text apart, and ToString rebuilds
 * it. ToString drops the version and company part when both are blank.
 */
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel
{
    internal class LibraryReference : ILibraryReference2
    {
        /// <summary>
        /// The default is empty strings rather than null, so ToString returns an empty name.
        /// </summary>
        internal LibraryReference()
        {
            Name = "";
            Version = "";
            Company = "";
        }
        internal LibraryReference(string LibName, string LibVersion, string LibCompany)
        {
            Name = LibName;
            Company = LibCompany;
            Version = LibVersion;
        }
        internal static LibraryReference CreateFromString(string libraryString)
        {
            // Parts are not trimmed. "Lib, 1.0 (Acme)" gives "Lib", " 1.0 " and "Acme", so Version
            // keeps its surrounding spaces.
            var libStringSplitted = libraryString.Split(new string[] { ",", "(", ")" }, System.StringSplitOptions.RemoveEmptyEntries);
            // No parts, from an empty input or one made only of separators, give an empty name.
            // Only the single-part branch removes every "#", so "#MyLib" becomes "MyLib".
            if (libStringSplitted.Length <= 1)
            {
                // No version specified
                return new LibraryReference(libStringSplitted.Length == 1 ? libStringSplitted[0].Replace("#", "") : "", "", "");
            }
            else
            {
                // An input with exactly two parts, such as "Lib, 1.0", gets an empty Company.
                return new LibraryReference(libStringSplitted[0], libStringSplitted[1], libStringSplitted.Length > 2 ? libStringSplitted[2] : "");
            }


        }
        #region ILibraryReference2 Members

        public string Name { get; set; }

        public string Version { get; set; }

        public string Company { get; set; }

        #endregion


        public override string ToString()
        {
            // A whitespace-only version and company both count as absent. Otherwise both are
            // written even if only one is set, so "Lib" with version "1.0" prints as "Lib, 1.0
            // ()".
            if(string.IsNullOrWhiteSpace(Version) && string.IsNullOrWhiteSpace(Company) )
            {
                return Name;
            }
            return Name + ", " + Version + " (" + Company + ")";
        }
    }
}
