// Written for this build: the visual element repository (not shipped), plain and file based: repositories are root folders listed in Settings/VisuElemRepositories.ini beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// A repository's profiles are folders <c>Profiles/&lt;name&gt;</c>, its extensions folders
    /// <c>Extensions/&lt;Name, Version (Company)&gt;</c>, its HTML5 controls folders
    /// <c>Html5Controls/&lt;company&gt;/&lt;name&gt;/&lt;version&gt;</c>. A profile's <c>elements.txt</c> lists
    /// "library TAB element" per line; the libraries are those named there.
    /// </summary>
    [TypeGuid("{B5E3C1E0-6D0A-4F7B-9B1E-3F0D6A2C4E11}")]
    [SystemInterface("PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository")]
    public class VisualElementRepository : IVisualElementRepository9
    {
        readonly RepositorySourceCollection _sources = new RepositorySourceCollection();
        int _nUpdates;

        public IRepositorySourceCollection Sources => _sources;

        public void BeginUpdate() { _nUpdates++; }

        public void EndUpdate() { if (_nUpdates > 0) _nUpdates--; }

        static RepositorySource Src(IRepositorySource source)
        {
            return source as RepositorySource ?? throw new ArgumentException("Unknown repository.", nameof(source));
        }

        public void InstallElement(IRepositorySource source, IVisualProfileInstallationContext ctx)
        {
            if (string.IsNullOrEmpty(ctx.ProfileName) || string.IsNullOrEmpty(ctx.Library) || string.IsNullOrEmpty(ctx.ElementPouName))
                throw new ArgumentException("Profile, library and element must be given.");
            Src(source).ProfileFolder(ctx.ProfileName, true).Add(ctx.Library, ctx.ElementPouName);
        }

        public void UninstallElement(IRepositorySource source, IVisualizationProfile profile, IVisualElementIdentification element)
        {
            UninstallElement(source, profile, element, null);
        }

        public void UninstallElement(IRepositorySource source, IVisualizationProfile profile, IVisualElementIdentification element, string stLibraryPlaceholderPath)
        {
            var p = profile as ProfileFolder ?? throw new ArgumentException("Unknown profile.", nameof(profile));
            p.Remove(element.InstallationLibrary, element.TypeName);
        }

        public void InstallElementInExtension(IRepositorySource source, IVisualExtensionInstallationContext ctx)
        {
            RepositorySource src = Src(source);
            if (src.ProfileFolder(ctx.ProfileName, false) == null)
                throw new ArgumentException(string.Format("The profile '{0}' is not in the repository.", ctx.ProfileName));
            ProfileFolder ext = src.ExtensionFolder(ctx.Extension + ", " + ctx.Version + " (" + ctx.Company + ")", true);
            File.WriteAllText(Path.Combine(ext.Folder, "link.txt"), ctx.ProfileName);
            ext.Add(ctx.Library, ctx.ElementPouName);
        }

        public void UninstallElementFromExtension(IRepositorySource source, IVisualizationProfile3 linkProfile, IVisualizationExtension extension, IVisualElementIdentification element, string stLibraryPlaceholderPath)
        {
            ((ProfileFolder)extension).Remove(element.InstallationLibrary, element.TypeName);
        }

        /// <summary>The public interface of a profile: its element type names, sorted, one a line.</summary>
        static string[] PublicInterface(ProfileFolder profile)
        {
            return profile.Content.Elements.Select(e => e.TypeName).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(s => s, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        public CheckPublicElementInterfaceResult CheckPublicElementInterface(IRepositorySource source, string stProfile, string stPreviousProfile)
        {
            ProfileFolder profile = Src(source).ProfileFolder(stProfile, false);
            ProfileFolder previous = Src(source).ProfileFolder(stPreviousProfile, false);
            if (profile == null || previous == null)
                return CheckPublicElementInterfaceResult.IncompatibleVersionInfo;
            string[] current = PublicInterface(profile);
            string stStored = Path.Combine(profile.Folder, "interface.txt");
            if (File.Exists(stStored) && !File.ReadAllLines(stStored).Where(l => l.Length > 0).SequenceEqual(current, StringComparer.OrdinalIgnoreCase))
                return CheckPublicElementInterfaceResult.OutdatedInterface;
            if (PublicInterface(previous).Except(current, StringComparer.OrdinalIgnoreCase).Any())
                return CheckPublicElementInterfaceResult.IncompatibleVisualElementInterface;
            return CheckPublicElementInterfaceResult.Ok;
        }

        /// <summary>Writes the profile's public interface into its folder and returns it as text.</summary>
        public string CreatePublicElementInterface(IRepositorySource source, string stProfile, string stPreviousProfile)
        {
            ProfileFolder profile = Src(source).ProfileFolder(stProfile, false) ?? throw new ArgumentException(string.Format("The profile '{0}' is not in the repository.", stProfile));
            string[] lines = PublicInterface(profile);
            File.WriteAllLines(Path.Combine(profile.Folder, "interface.txt"), lines);
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>An error for an element listed twice, a warning for an element without library.</summary>
        public void CheckProfile(IRepositorySource source, string stProfile, out IEnumerable<IMessage> messages)
        {
            var list = new List<IMessage>();
            ProfileFolder profile = Src(source).ProfileFolder(stProfile, false);
            if (profile == null)
                list.Add(new RepositoryMessage(Severity.Error, string.Format("The profile '{0}' is not in the repository.", stProfile)));
            else
            {
                foreach (var group in profile.Content.Elements.GroupBy(e => e.TypeName, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1))
                    list.Add(new RepositoryMessage(Severity.Error, string.Format("The element '{0}' is installed more than once.", group.Key)));
                foreach (var e in profile.Content.Elements.Where(e => string.IsNullOrEmpty(e.InstallationLibrary)))
                    list.Add(new RepositoryMessage(Severity.Warning, string.Format("The element '{0}' names no library.", e.TypeName)));
            }
            messages = list;
        }

        /// <summary>Copies an HTML5 element folder (with its element.ini: Company, Name, Version) into the repository.</summary>
        public bool InstallHtml5Element(IRepositorySource source, string stElementPath)
        {
            string stIni = Path.Combine(stElementPath ?? "", "element.ini");
            if (!File.Exists(stIni))
                return false;
            var values = File.ReadAllLines(stIni).Select(l => l.Split(new[] { '=' }, 2)).Where(a => a.Length == 2).ToDictionary(a => a[0].Trim(), a => a[1].Trim(), StringComparer.OrdinalIgnoreCase);
            string stCompany, stName, stVersion;
            if (!values.TryGetValue("Company", out stCompany) || !values.TryGetValue("Name", out stName) || !values.TryGetValue("Version", out stVersion))
                return false;
            string stTarget = Path.Combine(Src(source).RootFolder, "Html5Controls", stCompany, stName, stVersion);
            Directory.CreateDirectory(stTarget);
            foreach (string stFile in Directory.GetFiles(stElementPath))
                File.Copy(stFile, Path.Combine(stTarget, Path.GetFileName(stFile)), true);
            return true;
        }

        public bool UninstallHtml5Element(IRepositorySource source, IVisualElementIdentification element)
        {
            var id = element as Html5ElementIdentification;
            if (id == null || !Directory.Exists(id.Folder))
                return false;
            Directory.Delete(id.Folder, true);
            return true;
        }
    }

    /// <summary>The repositories, kept in order in Settings/VisuElemRepositories.ini (name TAB root TAB internal).</summary>
    public class RepositorySourceCollection : IRepositorySourceCollection
    {
        readonly string _stFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings", "VisuElemRepositories.ini");
        readonly List<RepositorySource> _sources = new List<RepositorySource>();

        public RepositorySourceCollection()
        {
            if (File.Exists(_stFile))
            {
                foreach (string[] a in File.ReadAllLines(_stFile).Select(l => l.Split('\t')).Where(a => a.Length == 3))
                    _sources.Add(new RepositorySource(a[0], a[1], bool.Parse(a[2])));
            }
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_stFile));
            File.WriteAllLines(_stFile, _sources.Select(s => s.Name + "\t" + s.RootFolder + "\t" + s.Internal));
        }

        public int Count => _sources.Count;

        public IRepositorySource this[int nIndex] => _sources[nIndex];

        public IRepositorySource AddRepositorySource(string stName, string stRootFolder, bool bInternal)
        {
            if (string.IsNullOrEmpty(stName) || string.IsNullOrEmpty(stRootFolder))
                throw new ArgumentException("A repository needs a name and a root folder.");
            if (_sources.Any(s => s.Name == stName))
                throw new ArgumentException(string.Format("A repository named '{0}' exists already.", stName));
            Directory.CreateDirectory(stRootFolder);
            var src = new RepositorySource(stName, Path.GetFullPath(stRootFolder), bInternal);
            _sources.Add(src);
            Save();
            return src;
        }

        public void RemoveRepositorySource(IRepositorySource source, bool bDestroy)
        {
            var src = source as RepositorySource;
            if (src == null || !_sources.Remove(src))
                throw new ArgumentException("Unknown repository.", nameof(source));
            Save();
            if (bDestroy && Directory.Exists(src.RootFolder))
                Directory.Delete(src.RootFolder, true);
        }

        public void MoveRepositorySource(IRepositorySource source, int nIndex)
        {
            var src = source as RepositorySource;
            if (src == null || !_sources.Contains(src))
                throw new ArgumentException("Unknown repository.", nameof(source));
            if (nIndex < 0 || nIndex >= _sources.Count)
                throw new ArgumentOutOfRangeException(nameof(nIndex));
            _sources.Remove(src);
            _sources.Insert(nIndex, src);
            Save();
        }

        public IEnumerator<IRepositorySource> GetEnumerator() => _sources.Cast<IRepositorySource>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RepositorySource : IRepositorySource4
    {
        internal RepositorySource(string stName, string stRootFolder, bool bInternal)
        {
            Name = stName;
            RootFolder = stRootFolder;
            Internal = bInternal;
        }

        public string Name { get; }
        public string RootFolder { get; }
        public bool Internal { get; }

        IRepositoryProfile[] Folders(string stSub, bool bExtension)
        {
            string stFolder = Path.Combine(RootFolder, stSub);
            if (!Directory.Exists(stFolder))
                return new IRepositoryProfile[0];
            return Directory.GetDirectories(stFolder).OrderBy(d => d, StringComparer.Ordinal).Select(d => (IRepositoryProfile)(bExtension ? new ExtensionFolder(d) : new ProfileFolder(d))).ToArray();
        }

        public IRepositoryProfile[] AvailableProfiles => Folders("Profiles", false);

        public IRepositoryProfile[] AvailableExtensions => Folders("Extensions", true);

        public IRepositoryContent AvailableHtml5Controls
        {
            get
            {
                string stFolder = Path.Combine(RootFolder, "Html5Controls");
                var ids = new List<IVisualElementIdentification>();
                if (Directory.Exists(stFolder))
                {
                    foreach (string stVersion in Directory.GetDirectories(stFolder).SelectMany(Directory.GetDirectories).SelectMany(Directory.GetDirectories))
                        ids.Add(new Html5ElementIdentification(stVersion));
                }
                return new RepositoryContent(ids.ToArray());
            }
        }

        internal ProfileFolder ProfileFolder(string stName, bool bCreate)
        {
            return Folder("Profiles", stName, bCreate, d => new ProfileFolder(d));
        }

        internal ProfileFolder ExtensionFolder(string stName, bool bCreate)
        {
            return Folder("Extensions", stName, bCreate, d => new ExtensionFolder(d));
        }

        ProfileFolder Folder(string stSub, string stName, bool bCreate, Func<string, ProfileFolder> create)
        {
            if (string.IsNullOrEmpty(stName))
                return null;
            string stFolder = Path.Combine(RootFolder, stSub, stName);
            if (!Directory.Exists(stFolder))
            {
                if (!bCreate)
                    return null;
                Directory.CreateDirectory(stFolder);
            }
            return create(stFolder);
        }

        public override string ToString() => Name;
    }

    /// <summary>A profile folder: the profile and its content at once.</summary>
    public class ProfileFolder : IVisualizationProfile3, IRepositoryProfile, IRepositoryContent
    {
        internal ProfileFolder(string stFolder)
        {
            Folder = stFolder;
        }

        internal string Folder { get; }

        string ElementsFile => Path.Combine(Folder, "elements.txt");

        /// <summary>The file of the profile's element texts (tab separated: Id, Default, one column per language), which the localization plug-in (155) exports and imports.</summary>
        public string TextsFile => Path.Combine(Folder, "texts.csv");

        public string Name => Path.GetFileName(Folder);

        public IVisualizationProfile2 Profile => this;

        public IRepositoryContent Content => this;

        public IVisualElementIdentification[] Elements
        {
            get
            {
                if (!File.Exists(ElementsFile))
                    return new IVisualElementIdentification[0];
                return File.ReadAllLines(ElementsFile).Select(l => l.Split('\t')).Where(a => a.Length == 2)
                    .Select(a => (IVisualElementIdentification)new ElementIdentification(a[0], a[1])).ToArray();
            }
        }

        /// <summary>The libraries the elements come from, by their display names "Title, Version (Company)".</summary>
        public IVisualizationLibrary[] Libraries
        {
            get { return Elements.Select(e => e.InstallationLibrary).Distinct().Select(l => (IVisualizationLibrary)new VisualizationLibrary(l)).ToArray(); }
        }

        internal void Add(string stLibrary, string stElement)
        {
            if (Elements.Any(e => e.InstallationLibrary == stLibrary && string.Equals(e.TypeName, stElement, StringComparison.OrdinalIgnoreCase)))
                return;
            File.AppendAllLines(ElementsFile, new[] { stLibrary + "\t" + stElement });
        }

        internal void Remove(string stLibrary, string stElement)
        {
            File.WriteAllLines(ElementsFile, Elements.Where(e => !(e.InstallationLibrary == stLibrary && string.Equals(e.TypeName, stElement, StringComparison.OrdinalIgnoreCase)))
                .Select(e => e.InstallationLibrary + "\t" + e.TypeName));
        }

        public override string ToString() => Name;
    }

    public class ExtensionFolder : ProfileFolder, IVisualizationExtension
    {
        internal ExtensionFolder(string stFolder) : base(stFolder)
        {
        }

        public string DisplayName => Name;

        public IRepositoryProfile RepositoryProfile => this;
    }

    class ElementIdentification : IVisualElementIdentification
    {
        public ElementIdentification(string stLibrary, string stTypeName)
        {
            InstallationLibrary = stLibrary;
            TypeName = stTypeName;
        }

        public string Name => TypeName;
        public string TypeName { get; }
        public string InstallationLibrary { get; }
    }

    class Html5ElementIdentification : IHtml5VisualElementIdentification
    {
        public Html5ElementIdentification(string stVersionFolder)
        {
            Folder = stVersionFolder;
            Version = Path.GetFileName(stVersionFolder);
            Name = Path.GetFileName(Path.GetDirectoryName(stVersionFolder));
            Company = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(stVersionFolder)));
        }

        internal string Folder { get; }
        public string Name { get; }
        public string TypeName => Name;
        public string InstallationLibrary => null;
        public string Company { get; }
        public string Version { get; }
    }

    class RepositoryContent : IRepositoryContent
    {
        public RepositoryContent(IVisualElementIdentification[] elements) { Elements = elements; }
        public IVisualElementIdentification[] Elements { get; }
    }

    /// <summary>A library by its display name "Title, Version (Company)"; another form is all title.</summary>
    class VisualizationLibrary : IVisualizationLibrary
    {
        public VisualizationLibrary(string stDisplayName)
        {
            var m = System.Text.RegularExpressions.Regex.Match(stDisplayName ?? "", @"^(.*), (.*) \((.*)\)$");
            Title = m.Success ? m.Groups[1].Value : stDisplayName;
            Version = m.Success ? m.Groups[2].Value : "";
            Company = m.Success ? m.Groups[3].Value : "";
        }

        public string Title { get; }
        public string Version { get; }
        public string Company { get; }
    }

    class RepositoryMessage : IMessage
    {
        public RepositoryMessage(Severity severity, string stText) { Severity = severity; Text = stText; }
        public string Text { get; }
        public Severity Severity { get; }
        public int ProjectHandle => -1;
        public Guid ObjectGuid => Guid.Empty;
        public long Position => -1;
        public short PositionOffset => 0;
        public short Length => 0;
    }

    /// <summary>The installation context of a profile (a plain holder of what to install).</summary>
    [TypeGuid("{E29FF299-EF19-4F65-8DF6-0A1B89032383}")]
    public class VisualProfileInstallationContext : IVisualProfileInstallationContext
    {
        public string ProfileName { get; set; }
        public string Library { get; set; }
        public string MainLibrary { get; set; }
        public string LibraryPlaceholderPath { get; set; }
        public string ElementPouName { get; set; }
    }

    [TypeGuid("{0A68FAA0-5530-4DEF-BA1F-7691ADBF5751}")]
    public class VisualExtensionInstallationContext : IVisualExtensionInstallationContext
    {
        public string ProfileName { get; set; }
        public string Company { get; set; }
        public string Extension { get; set; }
        public string Version { get; set; }
        public string Library { get; set; }
        public string LibraryPlaceholderPath { get; set; }
        public string ElementPouName { get; set; }
    }
}
