// 283's own code that was not shipped, written for this build: a plain file-based visual styles repository (repositories listed in Settings/VisuStylesRepositories.ini beside the program).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// A style file starts with the lines "Name=", "Version=" and "Vendor="; it is installed as
    /// &lt;root&gt;/&lt;Vendor&gt;/&lt;Name&gt;/&lt;Version&gt;/&lt;file&gt;.
    /// </summary>
    [TypeGuid("{2C7A4E51-9E0B-4D1C-8F3A-6B5D0E7C9A22}")]
    [SystemInterface("PELTELOR.ElreVia.VisualStyles.IVisualizationStylesRepository")]
    public class VisualizationStylesRepository : IVisualizationStylesRepository
    {
        readonly StylesRepositorySourceCollection _sources = new StylesRepositorySourceCollection();

        public IRepositorySourceCollection Sources => _sources;

        /// <summary>Name, version and vendor of a style file; throws when one is missing.</summary>
        internal static string[] ReadHeader(string stFile)
        {
            var values = File.ReadLines(stFile).Take(20).Select(l => l.Split(new[] { '=' }, 2)).Where(a => a.Length == 2)
                .GroupBy(a => a[0].Trim(), StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First()[1].Trim(), StringComparer.OrdinalIgnoreCase);
            var header = new[] { "Name", "Version", "Vendor" }.Select(k => values.TryGetValue(k, out string v) ? v : null).ToArray();
            if (header.Any(string.IsNullOrEmpty))
                throw new VisualStylesRepositoryException(string.Format("The file '{0}' is no style: it lacks Name, Version or Vendor.", stFile));
            return header;
        }

        static string DisplayName(string[] header) => header[0] + ", " + header[1] + " (" + header[2] + ")";

        static string TryDisplayName(string stFile)
        {
            try { return DisplayName(ReadHeader(stFile)); }
            catch (VisualStylesRepositoryException) { return null; }
        }

        public void InstallVisualizationStyle(IRepositorySource source, string stFilePath)
        {
            string[] header = ReadHeader(stFilePath);
            string stTarget = Path.Combine(source.RootFolder, header[2], header[0], header[1]);
            Directory.CreateDirectory(stTarget);
            File.Copy(stFilePath, Path.Combine(stTarget, Path.GetFileName(stFilePath)), true);
        }

        public void UninstallVisualizationStyle(IRepositorySource source, string stDisplayName)
        {
            string stFile = Directory.Exists(source.RootFolder)
                ? Directory.GetFiles(source.RootFolder, "*", SearchOption.AllDirectories).FirstOrDefault(f => string.Equals(TryDisplayName(f), stDisplayName, StringComparison.OrdinalIgnoreCase))
                : null;
            if (stFile == null)
                throw new VisualStylesRepositoryException(string.Format("The style '{0}' is not installed in '{1}'.", stDisplayName, source.Name));
            Directory.Delete(Path.GetDirectoryName(stFile), true);
        }
    }

    /// <summary>The styles repositories, kept in order in Settings/VisuStylesRepositories.ini (name TAB root TAB internal).</summary>
    public class StylesRepositorySourceCollection : IRepositorySourceCollection
    {
        readonly string _stFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings", "VisuStylesRepositories.ini");
        readonly List<StylesRepositorySource> _sources = new List<StylesRepositorySource>();

        public StylesRepositorySourceCollection()
        {
            if (File.Exists(_stFile))
            {
                foreach (string[] a in File.ReadAllLines(_stFile).Select(l => l.Split('\t')).Where(a => a.Length == 3))
                    _sources.Add(new StylesRepositorySource(a[0], a[1], bool.Parse(a[2])));
            }
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_stFile));
            File.WriteAllLines(_stFile, _sources.Select(s => s.Name + "\t" + s.RootFolder + "\t" + s.Internal));
        }

        public IRepositorySource AddRepositorySource(string stName, string stRootFolder, bool bInternal)
        {
            if (string.IsNullOrEmpty(stName) || string.IsNullOrEmpty(stRootFolder))
                throw new ArgumentException("A repository needs a name and a root folder.");
            if (_sources.Any(s => s.Name == stName))
                throw new ArgumentException(string.Format("A repository named '{0}' exists already.", stName));
            Directory.CreateDirectory(stRootFolder);
            var src = new StylesRepositorySource(stName, Path.GetFullPath(stRootFolder), bInternal);
            _sources.Add(src);
            Save();
            return src;
        }

        public void RemoveRepositorySource(IRepositorySource source, bool bDestroy)
        {
            var src = source as StylesRepositorySource;
            if (src == null || !_sources.Remove(src))
                throw new ArgumentException("Unknown repository.", nameof(source));
            Save();
            if (bDestroy && Directory.Exists(src.RootFolder))
                Directory.Delete(src.RootFolder, true);
        }

        public void MoveRepositorySource(IRepositorySource source, int nIndex)
        {
            var src = source as StylesRepositorySource;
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

    public class StylesRepositorySource : IRepositorySource
    {
        internal StylesRepositorySource(string stName, string stRootFolder, bool bInternal)
        {
            Name = stName;
            RootFolder = stRootFolder;
            Internal = bInternal;
        }

        public string Name { get; }
        public string RootFolder { get; }
        public bool Internal { get; }

        public override string ToString() => Name;
    }
}
