/*
 * Decides whether a library is visible from its display name alone.
 */
namespace ALDARIO.Combivis.AddOns.Studio.LibraryFilter
{
    public interface IBlacklistWhitelistLibraryFilter
    {
        bool ShouldLibraryBeVisible(string libraryDisplayName);
    }
}
