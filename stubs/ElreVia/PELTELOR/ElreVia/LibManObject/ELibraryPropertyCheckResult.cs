// Stand-in of the host (IDE core) type ELibraryPropertyCheckResult: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The result of checking a library's company or title.</summary>
    public enum ELibraryPropertyCheckResult
    {
        Ok,
        ForbiddenCharacter,
        LeadingOrClosingSpaceCharacter
    }
}
