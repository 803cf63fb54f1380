// Missing vendor code (namespace NetExtensions: the extension-method form of the version-range check that 013's files
// call as `version.Satisfies(range)`), written for this build; not the vendor's own file. Compiled into 013_CodeBase.
namespace NetExtensions
{
    /// <summary>Version-range checks called on the version itself.</summary>
    public static class SemVerExtension
    {
        /// <summary>Whether the version lies in the range (see <see cref="SemVer.Satisfies"/>).</summary>
        public static bool Satisfies(this string version, string range)
        {
            return SemVer.Satisfies(version, range);
        }
    }
}
