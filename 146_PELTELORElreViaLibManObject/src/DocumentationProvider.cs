/*
 * Finds, generates and indexes per-library documentation on disk, and maps project objects to
 * documentation files. Lookups go through TryGetLibraryDocumentation, which resolves the library
 * folder under RepositoryLocation (company, title, version, culture). It reads manifest.json
 * through Index into static caches keyed by project handle plus a dotted node path, then returns
 * the entry for the requested object. GetLibraryDocumentation adds generation: CreateDocumentation
 * exports the project to JSON, runs an external tool that packs the result into a zip archive, and
 * Unzip extracts it into the Default culture folder before Index runs again. The tool's stderr is
 * turned by ShowResults into messages tied to project objects, and because the caches are static
 * every instance shares them.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.Serialization.Json;


namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Implements both documentation-provider interfaces over static caches, so separate instances
    /// see the same indexed URIs, generated projects and manifest versions.
    /// </summary>
    public class DocumentationProvider : ILibraryDocumentationProvider2, ILibraryDocumentationProvider
    {
        /// <summary>
        /// Name of the culture folder that generation always writes into, and the fallback when no
        /// folder exists for the current culture.
        /// </summary>
        public static readonly string DEFAULT_CULTURE = @"Default";

        /// <summary>
        /// Manifest read from a culture folder; its inventory labels map dotted node paths to file
        /// locations, and its header or library section carries a version.
        /// </summary>
        public static readonly string MANIFEST_FILENAME = @"manifest.json";
        /// <summary>
        /// Marker file that ShowResults looks for while walking up from a reported path, to find
        /// the root of an extracted documentation tree.
        /// </summary>
        public static readonly string FRAME_FILENAME = @"frame.json";

        static byte[] s_buffer = new byte[4096];

        /// <summary>
        /// contains library URI (in culture specific folder) which have been opened, keyed by display name, node guid and culture
        /// </summary>
        static Dictionary<string, System.Uri> s_ShownUris = new Dictionary<string, System.Uri>();

        /// <summary>
        /// contains URIs, keyed by project handle and node path
        /// </summary>
        static Dictionary<string, string> s_CollectedUris = new Dictionary<string, string>();

        /// <summary>
        /// Project handles whose documentation was generated successfully in this process; a hit
        /// makes TryGetLibraryDocumentation report a manifest without reading one.
        /// </summary>
        static LList<int> s_docCreated = new LList<int>();

        /// <summary>
        /// Documentation version parsed from each library's manifest, keyed by display name; also
        /// used as the "newest available" version returned to callers.
        /// </summary>
        static Dictionary<string, Version> s_LibVersions = new Dictionary<string, Version>();

        /// <summary>
        /// Cache for RepositoryLocation; it stays null until the first read of that property
        /// resolves it.
        /// </summary>
        static string s_stRepositoryLocation = null;

        /// <summary>
        /// Raised by GetLibraryDocumentation_Generate once generation ends normally, with a status
        /// of Created or Failed; it is not raised when generation throws.
        /// </summary>
        public event EventHandler<LibraryDocumentationEventArgs> DocumentationCreated;

        internal virtual void OnDocumentationCreated(LibraryDocumentationEventArgs e)
        {
            if (DocumentationCreated != null)
            {
                this.DocumentationCreated(this, e);
            }
        }

        /// <summary>
        /// Plain concatenation with no separator, e.g. "MyLib" + a GUID + "de" gives
        /// "MyLib&lt;guid&gt;de"; used as the key of s_ShownUris.
        /// </summary>
        string GetObjectKey(string stDisplayName, Guid objectGuid, string stCulturePath)
        {
            return stDisplayName + objectGuid.ToString() + stCulturePath;
        }

        /// <summary>
        /// Resolves a documentation URI without generating anything. It checks s_ShownUris first,
        /// then picks a version folder (the library's own version or the newest one), indexes that
        /// folder's manifest if needed, and looks up the node path in s_CollectedUris.
        /// bManifestFound and versionNewestAvailable come from whatever cache entries exist
        /// afterwards.
        /// </summary>
        Uri TryGetLibraryDocumentation(string stDisplayName, Guid objectGuid, bool bSpecificVersion, out bool bManifestFound, out Version versionNewestAvailable)
        {
            string stLibraryRootPath = string.Empty;
            Uri uri = null;
            bManifestFound = false;
            versionNewestAvailable = null;

            // The key includes the current culture, so a URI cached for one UI culture is not
            // reused for another.
            string culturePath = Common.CulturePath;
            string sKey = GetObjectKey(stDisplayName, objectGuid, culturePath);

            // search in shown uris
            if (s_ShownUris.TryGetValue(sKey, out uri))
            {
                // A cached URI counts as a found manifest; the version comes from the same version
                // cache that Index fills.
                bManifestFound = true;
                s_LibVersions.TryGetValue(stDisplayName, out versionNewestAvailable);
                return uri; // uri of desired culture has been found in shown uris list -> return
            }

            int nProjectHandle;
            string stLibTitle;
            string stLibCompany;
            Version verLibVersion;

            // An empty path means the library was not found or has no usable folder name; the
            // method then skips to the version check and returns null.
            stLibraryRootPath = LibraryRootPath(stDisplayName, out nProjectHandle, out stLibTitle, out stLibCompany, out verLibVersion);

            if (!string.IsNullOrEmpty(stLibraryRootPath))
            {
                Version selectedVersion = null;
                bool specificFound = false;
                // Version folders are only probed when the library folder exists. When no matching
                // folder is found, stLibraryRootPath stays at library level and Index is not
                // attempted below.
                if (System.IO.Directory.Exists(stLibraryRootPath))
                {
                    if (bSpecificVersion)
                    {
                        selectedVersion = GetSpecificVersion(stLibraryRootPath, verLibVersion);
                    }
                    else
                    {
                        selectedVersion = GetNewestVersion(stLibraryRootPath);
                    }

                    if (selectedVersion != null)
                    {
                        specificFound = true;
                        stLibraryRootPath = System.IO.Path.Combine(stLibraryRootPath, selectedVersion.ToString());
                    }
                }

                // search in local uri lists
                if (s_docCreated.Contains(nProjectHandle))
                {
                    // A project whose documentation was generated in this process has already been
                    // indexed by GetLibraryDocumentation_Generate, so no manifest is read again
                    // here.
                    bManifestFound = true; // doc found in docCreated list
                }
                else if (specificFound && !Index(stLibraryRootPath, culturePath, stDisplayName, nProjectHandle))
                {
                    // Index is tried only when a version folder was selected; the culture manifest
                    // is read first and the Default one only if that fails, and both calls may add
                    // entries to s_CollectedUris.
                    Index(stLibraryRootPath, DEFAULT_CULTURE, stDisplayName, nProjectHandle); // maybe re-collect in default
                }

                // Builds the same key format that Index stores, e.g. handle 17 and a node path
                // ".fld-drives.motor" give "17.fld-drives.motor".
                string path = GetNodePath(nProjectHandle, objectGuid);
                string publicUri;
                // return public uri if found
                if (s_CollectedUris.TryGetValue(nProjectHandle.ToString() + path, out publicUri))
                {
                    // A found entry is also stored in s_ShownUris, so the next call for this
                    // object and culture returns at the first check.
                    uri = new Uri(publicUri);
                    s_ShownUris[sKey] = uri;
                    bManifestFound = true;
                }
            }

            // The manifest counts as found whenever any version is known for the display name,
            // even when no URI matched this object.
            if (s_LibVersions.TryGetValue(stDisplayName, out versionNewestAvailable))
            {
                bManifestFound = true;
            }

            return uri;
        }

        /// <summary>
        /// return Lib-documentation-URI if available
        /// create documentation if not available yet
        /// </summary>
        public System.Uri GetLibraryDocumentation(string stDisplayName, Guid objectGuid, bool bForceCreate, IProgressCallback progressCallback)
        {
            string stLibraryRootPath = string.Empty;

            int prjHandle;
            string title;
            string company;
            Version version;
            // Called here only to obtain the project handle, title, company and installed version
            // that generation needs.
            stLibraryRootPath = LibraryRootPath(stDisplayName, out prjHandle, out title, out company, out version);

            // Uses the overload that selects the newest version folder, so an existing
            // documentation of another version can satisfy the lookup when bForceCreate is false.
            System.Uri uri = TryGetLibraryDocumentation(stDisplayName, objectGuid, out _, out _);

            if (uri == null || bForceCreate)
            {
                // version comes from LibraryRootPath and is null when the library is not found.
                if (version == null)
                    return uri;
                // Generation always targets the folder of the installed library version,
                // regardless of which folder the lookup above used.
                stLibraryRootPath = System.IO.Path.Combine(stLibraryRootPath, version.ToString());
                
                if (bForceCreate)
                {
                    // remove manifest if forced to generate (release before update for example)
                    // manifest will be collected again after generation is done.
                    string manifest = System.IO.Path.Combine(stLibraryRootPath, DEFAULT_CULTURE, MANIFEST_FILENAME);
                    if (AuthFile.Exists(manifest))
                        AuthFile.Delete(manifest);

                    // Clears the caches for every library, not only this one, so all later lookups
                    // read manifests from disk again.
                    s_ShownUris.Clear();
                    s_docCreated.Clear();
                    s_CollectedUris.Clear();
                }

                // Generation runs only when the Default manifest cannot be read; after a forced
                // delete above this always triggers regeneration.
                if (!Index(stLibraryRootPath, DEFAULT_CULTURE, stDisplayName, prjHandle))
                {
                    DocCreationArguments dca = new DocCreationArguments(stLibraryRootPath, stDisplayName, company, title, version, prjHandle, progressCallback, DocumentationCreationStatus.Creating);
                    GetLibraryDocumentation_Generate(dca);
                }

                // The key is built with the Default culture here, whereas
                // TryGetLibraryDocumentation builds it with the current culture.
                string sKey = GetObjectKey(stDisplayName, objectGuid, DEFAULT_CULTURE);

                string projectShownUri;

                string path = GetNodePath(prjHandle, objectGuid);

                // search in collected uris for the node
                if (s_CollectedUris.TryGetValue(prjHandle.ToString() + path, out projectShownUri))
                {
                    // Generation or indexing fills s_CollectedUris; if the object has no label in
                    // the manifest, uri keeps the value from the lookup, which may be null.
                    uri = new Uri(projectShownUri);
                    s_ShownUris[sKey] = uri;
                }
            }

            return uri;
        }

        /// <summary>
        /// Runs CreateDocumentation and, on success, marks the project as generated and indexes the
        /// Default manifest so later lookups find the new files. Any exception reports failure to
        /// the progress callback and is rethrown without raising DocumentationCreated.
        /// </summary>
        private void GetLibraryDocumentation_Generate(DocCreationArguments dca)
        {
            try
            {
                if (CreateDocumentation(dca))
                    dca.Status = DocumentationCreationStatus.Created;
                else
                    dca.Status = DocumentationCreationStatus.Failed;

                if (dca.Status == DocumentationCreationStatus.Created)
                {
                    s_docCreated.Add(dca.ProjectHandle);
                    Index(dca.LibraryRootPath, DocumentationProvider.DEFAULT_CULTURE, dca.DisplayName, dca.ProjectHandle);
                }
                LibraryDocumentationEventArgs args = new LibraryDocumentationEventArgs(dca.Status, @"Documentation result");
                OnDocumentationCreated(args);
            }
            catch
            {
                dca.ProgressCallback?.NextTask(Strings.ProgressDocFailed, -1, string.Empty);
                throw;
            }
        }

        /// <summary>
        /// fills lists containing all located (created) library documentations uris
        /// returns true if manifest could be collected
        /// </summary>
        bool Index(string stLibraryRootPath, string stCulture, string stDisplayName, int nProjectHandle)
        {
            // Manifest location is <version folder>\<culture>\manifest.json.
            string stDocRootPath = System.IO.Path.Combine(stLibraryRootPath, stCulture);

            string stManifestPath = System.IO.Path.Combine(stDocRootPath, MANIFEST_FILENAME);

            if (AuthFile.Exists(stManifestPath))
            {
                LibDocManifest manifest = null;

                // Deserialization errors are swallowed, so a corrupt manifest behaves like a
                // missing one and the method returns false.
                string stManifest = AuthFile.ReadAllText(stManifestPath, Encoding.UTF8);
                try
                {
                    manifest = Newtonsoft.Json.JsonConvert.DeserializeObject<LibDocManifest>(stManifest);
                }
                catch { }

                if (manifest != null)
                {
                    string documentationVersion;
                    // An unparsable version string leaves any earlier cached version for this
                    // display name in place.
                    if (manifest.Library.TryGetValue("version", out documentationVersion))
                    {
                        Version libVersion = null;
                        bool bVersionParsed = Version.TryParse(documentationVersion, out libVersion);
                        if (bVersionParsed)
                        {
                            s_LibVersions[stDisplayName] = libVersion;
                        }
                    }

                    // Each label key is a dotted node path such as ".fld-drives.motor"; only
                    // entries with a "location" value are recorded.
                    foreach (var entry in manifest.Inventory.Label)
                    {
                        string locationValue;
                        bool locationFound = entry.Value.TryGetValue(@"location", out locationValue);
                        if (locationFound)
                        {
                            // Manifest locations use '/', e.g. "pou/motor.html" becomes
                            // "pou\motor.html" on Windows before being joined to the culture
                            // folder.
                            locationValue = locationValue.Replace('/', System.IO.Path.DirectorySeparatorChar);

                            string uri = System.IO.Path.Combine(stDocRootPath, locationValue);
                            // Later manifests overwrite earlier entries with the same handle and
                            // path, so the last indexed culture wins.
                            s_CollectedUris[nProjectHandle.ToString() + entry.Key] = uri;
                        }
                    }

                    // True means the manifest was parsed, even if it contained no labels.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determine the location where the library-documentation can be located.
        /// </summary>
        /// <param name="stDisplayName">Display name of the library ( = PLC configuration name)</param>
        /// <param name="nProjectHandle">The project handle of the library, -1 if the library is not installed into the current profile </param>
        public string LibraryRootPath(string stDisplayName, out int nProjectHandle, out string stLibTitle, out string stLibCompany, out Version verLibVersion)
        {
            // Looks the library up by display name in the managed library repositories; a miss
            // leaves every out value at its default and returns an empty path.
            var libraryManager = APEnvironment.ManagedLibraryMgr;
            var library = libraryManager.FindLibrary(stDisplayName, out IManagedLibraryRepository foundRepository);

            string stLibraryRootPath = string.Empty;
            stLibCompany = string.Empty;
            stLibTitle = string.Empty;
            verLibVersion = null;
            nProjectHandle = -1;

            if (library != null)
            {
                var filePath = libraryManager.GetFilePath(library);

                var projects = APEnvironment.Engine.Projects;
                // The project handle is only set when a project is open for the library file;
                // otherwise it stays -1.
                var project = projects.GetProjectByPath(filePath);

                stLibCompany = library.Company;
                stLibTitle = library.Title;
                verLibVersion = library.Version;
                if (project != null)
                {
                    nProjectHandle = project.Handle;
                }
                // No version is passed, so the result is <repository>\<company>\<title>; callers
                // append the version folder themselves.
                string stLibFolder = GetLibFolder(stLibCompany, stLibTitle, null);
                if (!string.IsNullOrEmpty(stLibFolder))
                {
                    stLibraryRootPath = System.IO.Path.Combine(RepositoryLocation, stLibFolder);
                }
            }

            return stLibraryRootPath;

        }


        /// <summary>
        /// Guid.Empty maps to the "index" key, the same key ShowResults uses for the project info
        /// object.
        /// </summary>
        private string GetNodePath(int nProjectHandle, Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
            {
                return @"index";
            }

            IPSNode psNode = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle).FindNode(objectGuid, true);
            return GetPSNodePath(psNode);
        }

        /// <summary>
        /// Lowercases the name, prefixes folders with "fld-" and turns ':' into '.', e.g. folder
        /// "Drives" gives ".fld-drives" and object "Ax:Motor" gives ".ax.motor".
        /// </summary>
        private string GetNodeName(IPSNode psNode)
        {
            string path = psNode.GetName(false).ToLowerInvariant();
            if (psNode.IsFolder)
            {
                path = "fld-" + path;
            }          
            return ("." + path).Replace(":",".");
        }


        /// <summary>
        /// Builds the path from the node up through every ancestor, prepending each name. Object
        /// "Motor" in folder "Drives" gives ".fld-drives.motor", and a null node gives an empty
        /// string.
        /// </summary>
        private string GetPSNodePath(IPSNode psNode)
        {
            string path = string.Empty;
            if (psNode != null)
            {
                IPSNode folder;
                if (psNode.IsFolder)
                {
                    folder = psNode;
                }
                else
                {
                    folder = psNode.ParentNode;
                    path = GetNodeName(psNode);
                }
                for (; folder != null; folder = folder.ParentNode)
                {
                    path = GetNodeName(folder) + path;
                }
            }
            return path;
        }

        /// <summary>
        /// Opens the archive file and delegates; the stream overload also closes the stream, and
        /// the finally here closes it again.
        /// </summary>
        internal static void Unzip(string sourceFile, string targetDir)
        {
            AuthFileStream fs = null;

            try
            {
                fs = AuthFile.Open(sourceFile, FileMode.Open);
                Unzip(fs, targetDir);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// Unzips the given stream to the targetDir, deleting any file or directory
        /// in targetDir. targetDir is created if it does not exist.
        /// </summary>
        /// <param name="stream">This Stream will be closed!</param>
        internal static void Unzip(Stream stream, string targetDir)
        {
            // Both arguments are checked before anything is deleted, so a null argument leaves
            // targetDir untouched.
            if (stream == null)
                throw new ArgumentNullException(@"AuthFileStream");
            if (targetDir == null)
                throw new ArgumentNullException(@"targetDir");

            try
            {
                // The whole target directory is removed first, so files from an earlier
                // extraction, including a previous manifest, are gone even if extraction then
                // fails.
                AbstractFileBasedManagedLibraryRepository.DeleteDirectory(targetDir);
                Extract(stream, targetDir); 
            }
            finally
            {
                if(stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Writes every archive entry under targetDir, creating folders as needed and copying each
        /// entry's last-write time onto the extracted file or folder.
        /// </summary>
        static void Extract(Stream stream, string targetDir)
        {
            byte[] buffer = new byte[1024768];
            // The archive reads from the caller's stream, which the caller closes afterwards.
            var archive = new ZipArchive(stream);
            foreach (var entry in archive.Entries)
            {
                if (!String.IsNullOrEmpty(entry.FullName))
                {
                    string stTarget;                
                    // Only an entry whose full name equals the special root-level name is
                    // extracted under a random name and renamed back after writing.
                    bool nameChanged = ChangeCorruptedName(entry.FullName, out stTarget);
                    
                    // Normalizes both slash kinds and strips leading separators, e.g.
                    // "/pou/a.html" becomes "pou\a.html" and is then joined to targetDir.
                    stTarget = stTarget.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
                    stTarget = stTarget.TrimStart(new char[]{Path.DirectorySeparatorChar});
                    stTarget = Path.Combine(targetDir, stTarget);
                    // prevent directory traversal out of the extraction root path
                    if (Path.GetFullPath(stTarget).StartsWith(Path.GetFullPath(targetDir)))
                    {
                        // An entry with an empty file name and a trailing separator is a folder
                        // entry; other empty-name entries fall through and are written as files.
                        if (string.IsNullOrEmpty(entry.Name))
                        {

                            // create directory:
                            if (entry.FullName.EndsWith(@"\") || entry.FullName.EndsWith(@"/"))
                            {
                                Directory.CreateDirectory(stTarget);
                                // Timestamps are set through the retry helper, because a freshly
                                // created folder may briefly reject the change.
                                ExecuteHaveMercy(() =>
                                {
                                    Directory.SetCreationTime(stTarget, entry.LastWriteTime.DateTime);
                                    Directory.SetLastWriteTime(stTarget, entry.LastWriteTime.DateTime);
                                    Directory.SetLastAccessTime(stTarget, entry.LastWriteTime.DateTime);
                                });
                                continue;
                            }
                        }

                        // create directory for this file:
                        Directory.CreateDirectory(Path.GetDirectoryName(stTarget));

                        // copy data to file:
                        using (Stream entryStream = AuthFile.Create(stTarget))
                        {
                            using (Stream unzippedEntryStream = entry.Open())
                            {
                                int len;
                                while ((len = unzippedEntryStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    entryStream.Write(buffer, 0, len);
                                }

                            }
                        }

                        ExecuteHaveMercy(() =>
                        {
                            AuthFile.SetCreationTime(stTarget, entry.LastWriteTime.DateTime);
                            AuthFile.SetLastWriteTime(stTarget, entry.LastWriteTime.DateTime);
                            AuthFile.SetLastAccessTime(stTarget, entry.LastWriteTime.DateTime);
                        });

                        // The rename target is always at the top of targetDir, matching
                        // ChangeCorruptedName, which only matches a root-level entry.
                        RestoreOldName(nameChanged, stTarget, Path.Combine(targetDir, "CodeMDecrypt.html"));

                    }
                }
            }
        }

        /// <summary>
        /// Changes the name of CodeMDecrypt.html, because it sometimes causes "Error 0x80070045 : UNKNOWN".
        /// </summary>
        /// <param name="realName">The path of the file which should be renamed. </param>
        /// <param name="newName">The new path of the file, blank is not renamed. </param>
        /// <returns>true if the name was changed. </returns>
        private static bool ChangeCorruptedName(string realName, out string newName)
        {
            // The comparison covers the whole entry path and ignores case, so "codemdecrypt.html"
            // matches while "sub/CodeMDecrypt.html" does not.
            if (string.Equals(realName, "CodeMDecrypt.html", StringComparison.InvariantCultureIgnoreCase))
            {
                newName = Path.GetRandomFileName();
                return true;
            }
            else
            {
                newName = realName;
                return false;
            }
        }

        /// <summary>
        /// Restores the old name for CodeMDecrypt.html. This does not affect the html anchor reference to CodeMDecrypt.html.
        /// </summary>
        private static void RestoreOldName(bool nameChanged, string newPath, string realPath)
        {
            if (nameChanged)
            {
                AuthFile.Move(newPath, realPath);
            }
        }


        /// <summary>
        /// Runs the action up to 10 times, sleeping 200 ms after each of the first 9 failures, so
        /// at most 1.8 s of waiting; the 10th failure is rethrown.
        /// </summary>
        static void ExecuteHaveMercy(Action action)
        {
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    action();
                }
                catch
                {
                    if (i == 9) throw;
                    Thread.Sleep(200);
                    continue;
                }
                break;
            }
        }


        /// <summary>
        /// Exports the project behind dca to JSON, runs the external tool to pack it, and extracts
        /// the package into the Default culture folder. Returns true only when the package file
        /// exists after the tool exits with code 0, and throws when the tool or exporter is
        /// unavailable or fails.
        /// </summary>
        internal bool CreateDocumentation(DocCreationArguments dca)
        {
            bool bReturn = false;

            string stRootDocPath = System.IO.Path.Combine(dca.LibraryRootPath, DEFAULT_CULTURE);

            
            // uses directory to persist manifest
            if (!System.IO.Directory.Exists(stRootDocPath))
                System.IO.Directory.CreateDirectory(stRootDocPath);

            string stLibFolder = GetLibFolder(dca.LibraryCompany, dca.LibraryTitle, dca.LibraryVersion);
            if(string.IsNullOrEmpty(stLibFolder))
            {
                return false;
            }

            stLibFolder = stLibFolder.Replace('\\', '_');
            stLibFolder = stLibFolder.Replace('/', '_');
            stLibFolder = stLibFolder.Replace('.', '_');
            string title = dca.LibraryTitle;

            // The title is used as a file name for the JSON and package files in the temp folder.
            foreach (char invalidChar in Path.GetInvalidPathChars())
            {
                title = title.Replace(invalidChar, '_');
            }

            NextTask(dca.ProgressCallback, Strings.ProgressDocExporting, -1, string.Empty);

            // Throws when no tool provider is installed; a provider whose executable file is
            // missing causes a different exception just below.
            string stDocExecPath = GetLibDocExecutablePath();
            if (!AuthFile.Exists(stDocExecPath))
            {
                throw new DocumentationScriptingNotAvailableException(stDocExecPath);
            }

            //DocExport
            IJSONDocExport docProvider = APEnvironment.JSONDocExporterOrNull;
            if (docProvider == null)
                throw new DocumentationExportNotAvailableException();

            string stSourceDir = APEnvironment.Engine.TemporaryFileService.GetTempFolder(stLibFolder);

            string jsonPath = System.IO.Path.Combine(stSourceDir, title + ".json");

            string result = string.Empty;
            try
            {
                // Any exporter exception is replaced by a generic export failure, so the original
                // exception is not passed on.
                result = docProvider.Export(dca.ProjectHandle, stSourceDir, Formatting.Indented);
            }
            catch
            {
                throw new DocumentationExportFailedException(string.Format(Strings.DocExportFailed));
            }

            // An empty export result skips the tool and returns false without reporting any
            // messages.
            if (!string.IsNullOrEmpty(result))
            {
                // Generate document
                using (AuthFileStream fs = AuthFile.OpenWrite(jsonPath))
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(result);
                }

                NextTask(dca.ProgressCallback, Strings.ProgressDocCreating, -1, string.Empty);

                string stFile = System.IO.Path.Combine(stSourceDir, title + ".lmd");
                string args = String.Format(@"make ""{0}"" ""{1}""", jsonPath, stFile);

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.Arguments = args;
                startInfo.FileName = stDocExecPath;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardError = true;
                string stResult = string.Empty;

                // Stderr is read to the end before waiting, so the tool cannot block on a full
                // pipe while this thread waits for it to exit.
                using (Process doc = Process.Start(startInfo))
                {
                    stResult = doc.StandardError.ReadToEnd();
                    doc.WaitForExit();

                    int nResult = doc.ExitCode;
                    if (nResult != 0)
                    {
                        throw new DocumentationExportFailedException(string.Format(Strings.DocScriptingErrorCode, nResult));
                    }
                }

                if (AuthFile.Exists(stFile))
                {
                    NextTask(dca.ProgressCallback, Strings.ProgressDocExtracting, -1, string.Empty);

                    // Extraction first deletes the Default folder, replacing any earlier
                    // documentation of this version.
                    Unzip(stFile, stRootDocPath);

                    bReturn = true;
                }

                // Runs whenever the export produced content, even if no package file was created,
                // so tool warnings and errors still reach the user.
                ShowLibDocResults(stResult, dca.ProjectHandle, stRootDocPath);
            }

            return bReturn;
        }

        /// <summary>
        /// Builds a package for an arbitrary project into a fresh GUID-named temp folder and
        /// returns the package path, or null when the export is empty or no package was produced.
        /// Unlike the other overload it does not install the package.
        /// </summary>
        internal string CreateDocumentation(int nProjectHandle, IProgressCallback callback)
        {
            NextTask(callback, Strings.ProgressDocExporting, -1, string.Empty);

            IJSONDocExport docProvider = APEnvironment.JSONDocExporterOrNull;
            if (docProvider == null)
                throw new DocumentationExportNotAvailableException();

            Guid exportGuid = Guid.NewGuid();
            string strFolderName = string.Format("doc_{0}", exportGuid.ToString());
            string stSourceDir = APEnvironment.Engine.TemporaryFileService.GetTempFolder(strFolderName);

            string result = string.Empty;
            try
            {
                result = docProvider.Export(nProjectHandle, stSourceDir, Formatting.Indented);
            }
            catch
            {
                throw new DocumentationExportFailedException(string.Format(Strings.DocExportFailed));
            }
            if (!string.IsNullOrEmpty(result))
            {
                string jsonPath = Path.Combine(stSourceDir, "doc.json");

                using (AuthFileStream fs = AuthFile.OpenWrite(jsonPath))
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(result);
                }

                NextTask(callback, Strings.ProgressDocCreating, -1, string.Empty);

                string stDocExecPath = GetLibDocExecutablePath();
                if (!AuthFile.Exists(stDocExecPath))
                {
                    throw new DocumentationScriptingNotAvailableException(stDocExecPath);
                }

                string stFile = Path.Combine(stSourceDir, "doc" + ".lmd");
                string args = String.Format(@"make ""{0}"" ""{1}""", jsonPath, stFile);

                // Removes a package left from an earlier run, so the existence check after the
                // tool only sees a file created by this run.
                if (AuthFile.Exists(stFile))
                {
                    AuthFile.Delete(stFile);
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.Arguments = args;
                startInfo.FileName = stDocExecPath;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardError = true;
                string stResult = string.Empty;

                using (Process doc = Process.Start(startInfo))
                {
                    stResult = doc.StandardError.ReadToEnd();

                    doc.WaitForExit();
                    int nResult = doc.ExitCode;

                    if (nResult != 0)
                    {
                        throw new DocumentationExportFailedException(string.Format(Strings.DocScriptingErrorCode, nResult));
                    }
                }

                if (AuthFile.Exists(stFile))
                {
                    // The package is extracted to a second temp folder only when the tool wrote to
                    // stderr, because ShowResults needs the manifest and files to map those
                    // messages to objects.
                    if(!string.IsNullOrEmpty(stResult))
                    {
                        // Unzip package
                        NextTask(callback, Strings.ProgressDocExtracting, -1, string.Empty);

                        string strUnzipFolderName = string.Format("doc_unzip_{0}", exportGuid.ToString());
                        string pathUnzipped = APEnvironment.Engine.TemporaryFileService.GetTempFolder(strUnzipFolderName);

                        DocumentationProvider.Unzip(stFile, pathUnzipped);

                        // Show results
                        ShowLibDocResults(stResult, nProjectHandle, pathUnzipped);
                    }
                    return stFile;
                }
            }

            return null;
        }

        /// <summary>
        /// Progress updates are sent to the primary thread; a null callback means no progress is
        /// reported.
        /// </summary>
        void NextTask(IProgressCallback callback, string stTask, int nItemsTotal, string stItemsUnit)
        {
            if (callback != null)
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new ProgressCallbackNextTaskDelegate(ProgressCallbackNextTask), new object[] { callback, stTask, nItemsTotal, stItemsUnit }, true);
            }
        }

        void ProgressCallbackNextTask(IProgressCallback callback, string stTask, int nItemsTotal, string stItemsUnit)
        {
            callback.NextTask(stTask, nItemsTotal, stItemsUnit);
        }

        /// <summary>
        /// With the "noUI" command-line switch, messages go straight to the console from this
        /// thread; otherwise ShowResults runs on the primary thread so message storage is updated
        /// there.
        /// </summary>
        void ShowLibDocResults(string stResult, int nProjectHandle, string stLibDocPath)
        {
            bool bNoUI = false;
            bool bNoUISpecified = new CommandLine().ContainsSwitch("noUI");
            if (bNoUISpecified)
            {
                bNoUI = true;
                ShowResults(stResult, nProjectHandle, stLibDocPath, bNoUI);
            }
            else
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new ShowLibDocResultsDelegate(ShowResults), new object[] { stResult, nProjectHandle, stLibDocPath, bNoUI }, true);
            }

        }

        /// <summary>
        /// Clears earlier documentation messages, then either reports success or turns each WARNING
        /// or ERROR line of the tool output into a message. Each reported file path is mapped back
        /// to a project object through the manifest mapping and the project structure.
        /// </summary>
        void ShowResults(string stResult, int nProjectHandle, string stLibDocPath, bool bNoUI)
        {
            APEnvironment.MessageStorage.ClearMessages(s_libDocMessageCategory);

            if (string.IsNullOrEmpty(stResult))
            {
                // no error messages
                if (bNoUI)
                    Console.WriteLine(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"DocScriptingMessageCreatedOK"));
                else
                    APEnvironment.MessageStorage.AddMessage(s_libDocMessageCategory,
                        new LibDocMessage(nProjectHandle, Guid.Empty, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"DocScriptingMessageCreatedOK"), Severity.Information));

                return;
            }


            const string Warn = @": WARNING: ";
            const string Error = @": ERROR: ";

            // stLibDocPath is a culture folder or unzip folder, so the manifest sits directly
            // inside it.
            string manifestPath = System.IO.Path.Combine(stLibDocPath, DocumentationProvider.MANIFEST_FILENAME);
            Dictionary<string, string> mapping = null;
            Version version = null;

            if (AuthFile.Exists(manifestPath))
            {
                LibDocManifest manifest = null;
                string stManifest = AuthFile.ReadAllText(manifestPath, Encoding.UTF8);
                try
                {
                    manifest = Newtonsoft.Json.JsonConvert.DeserializeObject<LibDocManifest>(stManifest);
                }
                catch { }

                if (manifest != null)
                {
                    mapping = manifest.Mapping;
                    string documentationVersion;
                    // This version comes from the manifest header, not the library section that
                    // Index reads, and selects the path mapping scheme below.
                    if (manifest.Header.TryGetValue(@"version", out documentationVersion))
                    {
                        Version.TryParse(documentationVersion, out version);
                    }
                }
            }

            // Builds keys from node names joined by the directory separator with spaces turned
            // into '-', e.g. "My Folder" > "Motor" gives "My-Folder\Motor".
            IPSNode[] nodes = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle).GetAllNodes();
            Dictionary<string, Guid> objectNames = new Dictionary<string, Guid>();
            foreach (IPSNode node in nodes)
            {
                var pathList = new List<string>();
                for (IPSNode psFolder = node; psFolder != null; psFolder = psFolder.ParentNode)
                {
                    string transformedName = psFolder.GetName(false);
                    transformedName = transformedName.Replace(' ', '-');
                    pathList.Add(transformedName);
                }
                pathList.Reverse();
                string stFullObjectPath = string.Join(Path.DirectorySeparatorChar.ToString(), pathList.ToArray());
                objectNames[stFullObjectPath] = node.ObjectGuid;
            }

            // special key for project info object
            objectNames["index"] = Common.GUID_PROJECTINFOOBJECT;

            string stRootDirectory = null;
            bool bfirst = true;

            // A line like "C:\doc\pou\motor.html:12: WARNING: text" has path
            // "C:\doc\pou\motor.html:12" and text "text"; lines without either marker, or with it
            // at index 0, are skipped.
            foreach (string stLine in stResult.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                int nErrorIndex = -1;

                int nWarnIndex = stLine.IndexOf(Warn);
                // The error marker is only searched when no warning marker is present, so a line
                // containing both counts as a warning.
                if (nWarnIndex < 0)
                    nErrorIndex = stLine.IndexOf(Error);

                string strPath, strText;
                Severity severity;
                if (nErrorIndex > 0)
                {
                    severity = Severity.Error;
                    strPath = stLine.Substring(0, nErrorIndex);
                    strText = stLine.Substring(nErrorIndex + Error.Length);
                }
                else if (nWarnIndex > 0)
                {
                    severity = Severity.Warning;
                    strPath = stLine.Substring(0, nWarnIndex);
                    strText = stLine.Substring(nWarnIndex + Warn.Length);
                }
                else
                {
                    // ignore other lines
                    continue;
                }

                // Only the first matching line is used to find the root: starting at its folder,
                // parents are walked up until one contains frame.json. If none does, the root
                // stays null and no message is shown.
                if (bfirst)
                {
                    bfirst = false;
                    //initialize search for root directory relative paths
                    string stPossibleRoot = null;
                    try
                    {
                        stPossibleRoot = Path.GetDirectoryName(strPath);
                    }
                    catch { }
                    // particular library documentation folder: search folder containing 'frame.json'
                    if(!string.IsNullOrEmpty(stPossibleRoot) && Directory.Exists(stPossibleRoot))
                    {
                        while (stPossibleRoot != null)
                        {
                            if (AuthFile.Exists(System.IO.Path.Combine(stPossibleRoot, FRAME_FILENAME)))
                            {
                                stRootDirectory = stPossibleRoot;
                                break;
                            }
                            stPossibleRoot = System.IO.Path.GetDirectoryName(stPossibleRoot);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(stRootDirectory) && strPath.StartsWith(stRootDirectory))
                {
                    string remainingPathWithPrefix = strPath.Substring(stRootDirectory.Length + 1);
                    string[] paths = remainingPathWithPrefix.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    int line = -1;
                    if (paths.Length > 1)
                        int.TryParse(paths[1], out line);
                    remainingPathWithPrefix = paths[0];
                    string objectGuidText = string.Empty;
                    string stFullObjectPath = Path.GetFileNameWithoutExtension(remainingPathWithPrefix);
                    // Without a directory part or a mapping, the file name alone (e.g. "motor") is
                    // looked up as the object key.
                    if (remainingPathWithPrefix.IndexOf(Path.DirectorySeparatorChar) > 0 && mapping != null)
                    {
                        string directoryPart = Path.GetDirectoryName(remainingPathWithPrefix);
                        // new path mapping for documentation versions >= 0.0.0.6
                        if (version != null && version >= new Version(0, 0, 0, 6))
                        {
                            string stFullObjectPathNew = Path.Combine(directoryPart, stFullObjectPath);
                            // Newer manifests map object keys to file paths, so the mapping is
                            // searched in reverse. A miss sets objectGuidText to null, which drops
                            // the message, and an empty string makes the key below the mapped path
                            // alone.
                            stFullObjectPath = mapping.FirstOrDefault(entry => entry.Value == stFullObjectPathNew).Key;
                            if(stFullObjectPath == null)
                                objectGuidText = null;
                            else
                                objectGuidText = "";
                        }
                        // for documentation with version < 0.0.0.6, parts of the old mapping might exist
                        else if (mapping.TryGetValue(directoryPart, out objectGuidText))
                        {
                            // preamble removal for older documentations
                            objectGuidText = objectGuidText.Replace("pou-", "");
                        }
                    }

                    if (objectGuidText != null)
                    {
                        // An unknown key leaves guidNode as Guid.Empty, so the message is still
                        // added but not tied to an object.
                        string stFullObjectPathKey = Path.Combine(objectGuidText, stFullObjectPath);
                        Guid guidNode = Guid.Empty;
                        objectNames.TryGetValue(stFullObjectPathKey, out guidNode);
                        if (bNoUI)
                            Console.WriteLine(severity.ToString() + @": " + strText + " " + stFullObjectPathKey);
                        else
                            APEnvironment.MessageStorage.AddMessage(s_libDocMessageCategory,
                                new LibDocMessage(nProjectHandle, guidNode, strText, severity));
                    }
                }
            }
        }

        public static string GetLibFolder(string stCompany, string stTitle, Version version)
        {
            Debug.Assert(stTitle != null);

            if (stCompany == null || stCompany.Trim().Length == 0)
                stCompany = @"(General)";

            stCompany = stCompany.Trim();
            stTitle = stTitle.Trim();

            foreach (char invalidChar in Path.GetInvalidPathChars())
            {
                stTitle = stTitle.Replace(invalidChar, '_');
                stCompany = stCompany.Replace(invalidChar, '_');
            }

            if (version != null)
            {
                return System.IO.Path.Combine(stCompany, stTitle, version.ToString());
            }
            else
            {
                return System.IO.Path.Combine(stCompany, stTitle);
            }
        }

        /// <summary>
        /// Unlike LibraryRootPath, no library lookup is made; the folder is computed from the given
        /// values.
        /// </summary>
        public static string GetLibraryDocumentationRoot(string stLibTitle, string stLibCompany, Version libVersion)
        {
            string stLibFolder = GetLibFolder(stLibCompany, stLibTitle, libVersion);
            return System.IO.Path.Combine(RepositoryLocation, stLibFolder);
        }

        public Version GetNewestVersion(string stLibraryRootPath)
        {
            Debug.Assert(stLibraryRootPath != null);

            Version version = null;
            if (System.IO.Directory.Exists(stLibraryRootPath))
            {
                foreach (string dir in System.IO.Directory.GetDirectories(stLibraryRootPath, "*", System.IO.SearchOption.TopDirectoryOnly))
                {
                    string stVersion = System.IO.Path.GetFileName(dir);

                    Version newVersion = null;
                    if (Version.TryParse(stVersion, out newVersion))
                    {
                        if (version == null)
                        {
                            version = newVersion;
                        }
                        else if (newVersion > version)
                        {
                            version = newVersion;
                        }
                    }
                }
            }
            return version;
        }

        public Version GetSpecificVersion(string stLibraryRootPath, Version version)
        {
            Debug.Assert(stLibraryRootPath != null);
            Debug.Assert(version != null);

            string versionText = version.ToString();
            string path = System.IO.Path.Combine(stLibraryRootPath, versionText);
            if (System.IO.Directory.Exists(path))
            {
                return version;
            }
            return null;
        }

        /// <summary>
        /// Resolved once and cached: the "Library Documentation" entry from the profile section of
        /// RepositoryLocations.ini, or from its Default section. If that fails, a fixed subfolder
        /// of the common application data folder is used.
        /// </summary>
        public static string RepositoryLocation
        {
            get
            {
                if (s_stRepositoryLocation != null)
                    return s_stRepositoryLocation;
                try
                {
                    string stLocations = System.IO.Path.Combine(System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, @"Settings"), @"RepositoryLocations.ini");
                    if(AuthFile.Exists(stLocations))
                    {
                        IniFile locationsIni = new IniFile();
                        locationsIni.Load(stLocations);

                        IniSection section = locationsIni.ReadSection(APEnvironment.ProfileName);

                        if(section == null)
                        {
                            section = locationsIni.ReadSection(@"Default");
                        }

                        if (section != null)
                        {
                            IniSectionEntry destination = section.GetSectionEntry(@"Library Documentation");
                            if (destination != null)
                            {
                                s_stRepositoryLocation = destination.GetValue();
                            }
                        }
                    }
                }
                catch { }

                if (s_stRepositoryLocation == null)
                {
                    s_stRepositoryLocation = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), System.IO.Path.Combine("AP", "LibDoc"));
                }

                return s_stRepositoryLocation;
            }
        }

        /// <summary>
        /// try to find documentation for specific object and culture (if not in the specific one, current culture's documentation manifest will be found)
        /// </summary>
        public System.Uri TryGetLibraryDocumentation(string stDisplayName, Guid objectGuid, out bool bManifestFound, out Version version)
        {
            // Non-specific lookup: the newest version folder on disk is used.
            return TryGetLibraryDocumentation(stDisplayName, objectGuid, false, out bManifestFound, out version);
        }

        public System.Uri TryGetLibraryDocumentationSpecificVersion(string stDisplayName, Guid objectGuid, out bool bManifestFound)
        {
            Version version;
            // Specific lookup: only the folder of the installed library version is used, and the
            // version result is discarded.
            return TryGetLibraryDocumentation(stDisplayName, objectGuid, true, out bManifestFound, out version);
        }

        public string GetLibDocExecutablePath()
        {
            ILibDocProvider libdocProvider = APEnvironment.LibDocProviderOrNull;
            if (libdocProvider == null)
                throw new DocumentationScriptingNotInstalledException();

            return libdocProvider.ExecutablePath;
        }

        /// <summary>
        /// Returns the extensions declared in the manifest of the culture or Default folder of the
        /// installed version. Returns null when no such folder exists or the manifest has no
        /// extensions, and throws when the manifest cannot be parsed.
        /// </summary>
        public IDictionary<string, ILibDocExtension> GetExtensions(string stDisplayName)
        {
            string stRootLibPath = this.GetBasePath(stDisplayName);
            if (stRootLibPath != null)
            {
                string manifestPath = System.IO.Path.Combine(stRootLibPath, MANIFEST_FILENAME);
                LibDocManifest manifest = null;
                string stManifest = AuthFile.ReadAllText(manifestPath, Encoding.UTF8);
                try
                {
                    manifest = Newtonsoft.Json.JsonConvert.DeserializeObject<LibDocManifest>(stManifest);
                }
                catch
                {
                    throw new Exception(@"Error during reading documentation manifest");
                }

                if (manifest != null && manifest.Extensions != null)
                {
                    return manifest.Extensions.ToDictionary(kvp => kvp.Key, kvp => (ILibDocExtension)kvp.Value);
                }
            }

            return null;
        }

        public string GetBasePath(string stDisplayName)
        {
            if (stDisplayName == null)
                throw new ArgumentNullException(nameof(stDisplayName));

            int prjHandle;
            string title;
            string company;
            Version version;
            string path = LibraryRootPath(stDisplayName, out prjHandle, out title, out company, out version);

            if (!string.IsNullOrEmpty(path))
            {
                // A non-empty path implies the library was found, so version is set here.
                path = System.IO.Path.Combine(path, version.ToString());
                string culture = Common.CulturePath;
                string cultureSpePath = System.IO.Path.Combine(path, culture);
                // The current culture folder is preferred; Default is the fallback, and null is
                // returned when neither exists.
                if (System.IO.Directory.Exists(cultureSpePath))
                {
                    return cultureSpePath;
                }
                cultureSpePath = System.IO.Path.Combine(path, DocumentationProvider.DEFAULT_CULTURE);
                if (System.IO.Directory.Exists(cultureSpePath))
                {
                    return cultureSpePath;
                }
            }

            return null;
        }

        /// <summary>
        /// Shared category under which ShowResults clears and adds documentation messages.
        /// </summary>
        internal static readonly IMessageCategory s_libDocMessageCategory = new LibDocMessageCategory();
        private delegate void ProgressCallbackNextTaskDelegate(IProgressCallback callback, string stTask, int nItemsTotal, string stItemsUnit);
        private delegate void ShowLibDocResultsDelegate(string stResult, int nProjectHandle, string stLibDocPath, bool bNoUI);
    }
}
