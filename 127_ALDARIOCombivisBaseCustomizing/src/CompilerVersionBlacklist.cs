using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Aldario.Common.XmlUtilities;

namespace ALDARIO.Combivis.Base.Customizing
{
    /// <summary>
    /// Central control object for the entries in the compiler version blacklist (CompilerVersionBlacklist.xml). Also offers a useful static method to deserialize a blacklist object from this file.
    /// </summary>
    /// <remarks>
    /// see <see cref="IVersionFilter"/> for available options to filter for certain versions.
    /// </remarks>
    [XmlRoot("CompilerVersionBlacklist")]
    public class CompilerVersionBlacklist : IVersionFilter
    {
        /// <summary>
        /// Reads from file.
        /// </summary>
        /// <param name="filePath">The path to the xml file containing the blacklist (Path must be absolute).</param>
        /// <returns></returns>
        public static CompilerVersionBlacklist ReadFromFile(string filePath)
        {
            // The path must be absolute.
            return XmlDeSerializer.XMLDeserializeFile<CompilerVersionBlacklist>(filePath, null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompilerVersionBlacklist"/> class.
        /// </summary>
        public CompilerVersionBlacklist()
        {
            // Lists start empty so MatchesVersion can iterate even when the file has no
            // SingleVersion or VersionRange elements.
            SingleVersions = new List<CompilerVersionBlacklistEntrySingle>();
            RangeVersions = new List<CompilerVersionBlacklistEntryRange>();
        }

        /// <summary>
        /// Gets the single version.
        /// </summary>
        [XmlElement("SingleVersion")]
        public List<CompilerVersionBlacklistEntrySingle> SingleVersions { get; set; }

        /// <summary>
        /// Gets the version range.
        /// </summary>
        [XmlElement("VersionRange")]
        public List<CompilerVersionBlacklistEntryRange> RangeVersions { get; set; }

        /// <summary>
        /// Determines whether the specified version (4 digit version) matches any entry in this blacklist. Means: Returns true, if the specified version has been blacklisted.
        /// </summary>
        public bool MatchesVersion(Version version)
        {
            // Single entries are checked before ranges, and the first match wins. With no entries
            // at all, the result is false.
            foreach (CompilerVersionBlacklistEntrySingle singleVersion in SingleVersions)
            {
                if (singleVersion.MatchesVersion(version))
                    return true;
            }

            foreach (CompilerVersionBlacklistEntryRange versionRange in RangeVersions)
            {
                if (versionRange.MatchesVersion(version))
                    return true;
            }
            return false;
        }
    }
}
