// 283's own code that was not shipped, written for this build: the contracts of the visual styles repository, with only the members its callers (220) use.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>A styles repository: a named root folder.</summary>
    public interface IRepositorySource
    {
        string Name { get; }
        string RootFolder { get; }
        bool Internal { get; }
    }

    /// <summary>The ordered list of styles repositories.</summary>
    public interface IRepositorySourceCollection : IEnumerable<IRepositorySource>
    {
        IRepositorySource AddRepositorySource(string stName, string stRootFolder, bool bInternal);
        void RemoveRepositorySource(IRepositorySource source, bool bDestroy);
        void MoveRepositorySource(IRepositorySource source, int nIndex);
    }

    public interface IVisualizationStylesRepository
    {
        IRepositorySourceCollection Sources { get; }

        /// <summary>Installs the style file; the repository folder is created if it does not exist yet.</summary>
        void InstallVisualizationStyle(IRepositorySource source, string stFilePath);

        /// <summary>Uninstalls the style of that display name ("Name, Version (Vendor)").</summary>
        void UninstallVisualizationStyle(IRepositorySource source, string stDisplayName);
    }
}
