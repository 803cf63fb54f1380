// Missing code of part 180 (not shipped): the library profile, written for this build from its callers.
// The profile file's layout (an XML document "LibraryProfile" with "Placeholder" elements, attributes Name and
// Resolution, and "Blacklisted" elements, attribute Library) is this build's own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// The library profile: which library a placeholder resolves to when nothing else resolves it, and the libraries
    /// that must not be installed. It is read at first use from the profile file of the first library repository that
    /// has one, and written to the first (the system) repository when an import changes it.
    /// </summary>
    internal class LibraryProfileManager : ILibraryProfileManager3
    {
        private Dictionary<string, ILibraryProfileEntry> _entries;
        private readonly LibraryBlacklist _blacklist = new LibraryBlacklist();

        public ILibraryProfileEntry[] GetEntries()
        {
            return Entries.Values.ToArray();
        }

        /// <summary>The entry of the placeholder, or null.</summary>
        public ILibraryProfileEntry Resolve(string stPlaceholderName)
        {
            ILibraryProfileEntry entry;
            return stPlaceholderName != null && Entries.TryGetValue(stPlaceholderName, out entry) ? entry : null;
        }

        /// <summary>The entry of the placeholder, or null. This build's profile holds no entries for particular devices, so the flag (an entry also without a device) changes nothing.</summary>
        public ILibraryProfileEntry Resolve(string stPlaceholderName, bool bWithoutDevice)
        {
            return Resolve(stPlaceholderName);
        }

        public ILibraryBlacklist Blacklist
        {
            get
            {
                _ = Entries;
                return _blacklist;
            }
        }

        /// <summary>Writes the entries as a profile document.</summary>
        public void Export(Stream stream, ILibraryProfileEntry[] entries)
        {
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, CloseOutput = false }))
            {
                writer.WriteStartElement("LibraryProfile");
                foreach (ILibraryProfileEntry entry in entries.Where(e => e != null))
                {
                    writer.WriteStartElement("Placeholder");
                    writer.WriteAttributeString("Name", entry.PlaceholderName);
                    writer.WriteAttributeString("Resolution", entry.Resolution ?? string.Empty);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the entries of a profile document into the profile; where one names a placeholder the profile
        /// resolves otherwise already, <paramref name="overwrite"/> (existing entry, new entry) decides. The profile
        /// is saved afterwards.
        /// </summary>
        public void Import(Stream stream, Func<ILibraryProfileEntry, ILibraryProfileEntry, bool> overwrite)
        {
            var imported = new Dictionary<string, ILibraryProfileEntry>(StringComparer.OrdinalIgnoreCase);
            var blacklisted = new List<string>();
            Read(stream, imported, blacklisted);
            foreach (ILibraryProfileEntry entry in imported.Values)
            {
                ILibraryProfileEntry existing = Resolve(entry.PlaceholderName);
                if (existing == null || existing.Resolution == entry.Resolution || (overwrite != null && overwrite(existing, entry)))
                    Entries[entry.PlaceholderName] = entry;
            }
            Save();
        }

        private Dictionary<string, ILibraryProfileEntry> Entries
        {
            get
            {
                if (_entries == null)
                {
                    var entries = new Dictionary<string, ILibraryProfileEntry>(StringComparer.OrdinalIgnoreCase);
                    var blacklisted = new List<string>();
                    foreach (IManagedLibraryRepository repository in APEnvironment.ManagedLibraryMgr.GetAllRepositories())
                    {
                        if (!(repository is AbstractManagedLibraryRepository fileRepository))
                            continue;
                        try
                        {
                            using (Stream stream = fileRepository.OpenLibraryProfileStream())
                                Read(stream, entries, blacklisted);
                            break;
                        }
                        catch (IOException)
                        {
                            // No profile in this repository.
                        }
                        catch (UnauthorizedAccessException)
                        {
                        }
                    }
                    _blacklist.Set(blacklisted);
                    _entries = entries;
                }
                return _entries;
            }
        }

        private static void Read(Stream stream, IDictionary<string, ILibraryProfileEntry> entries, IList<string> blacklisted)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.Load(stream);
            foreach (XmlElement element in document.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                if (element.Name == "Placeholder" && element.GetAttribute("Name").Length > 0)
                    entries[element.GetAttribute("Name")] = new LibraryProfileEntry(element.GetAttribute("Name"), element.GetAttribute("Resolution"));
                else if (element.Name == "Blacklisted" && element.GetAttribute("Library").Length > 0)
                    blacklisted.Add(element.GetAttribute("Library"));
            }
        }

        private void Save()
        {
            AbstractManagedLibraryRepository repository = APEnvironment.ManagedLibraryMgr.GetAllRepositories().OfType<AbstractManagedLibraryRepository>().FirstOrDefault();
            if (repository == null || !repository.CheckAvailability(false))
                return;
            using (Stream stream = repository.CreateLibraryProfileStream())
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("LibraryProfile");
                foreach (ILibraryProfileEntry entry in _entries.Values)
                {
                    writer.WriteStartElement("Placeholder");
                    writer.WriteAttributeString("Name", entry.PlaceholderName);
                    writer.WriteAttributeString("Resolution", entry.Resolution ?? string.Empty);
                    writer.WriteEndElement();
                }
                foreach (string stLibrary in _blacklist.GetEntries())
                {
                    writer.WriteStartElement("Blacklisted");
                    writer.WriteAttributeString("Library", stLibrary);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>A placeholder and the library it resolves to.</summary>
        private class LibraryProfileEntry : ILibraryProfileEntry
        {
            internal LibraryProfileEntry(string stPlaceholderName, string stResolution)
            {
                PlaceholderName = stPlaceholderName;
                Resolution = stResolution;
            }

            public string PlaceholderName { get; }

            public string Resolution { get; }
        }

        /// <summary>The display names of the libraries that must not be installed (compared without regard to case).</summary>
        private class LibraryBlacklist : ILibraryBlacklist
        {
            private string[] _entries = new string[0];

            internal void Set(IEnumerable<string> entries)
            {
                _entries = entries.ToArray();
            }

            public bool Contains(string stDisplayName)
            {
                return _entries.Contains(stDisplayName, StringComparer.OrdinalIgnoreCase);
            }

            public string[] GetEntries()
            {
                return (string[])_entries.Clone();
            }
        }
    }
}
