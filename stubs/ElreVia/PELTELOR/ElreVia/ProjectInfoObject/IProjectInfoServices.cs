// Stand-in of the host (IDE core) type IProjectInfoServices: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectInfoObject
{
    public interface IProjectInfoServices
    {
        /// <summary>A version value parsed from its text (e.g. "1.2.3.4").</summary>
        Core.IVersion CreateVersion(string stVersion);

        /// <summary>An array of library categories of the length.</summary>
        ILibraryCategory[] CreateLibraryCategoryArray(int nLength);

        /// <summary>The text that lists the selected categories.</summary>
        string CategoryDisplayList(ILibraryCategory[] categories, System.Guid[] selectedCategoryIds);

        /// <summary>Lets the user edit the categories and the selection; whether they were changed.</summary>
        bool LibraryCategoriesDialog(System.Windows.Forms.IWin32Window owner, ref ILibraryCategory[] categories, ref System.Guid[] selectedCategoryIds);
    }
}
