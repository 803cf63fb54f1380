// Written for this build (moved here from 257's folder with the report helper it serves): a package name read as its text.
namespace PELTELOR.ElreVia.TestDriverShared.TestReport
{
    /// <summary>
    /// The shared report helper reads an installed package's name as a localized text (Name.LocalizedString); the
    /// host stand-in gives the name as a plain string, which is already the text to show.
    /// </summary>
    internal static class PackageNameExtensions
    {
        extension(string stName)
        {
            public string LocalizedString => stName;
        }
    }
}
