// Missing code of part 248 (not shipped with it), written for this build with only the members its callers use.
namespace PELTELOR.ElreVia.TestDriverFileIO
{
    /// <summary>How ReadFromFile turns the file into the value of the output variable; stored by name.</summary>
    internal enum ReadMode
    {
        /// <summary>The whole text.</summary>
        String,
        /// <summary>The bytes of the file.</summary>
        ByteArray,
        /// <summary>The text split at the line break.</summary>
        ListOfLines,
        /// <summary>The matches of a regular expression.</summary>
        ListOfRegexMatches,
        /// <summary>Lines split at a field separator.</summary>
        TableCSV,
        /// <summary>The groups of each match of a regular expression.</summary>
        TableOfRegexGroups
    }
}
