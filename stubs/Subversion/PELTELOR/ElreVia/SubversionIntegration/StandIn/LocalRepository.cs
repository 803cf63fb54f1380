// Stand-in of the Subversion server (type LocalRepository): a plain replacement so the parts compile and run; not the real server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>
    /// A repository kept in a local folder and addressed by file:// URLs below it: the file "format" marks the root;
    /// revs/N/ holds the whole tree of revision N and revs/N.log its author, time, message and changed paths; locks/
    /// the locks of paths. Revision 0 is the empty tree. Paths inside the repository are '/'-separated.
    /// </summary>
    public class LocalRepository
    {
        const string FORMAT_FILE = "format";
        const string FORMAT = "elrevia-standin-svn-repository 1";

        LocalRepository(string stRoot)
        {
            Root = stRoot;
            RootUrl = new Uri(Path.GetFullPath(stRoot).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
        }

        public string Root { get; }

        /// <summary>The URL of the root (ending in '/').</summary>
        public Uri RootUrl { get; }

        public Guid Uuid => new Guid(File.ReadAllText(Path.Combine(Root, "uuid")).Trim());

        /// <summary>Makes an empty repository in the folder (as the server's administration tool does).</summary>
        public static LocalRepository Create(string stFolder)
        {
            if (File.Exists(Path.Combine(stFolder, FORMAT_FILE)))
                throw new SvnException(string.Format("There is a repository in {0} already.", stFolder));
            Directory.CreateDirectory(Path.Combine(stFolder, "revs", "0"));
            Directory.CreateDirectory(Path.Combine(stFolder, "locks"));
            File.WriteAllText(Path.Combine(stFolder, "uuid"), Guid.NewGuid().ToString());
            var repository = new LocalRepository(stFolder);
            repository.WriteLog(0, new RepositoryLogEntry(0, "", DateTime.UtcNow, "", new Dictionary<string, SvnChangeAction>()));
            File.WriteAllText(Path.Combine(stFolder, "head"), "0");
            File.WriteAllText(Path.Combine(stFolder, FORMAT_FILE), FORMAT);
            return repository;
        }

        /// <summary>The repository that holds the URL (a file:// URL at or below its root), and the path of the URL inside it.</summary>
        public static LocalRepository Open(Uri url, out string stPath)
        {
            if (url == null)
                throw new ArgumentNullException("url");
            if (!url.IsAbsoluteUri || !url.IsFile)
                throw new SvnException(string.Format("Unable to connect to a repository at URL '{0}': this build reaches file:// repositories only.", url));
            string stLocal = Path.GetFullPath(url.LocalPath).TrimEnd(Path.DirectorySeparatorChar);
            var rest = new List<string>();
            string stDir = stLocal;
            while (!string.IsNullOrEmpty(stDir))
            {
                if (File.Exists(Path.Combine(stDir, FORMAT_FILE)) && File.ReadAllText(Path.Combine(stDir, FORMAT_FILE)).Trim() == FORMAT)
                {
                    rest.Reverse();
                    stPath = string.Join("/", rest);
                    return new LocalRepository(stDir);
                }
                rest.Add(Path.GetFileName(stDir));
                stDir = Path.GetDirectoryName(stDir);
            }
            throw new SvnException(string.Format("Unable to connect to a repository at URL '{0}'.", url));
        }

        /// <summary>The URL of a path inside the repository.</summary>
        public Uri UrlOf(string stPath)
        {
            return new Uri(RootUrl, string.Join("/", stPath.Split('/').Where(s => s.Length > 0).Select(Uri.EscapeDataString)));
        }

        public long Head => long.Parse(File.ReadAllText(Path.Combine(Root, "head")).Trim(), CultureInfo.InvariantCulture);

        string RevisionFolder(long nRevision)
        {
            if (nRevision < 0 || nRevision > Head)
                throw new SvnException(string.Format("No such revision {0}.", nRevision));
            return Path.Combine(Root, "revs", nRevision.ToString(CultureInfo.InvariantCulture));
        }

        static string Local(string stFolder, string stPath)
        {
            return stPath.Length == 0 ? stFolder : Path.Combine(stFolder, stPath.Replace('/', Path.DirectorySeparatorChar));
        }

        public bool IsDirectory(string stPath, long nRevision)
        {
            return Directory.Exists(Local(RevisionFolder(nRevision), stPath));
        }

        public bool IsFile(string stPath, long nRevision)
        {
            return File.Exists(Local(RevisionFolder(nRevision), stPath));
        }

        /// <summary>The files below the folder at the revision, by their path relative to the folder (empty if there is no such folder).</summary>
        public Dictionary<string, byte[]> ReadTree(string stFolder, long nRevision)
        {
            string stLocal = Local(RevisionFolder(nRevision), stFolder);
            var result = new Dictionary<string, byte[]>();
            if (!Directory.Exists(stLocal))
                return result;
            foreach (string stFile in Directory.GetFiles(stLocal, "*", SearchOption.AllDirectories))
                result[stFile.Substring(stLocal.Length + 1).Replace(Path.DirectorySeparatorChar, '/')] = File.ReadAllBytes(stFile);
            return result;
        }

        /// <summary>The names of the entries directly in the folder at the revision.</summary>
        public IList<string> List(string stFolder, long nRevision)
        {
            string stLocal = Local(RevisionFolder(nRevision), stFolder);
            if (!Directory.Exists(stLocal))
                return new string[0];
            return Directory.GetFileSystemEntries(stLocal).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// Makes a new revision from the head: the folders are made, the files written (null: deleted, with the folder
        /// that held them when it is left empty); returns its number. Nothing to change makes no revision (-1).
        /// </summary>
        public long Commit(string stAuthor, string stMessage, IEnumerable<string> newFolders, IDictionary<string, byte[]> files)
        {
            newFolders = newFolders?.ToList() ?? new List<string>();
            if (!newFolders.Any() && (files == null || files.Count == 0))
                return -1;
            using (new FileStream(Path.Combine(Root, "write-lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
            {
                long nHead = Head, nNew = nHead + 1;
                string stNew = Path.Combine(Root, "revs", nNew.ToString(CultureInfo.InvariantCulture));
                if (Directory.Exists(stNew))
                    Directory.Delete(stNew, true);
                CopyFolder(RevisionFolder(nHead), stNew);
                var changes = new Dictionary<string, SvnChangeAction>();
                foreach (string stFolder in newFolders)
                {
                    string stLocal = Local(stNew, stFolder);
                    if (Directory.Exists(stLocal) || File.Exists(stLocal))
                        throw new SvnException(string.Format("Path '{0}' already exists.", stFolder));
                    Directory.CreateDirectory(stLocal);
                    changes["/" + stFolder] = SvnChangeAction.Add;
                }
                foreach (KeyValuePair<string, byte[]> file in files ?? new Dictionary<string, byte[]>())
                {
                    string stLocal = Local(stNew, file.Key);
                    if (file.Value == null)
                    {
                        if (File.Exists(stLocal))
                        {
                            File.Delete(stLocal);
                            changes["/" + file.Key] = SvnChangeAction.Delete;
                            string stParent = Path.GetDirectoryName(stLocal);
                            if (stParent.Length > stNew.Length && !Directory.EnumerateFileSystemEntries(stParent).Any())
                                Directory.Delete(stParent);
                        }
                        else if (Directory.Exists(stLocal))
                        {
                            Directory.Delete(stLocal, true);
                            changes["/" + file.Key] = SvnChangeAction.Delete;
                        }
                        continue;
                    }
                    bool bExists = File.Exists(stLocal);
                    Directory.CreateDirectory(Path.GetDirectoryName(stLocal));
                    File.WriteAllBytes(stLocal, file.Value);
                    changes["/" + file.Key] = bExists ? SvnChangeAction.Modify : SvnChangeAction.Add;
                }
                WriteLog(nNew, new RepositoryLogEntry(nNew, stAuthor, DateTime.UtcNow, stMessage ?? "", changes));
                File.WriteAllText(Path.Combine(Root, "head"), nNew.ToString(CultureInfo.InvariantCulture));
                return nNew;
            }
        }

        /// <summary>Copies the folder of the revision to a new path (a branch or tag) in a new revision.</summary>
        public long CopyFolder(string stFrom, long nRevision, string stTo, string stAuthor, string stMessage)
        {
            if (!IsDirectory(stFrom, nRevision))
                throw new SvnException(string.Format("Path '{0}' not found in revision {1}.", stFrom, nRevision));
            var files = ReadTree(stFrom, nRevision).ToDictionary(f => stTo + "/" + f.Key, f => f.Value);
            return Commit(stAuthor, stMessage, new[] { stTo }, files);
        }

        static void CopyFolder(string stFrom, string stTo)
        {
            Directory.CreateDirectory(stTo);
            foreach (string stDir in Directory.GetDirectories(stFrom))
                CopyFolder(stDir, Path.Combine(stTo, Path.GetFileName(stDir)));
            foreach (string stFile in Directory.GetFiles(stFrom))
                File.Copy(stFile, Path.Combine(stTo, Path.GetFileName(stFile)));
        }

        void WriteLog(long nRevision, RepositoryLogEntry entry)
        {
            new XElement("log",
                new XAttribute("author", entry.Author),
                new XAttribute("time", entry.Time.Ticks),
                new XElement("message", entry.Message),
                entry.ChangedPaths.Select(c => new XElement("path", new XAttribute("action", ((char)c.Value).ToString()), c.Key)))
                .Save(Path.Combine(Root, "revs", nRevision.ToString(CultureInfo.InvariantCulture) + ".log"));
        }

        public RepositoryLogEntry ReadLog(long nRevision)
        {
            RevisionFolder(nRevision);
            XElement log = XElement.Load(Path.Combine(Root, "revs", nRevision.ToString(CultureInfo.InvariantCulture) + ".log"));
            return new RepositoryLogEntry(nRevision, (string)log.Attribute("author"), new DateTime((long)log.Attribute("time"), DateTimeKind.Utc),
                (string)log.Element("message"), log.Elements("path").ToDictionary(p => p.Value, p => (SvnChangeAction)((string)p.Attribute("action"))[0]));
        }

        /// <summary>The revision that was the head at the time (0 before the first commit).</summary>
        public long RevisionAt(DateTime time)
        {
            DateTime utc = time.ToUniversalTime();
            long nResult = 0;
            for (long n = 1; n <= Head; n++)
            {
                if (ReadLog(n).Time > utc)
                    break;
                nResult = n;
            }
            return nResult;
        }

        /// <summary>The last revision up to the given one that changed the path or something below it.</summary>
        public long LastChanged(string stPath, long nRevision)
        {
            string stPrefix = "/" + stPath;
            for (long n = nRevision; n > 0; n--)
            {
                if (ReadLog(n).ChangedPaths.Keys.Any(p => p == stPrefix || p.StartsWith(stPrefix + "/", StringComparison.Ordinal) || stPrefix.StartsWith(p + "/", StringComparison.Ordinal)))
                    return n;
            }
            return 0;
        }

        string LockFile(string stPath)
        {
            return Path.Combine(Root, "locks", Uri.EscapeDataString(stPath));
        }

        /// <summary>The owner and comment of the lock on the path, or null.</summary>
        public Tuple<string, string> GetLock(string stPath)
        {
            string stFile = LockFile(stPath);
            if (!File.Exists(stFile))
                return null;
            string[] lines = File.ReadAllLines(stFile);
            return Tuple.Create(lines[0], string.Join("\n", lines.Skip(1)));
        }

        /// <summary>Locks the path for the owner; a lock of another owner is refused unless it is stolen.</summary>
        public void Lock(string stPath, string stOwner, string stComment, bool bSteal)
        {
            Tuple<string, string> existing = GetLock(stPath);
            if (existing != null && existing.Item1 != stOwner && !bSteal)
                throw new SvnException(string.Format("Path '{0}' is already locked by another working copy.", stPath));
            File.WriteAllText(LockFile(stPath), stOwner + "\n" + (stComment ?? ""));
        }

        /// <summary>Releases the owner's lock on the path; the lock of another owner is refused.</summary>
        public void Unlock(string stPath, string stOwner)
        {
            Tuple<string, string> existing = GetLock(stPath);
            if (existing == null)
                return;
            if (existing.Item1 != stOwner)
                throw new SvnException(string.Format("Path '{0}' is locked by another working copy.", stPath));
            File.Delete(LockFile(stPath));
        }
    }
}
