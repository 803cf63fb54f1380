// Written for this build: the visual element repository's contracts (not shipped), with only the members its callers (220) use.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public enum CheckPublicElementInterfaceResult
    {
        Ok,
        IncompatibleVersionInfo,
        OutdatedInterface,
        IncompatibleVisualElementInterface
    }

    /// <summary>One installed visual element: its type (POU) name and the library it came from.</summary>
    public interface IVisualElementIdentification
    {
        string Name { get; }
        string TypeName { get; }
        string InstallationLibrary { get; }
    }

    public interface IHtml5VisualElementIdentification : IVisualElementIdentification
    {
        string Company { get; }
        string Version { get; }
    }

    public interface IRepositoryContent
    {
        IVisualElementIdentification[] Elements { get; }
    }

    /// <summary>A profile (or extension) of a repository with what is installed into it.</summary>
    public interface IRepositoryProfile
    {
        IVisualizationProfile2 Profile { get; }
        IRepositoryContent Content { get; }
    }

    /// <summary>A repository: a named root folder.</summary>
    public interface IRepositorySource
    {
        string Name { get; }
        string RootFolder { get; }
        bool Internal { get; }
    }

    public interface IRepositorySource2 : IRepositorySource
    {
        IRepositoryProfile[] AvailableProfiles { get; }
    }

    public interface IRepositorySource3 : IRepositorySource2
    {
        IRepositoryProfile[] AvailableExtensions { get; }
    }

    public interface IRepositorySource4 : IRepositorySource3
    {
        IRepositoryContent AvailableHtml5Controls { get; }
    }

    /// <summary>The ordered list of repositories.</summary>
    public interface IRepositorySourceCollection : IEnumerable<IRepositorySource>
    {
        int Count { get; }
        IRepositorySource this[int nIndex] { get; }
        IRepositorySource AddRepositorySource(string stName, string stRootFolder, bool bInternal);
        void RemoveRepositorySource(IRepositorySource source, bool bDestroy);
        void MoveRepositorySource(IRepositorySource source, int nIndex);
    }

    public interface IVisualElementRepository
    {
        IRepositorySourceCollection Sources { get; }
        void BeginUpdate();
        void EndUpdate();
    }

    public interface IVisualElementRepository4 : IVisualElementRepository
    {
        void UninstallElement(IRepositorySource source, IVisualizationProfile profile, IVisualElementIdentification element);
        CheckPublicElementInterfaceResult CheckPublicElementInterface(IRepositorySource source, string stProfile, string stPreviousProfile);
        string CreatePublicElementInterface(IRepositorySource source, string stProfile, string stPreviousProfile);
    }

    public interface IVisualElementRepository5 : IVisualElementRepository4
    {
        void CheckProfile(IRepositorySource source, string stProfile, out IEnumerable<IMessage> messages);
    }

    public interface IVisualElementRepository7 : IVisualElementRepository5
    {
        bool InstallHtml5Element(IRepositorySource source, string stElementPath);
        bool UninstallHtml5Element(IRepositorySource source, IVisualElementIdentification element);
    }

    public interface IVisualElementRepository9 : IVisualElementRepository7
    {
        void InstallElement(IRepositorySource source, IVisualProfileInstallationContext context);
        void UninstallElement(IRepositorySource source, IVisualizationProfile profile, IVisualElementIdentification element, string stLibraryPlaceholderPath);
        void InstallElementInExtension(IRepositorySource source, IVisualExtensionInstallationContext context);
        void UninstallElementFromExtension(IRepositorySource source, IVisualizationProfile3 linkProfile, IVisualizationExtension extension, IVisualElementIdentification element, string stLibraryPlaceholderPath);
    }

    /// <summary>What to install into a profile: one element of a library.</summary>
    public interface IVisualProfileInstallationContext
    {
        string ProfileName { get; set; }
        string Library { get; set; }
        string MainLibrary { get; set; }
        string LibraryPlaceholderPath { get; set; }
        string ElementPouName { get; set; }
    }

    /// <summary>What to install into an extension (company, version, name) linked to a profile.</summary>
    public interface IVisualExtensionInstallationContext
    {
        string ProfileName { get; set; }
        string Company { get; set; }
        string Extension { get; set; }
        string Version { get; set; }
        string Library { get; set; }
        string LibraryPlaceholderPath { get; set; }
        string ElementPouName { get; set; }
    }
}

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationLibrary
    {
        string Title { get; }
        string Version { get; }
        string Company { get; }
    }

    /// <summary>A profile with its name and the libraries its elements come from.</summary>
    public interface IVisualizationProfile2 : IVisualizationProfile
    {
        string Name { get; }
        IVisualizationLibrary[] Libraries { get; }
    }

    public interface IVisualizationProfile3 : IVisualizationProfile2
    {
    }

    /// <summary>An extension: a profile of its own ("Name, Version (Company)") linked to a base profile.</summary>
    public interface IVisualizationExtension : IVisualizationProfile3
    {
        string DisplayName { get; }
        IRepositoryProfile RepositoryProfile { get; }
    }
}

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    /// <summary>Exports the texts of a profile's elements for translation.</summary>
    public interface ITextlistExporter
    {
        bool Export(IMessageConsumer consumer, IVisualizationProfile profile, string stPath, bool bExportLocalization, string stDefaultLanguage);
    }

    /// <summary>Imports translated texts into a profile.</summary>
    public interface ILocalizationImporter
    {
        bool Import(IMessageConsumer consumer, IRepositorySource repository, IVisualizationProfile profile, string stPath);
    }
}
