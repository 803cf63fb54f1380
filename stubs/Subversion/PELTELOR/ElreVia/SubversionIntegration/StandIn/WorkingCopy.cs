// Stand-in of the Subversion client library (type WorkingCopy): a plain replacement so the parts compile and run; not the real library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>
    /// The working copy of a project: a folder beside the project file ("&lt;name&gt;.svnwc") holding wc.xml (the
    /// repository URL of the project, its revision and one entry per versioned object), the base copies of the objects
    /// (pristine/&lt;guid&gt;.svnobj) and the working files (&lt;guid&gt;/svnobj), which mirror the project's objects.
    /// </summary>
    public class WorkingCopy
    {
        const string FILE = "wc.xml";

        WorkingCopy(string stRoot)
        {
            Root = stRoot;
        }

        public string Root { get; }

        /// <summary>The repository URL of the project.</summary>
        public Uri Url { get; set; }

        /// <summary>The revision the project was last checked out, updated or switched to.</summary>
        public long Revision { get; set; }

        /// <summary>Names this working copy as the owner of repository locks.</summary>
        public string Id { get; private set; }

        public Dictionary<Guid, WorkingCopyEntry> Entries { get; } = new Dictionary<Guid, WorkingCopyEntry>();

        /// <summary>The folder of the working copy of the project file.</summary>
        public static string RootFor(string stProjectPath)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(stProjectPath)), Path.GetFileNameWithoutExtension(stProjectPath) + ".svnwc");
        }

        public static bool Exists(string stProjectPath)
        {
            return !string.IsNullOrEmpty(stProjectPath) && File.Exists(Path.Combine(RootFor(stProjectPath), FILE));
        }

        public static WorkingCopy Create(string stProjectPath, Uri url, long nRevision)
        {
            string stRoot = RootFor(stProjectPath);
            if (Directory.Exists(stRoot))
                Directory.Delete(stRoot, true);
            Directory.CreateDirectory(Path.Combine(stRoot, "pristine"));
            var wc = new WorkingCopy(stRoot) { Url = url, Revision = nRevision, Id = Guid.NewGuid().ToString() };
            wc.Save();
            return wc;
        }

        /// <summary>The working copy of the project file, or null if it has none.</summary>
        public static WorkingCopy Load(string stProjectPath)
        {
            if (!Exists(stProjectPath))
                return null;
            var wc = new WorkingCopy(RootFor(stProjectPath));
            XElement root = XElement.Load(Path.Combine(wc.Root, FILE));
            wc.Url = new Uri((string)root.Attribute("url"));
            wc.Revision = (long)root.Attribute("revision");
            wc.Id = (string)root.Attribute("id");
            foreach (XElement e in root.Elements("entry"))
            {
                var entry = new WorkingCopyEntry
                {
                    ObjectGuid = new Guid((string)e.Attribute("guid")),
                    Revision = (long)e.Attribute("revision"),
                    ScheduledForAddition = (bool?)e.Attribute("add") ?? false,
                    ChangeList = (string)e.Attribute("changelist"),
                    Conflicted = (bool?)e.Attribute("conflicted") ?? false,
                    Locked = (bool?)e.Attribute("locked") ?? false,
                };
                wc.Entries[entry.ObjectGuid] = entry;
            }
            return wc;
        }

        public void Save()
        {
            new XElement("wc",
                new XAttribute("url", Url.AbsoluteUri),
                new XAttribute("revision", Revision),
                new XAttribute("id", Id),
                Entries.Values.OrderBy(e => e.ObjectGuid).Select(e => new XElement("entry",
                    new XAttribute("guid", e.ObjectGuid),
                    new XAttribute("revision", e.Revision),
                    e.ScheduledForAddition ? new XAttribute("add", true) : null,
                    e.ChangeList != null ? new XAttribute("changelist", e.ChangeList) : null,
                    e.Conflicted ? new XAttribute("conflicted", true) : null,
                    e.Locked ? new XAttribute("locked", true) : null)))
                .Save(Path.Combine(Root, FILE));
        }

        /// <summary>Drops the working copy (the project stays, without version control).</summary>
        public void Delete()
        {
            Directory.Delete(Root, true);
        }

        string PristineFile(Guid objectGuid) => Path.Combine(Root, "pristine", objectGuid.ToString() + ".svnobj");

        /// <summary>The path of the working file of the object.</summary>
        public string WorkingFile(Guid objectGuid) => Path.Combine(Root, objectGuid.ToString(), "svnobj");

        /// <summary>The base copy of the object, or null.</summary>
        public byte[] ReadPristine(Guid objectGuid)
        {
            string stFile = PristineFile(objectGuid);
            return File.Exists(stFile) ? File.ReadAllBytes(stFile) : null;
        }

        public void WritePristine(Guid objectGuid, byte[] data)
        {
            if (data == null)
            {
                File.Delete(PristineFile(objectGuid));
                return;
            }
            File.WriteAllBytes(PristineFile(objectGuid), data);
        }

        /// <summary>Writes (or with null removes) the working file of the object.</summary>
        public void WriteWorkingFile(Guid objectGuid, byte[] data)
        {
            string stFile = WorkingFile(objectGuid);
            if (data == null)
            {
                if (Directory.Exists(Path.GetDirectoryName(stFile)))
                    Directory.Delete(Path.GetDirectoryName(stFile), true);
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(stFile));
            File.WriteAllBytes(stFile, data);
        }

        /// <summary>The repository path of the object's data file below the project's path.</summary>
        public static string ObjectPath(string stProjectPath, Guid objectGuid)
        {
            return (stProjectPath.Length == 0 ? "" : stProjectPath + "/") + objectGuid.ToString() + "/svnobj";
        }

        /// <summary>The objects (guid and data) of a project's tree read from the repository.</summary>
        public static Dictionary<Guid, byte[]> ObjectsOf(Dictionary<string, byte[]> tree)
        {
            var result = new Dictionary<Guid, byte[]>();
            foreach (KeyValuePair<string, byte[]> file in tree)
            {
                string[] parts = file.Key.Split('/');
                Guid guid;
                if (parts.Length == 2 && parts[1] == "svnobj" && Guid.TryParse(parts[0], out guid))
                    result[guid] = file.Value;
            }
            return result;
        }
    }
}
