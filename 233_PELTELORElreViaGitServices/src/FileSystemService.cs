/*
 * Static helpers that validate paths for Git project storage and project files, pack a directory
 * tree into a ZIP archive and unpack it, copy and delete directories, and convert between paths
 * and file URIs. Each validation method returns one ValidationResult code. The checks run in a
 * fixed order and stop at the first failure, and exceptions raised during a check become Unknown.
 * The empty and existing storage-path checks first run the general storage check and add their own
 * directory probes only when it returns OK. ZIP creation collects entry paths by a recursive walk
 * and then streams each file into the archive. Extraction resolves each entry against the target
 * directory and aborts on any entry that falls outside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using PELTELOR.ElreVia.Objects;
using PELTELOR.ElreVia.Utilities;
using LongPath = PELTELOR.ElreVia.Utilities.LongPath;
using LongPathDirectory = PELTELOR.ElreVia.Utilities.LongPathDirectory;

namespace PELTELOR.ElreVia.Git.Services
{
    public static class FileSystemService
    {
        /// <summary>
        /// Name of the folder Git keeps repository data in: a storage path may not contain it as a
        /// segment, and an existing repository must have it directly beneath its root.
        /// </summary>
        private const string GIT_REPOSITORY_FOLDER = ".git";

        #region Validation

        /// <summary>
        /// Regex character class built from the platform's invalid path characters, escaped so none
        /// acts as a regex operator; IsMatch succeeds if any single such character appears anywhere
        /// in the input.
        /// </summary>
        private static readonly Regex CONTAINS_AN_INVALID_PATH_CHARACTER = new Regex($"[{Regex.Escape(new string(Path.GetInvalidPathChars()))}]");
        /// <summary>
        /// Same construction for file-name characters, which include the directory separator, so
        /// this pattern is applied only to single path segments, never to whole paths.
        /// </summary>
        private static readonly Regex CONTAINS_AN_INVALID_FILE_NAME_CHARACTER = new Regex($"[{Regex.Escape(new string(Path.GetInvalidFileNameChars()))}]");
        
        /// <summary>
        /// Codes returned by the validation methods; since each method stops at its first failing
        /// check, a path with several problems yields just one code.
        /// </summary>
        public enum ValidationResult
        {
            OK = 0,
            SyntaxError = 1,
            PathIncomplete = 2,
            PathNotRooted = 3,
            PathNotExisting = 4,
            FileAlreadyExisting = 5,
            DirectoryNotEmpty = 6,
            WrongFileExtension = 7,
            GitRepositoryFolder = 8,
            Unknown = 9,
            PathIsSubpath = 10,
            NoGitRepositoryFolder = 11,
            PathRootNotExisting = 12
        }

        public static class ProjectFileExtension
        {
            public const string PROJECT = ".project";
            public const string LIBRARY = ".library";
        }

        public static bool ContainsInvalidPathCharacters(string sPath)
        {
            return CONTAINS_AN_INVALID_PATH_CHARACTER.IsMatch(sPath);
        }
        public static bool ContainsInvalidFileNameCharacters(string fileName)
        {
            return CONTAINS_AN_INVALID_FILE_NAME_CHARACTER.IsMatch(fileName);
        }

        /// <summary>
        /// No existence check is made; constructing FileInfo only parses the path, and only the
        /// three listed exception types are caught, so any other exception from the constructor
        /// reaches the caller.
        /// </summary>
        public static bool IsValidPathFileInfo(string sPath)
        {
            FileInfo fileInfo = null;
            try
            {
                fileInfo = new FileInfo(sPath);
            }
            catch(ArgumentException) {}
            catch(PathTooLongException) {}
            catch(NotSupportedException) {}
            return null != fileInfo;
        }

        public static bool IsValidPath(string sPath)
        {
            // Null or empty input is rejected before the regex and FileInfo run, so neither helper
            // is called with null.
            return !string.IsNullOrEmpty(sPath) && !ContainsInvalidPathCharacters(sPath) && IsValidPathFileInfo(sPath);
        }
        /// <summary>
        /// Accepts a syntactically valid path that looks like a directory: after expansion to a
        /// full path, a trailing '\' or '/' is enough; otherwise the last segment must have no
        /// extension. Example: "C:\work\repo" gives true, "C:\work\repo.git" gives false because
        /// ".git" is read as an extension, and "C:\work\repo.git\" gives true.
        /// </summary>
        public static bool IsValidWorkingTreeDirectory(string sPath)
        {
            if (!IsValidPath(sPath))
            {
                return false;
            }

            var path = string.Empty;
            try
            {
                path = Path.GetFullPath(sPath);
            }
            catch { }
            
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            if (new[] { "\\", "/" }.Any(x => path.EndsWith(x)))
            {
                return true;
            }

            return string.IsNullOrWhiteSpace(Path.GetExtension(path));
        }
        /// <summary>
        /// Note: It is not checked if the path actually exists.
        /// </summary>
        public static bool IsValidPathRoot(string path)
        {
            // A root starting with a backslash, as a UNC share has, is accepted without a drive
            // lookup. Any other root is probed with DriveInfo, and only fixed, network, removable
            // and RAM drives pass, so CD-ROM, unknown and no-root-directory types return false, as
            // does any exception from DriveInfo.
            var pathRoot = Path.GetPathRoot(path);
            if (pathRoot.StartsWith(@"\"))
            {
                // Probably a (shared) network path
                return true;
            }
            try
            {
                DriveInfo driveInfo = new DriveInfo(pathRoot);
                return driveInfo.DriveType == DriveType.Fixed ||
                       driveInfo.DriveType == DriveType.Network ||
                       driveInfo.DriveType == DriveType.Removable ||
                       driveInfo.DriveType == DriveType.Ram;
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Every exception thrown by LongPath.CheckForInvalidPathChars, whatever its type, is
        /// converted into true.
        /// </summary>
        public static bool PathContainsInvalidPathChars(string path)
        {
            try
            {
                LongPath.CheckForInvalidPathChars(path);
                return false;
            }
            catch
            {
                return true;
            }
        }
        /// <summary>
        /// Compares whole segments with case-sensitive equality after splitting on both separators
        /// and dropping empty pieces, so "C:\a\.git\b" contains ".git" but "C:\a\.github" does not.
        /// </summary>
        public static bool PathContainsSpecificFolder(string path, string folder)
        {
            return path.Split(new[] {Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar}, StringSplitOptions.RemoveEmptyEntries)
                       .Contains(folder);
        }
        /// <summary>
        /// Both arguments must parse as absolute URIs; if either does not, the result is OK.
        /// Otherwise it walks up from path through each parent, comparing full names
        /// case-insensitively with the base. Example: path "C:\a\b\c" and base "C:\a" compare
        /// "C:\a\b\c", then "C:\a\b", then "C:\a", giving PathIsSubpath. A path equal to the base
        /// also matches, because the path itself is compared first.
        /// </summary>
        public static ValidationResult PathIsSubpathOf(string path, string baseDirectory)
        {
            var result = ValidationResult.OK;
            if (GetNormalizedLocalPath(path, out var normalizedPath) && GetNormalizedLocalPath(baseDirectory, out var normalizedBaseDirectory))
            {
                var dir = new DirectoryInfo(normalizedPath);
                var baseDir = new DirectoryInfo(normalizedBaseDirectory);
                while (dir.Parent != null)
                {
                    if (dir.FullName.Equals(baseDir.FullName, StringComparison.OrdinalIgnoreCase))
                    {
                        result = ValidationResult.PathIsSubpath;
                        break;
                    }

                    dir = dir.Parent;
                }
            }

            return result;
        }
        /// <summary>
        /// Order of checks: blank gives PathIncomplete, bad characters give SyntaxError, unrooted
        /// gives PathNotRooted, and an existing file at the path gives FileAlreadyExisting. After
        /// that, a path Uri cannot read as a file URI gives PathNotRooted, and long segments or
        /// invalid segment characters give SyntaxError. An unsupported drive gives
        /// PathRootNotExisting, and a ".git" segment gives GitRepositoryFolder. A directory that
        /// does not exist yet passes every check.
        /// </summary>
        public static ValidationResult IsValidGitProjectStoragePath(string gitProjectStoragePath)
        {
            // syntax check
            var result = ValidationResult.OK;
            try
            {
                if (string.IsNullOrWhiteSpace(gitProjectStoragePath))
                {
                    result = ValidationResult.PathIncomplete;
                }
                else if (PathContainsInvalidPathChars(gitProjectStoragePath))
                {
                    result = ValidationResult.SyntaxError;
                }
                else if (!LongPath.IsPathRooted(gitProjectStoragePath))
                {
                    result = ValidationResult.PathNotRooted;
                }
                else if (LongPathFile.Exists(gitProjectStoragePath))
                {
                    result = ValidationResult.FileAlreadyExisting;
                }
                else if (!IsValidRootedPath(gitProjectStoragePath))
                {
                    // Reached only for rooted paths; a rooted path that Uri cannot parse as an
                    // absolute file URI gets the same code as an unrooted one.
                    result = ValidationResult.PathNotRooted;
                }
                else if (ContainsTooLongFolderNames(gitProjectStoragePath) || ContainsInvalidCharacters(gitProjectStoragePath, false, false))
                {
                    // Both dot flags are false here, so a "." or ".." segment anywhere in the path
                    // makes it a SyntaxError, as does any segment of 256 or more characters.
                    result = ValidationResult.SyntaxError;
                }
                else if (!IsValidPathRoot(gitProjectStoragePath))
                {
                    result = ValidationResult.PathRootNotExisting;
                }
                else if (PathContainsSpecificFolder(gitProjectStoragePath, GIT_REPOSITORY_FOLDER))
                {
                    result = ValidationResult.GitRepositoryFolder;
                }
            }
            catch
            {
                // Any exception from the checks above is reported as Unknown instead of reaching
                // the caller.
                result = ValidationResult.Unknown;
            }

            return result;
        }
        /// <summary>
        /// Adds one check to the storage validation: if the directory already exists it must have
        /// no top-level entries. A directory that does not exist yet counts as empty and passes.
        /// </summary>
        public static ValidationResult IsValidEmptyGitProjectStoragePath(string gitProjectStoragePath)
        {
            var result = IsValidGitProjectStoragePath(gitProjectStoragePath);
            if (result == ValidationResult.OK)
            {
                try
                {
                    // not empty?
                    if (LongPathDirectory.Exists(gitProjectStoragePath) && LongPathDirectory.EnumerateFileSystemEntries(gitProjectStoragePath, null, SearchOption.TopDirectoryOnly).Any())
                    {
                        result = ValidationResult.DirectoryNotEmpty;
                    }
                }
                catch
                {
                    result = ValidationResult.Unknown;
                }
            }

            return result;
        }
        /// <summary>
        /// Adds to the storage validation that the directory exists and has a ".git" subfolder
        /// directly beneath it; only directory existence is probed, not the repository contents.
        /// </summary>
        public static ValidationResult IsValidExistingGitProjectStoragePath(string gitProjectStoragePath)
        {
            // syntax check
            var result = IsValidGitProjectStoragePath(gitProjectStoragePath);
            if (result == ValidationResult.OK)
            {
                try
                {
                    // existing Path?
                    if (!LongPathDirectory.Exists(gitProjectStoragePath))
                    {
                        result = ValidationResult.PathNotExisting;
                    }
                    // valid Repo?
                    else if (!LongPathDirectory.Exists(LongPath.Combine(gitProjectStoragePath, GIT_REPOSITORY_FOLDER)))
                    {
                        result = ValidationResult.NoGitRepositoryFolder;
                    }
                }
                catch
                {
                    result = ValidationResult.Unknown;
                }
            }

            return result;
        }
        #endregion

        #region Folder and Files
        /// <summary>
        /// Collects files depth-first: a directory's own files come first, then everything under
        /// each subdirectory. A directory appears as its own entry only when it holds nothing,
        /// since files imply the folders on their paths. Example: a directory holding "a.txt" and
        /// an empty subfolder "e" yields its "a.txt" path followed by the "e" path with '/'
        /// appended.
        /// </summary>
        private static LList<string> GetEntryList(string directoryPath)
        {
            var result = new LList<string>();
            var emptyDirectory = true;
            foreach (var file in LongPathDirectory.EnumerateFiles(directoryPath, null, SearchOption.TopDirectoryOnly))
            {
                result.Add(file);
                emptyDirectory = false;
            }
            foreach (var directory in LongPathDirectory.EnumerateDirectories(directoryPath, null, SearchOption.TopDirectoryOnly))
            {
                var entries = GetEntryList(directory);
                result.AddRange(entries);
                emptyDirectory = false;
            }

            if (emptyDirectory)
            {
                // ZIP entry MUST end with a directory separator if directory has no content
                result.Add(directoryPath + "/");
            }
            return result;
        }
        /// <summary>
        /// Returns true as soon as one character is above 127, outside 7-bit ASCII; the caller then
        /// sets IsUnicodeText on the entry, so plain ASCII names keep the default name encoding.
        /// </summary>
        private static bool NeedsUnicode(string text)
        {
            foreach (var c in text)
            {
                if (c > 127)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Removes the base directory and the separator after it, giving a name relative to the
        /// archive root; the separator is counted only when directoryPath does not already end in
        /// one. Example: base "C:\src" (6 characters) removes 7 from "C:\src\sub\f.txt", leaving
        /// "sub\f.txt"; base "C:\src\" (7 characters) removes the same 7. entryPath is expected to
        /// begin with directoryPath.
        /// </summary>
        private static string MakeEntryName(string directoryPath, string entryPath)
        {
            return entryPath.Remove(0, directoryPath.Length + (PathEndsWithDirectorySeparator(directoryPath) ? 0 : 1));
        }
        /// <summary>
        /// Both paths are validated and the whole entry list is built before the target file is
        /// opened with FileMode.Create, which creates or truncates it; the archive is then written
        /// in a single pass.
        /// </summary>
        public static void CreateZipArchive(string sPath, string sZipPath)
        {
            if (!IsValidPath(sPath) || !Directory.Exists(sPath))
            {
                throw new ArgumentException("sPath: '" + sPath + "' is not a valid path.");
            }
            if (!IsValidPath(sZipPath))
            {
                throw new ArgumentException("sZipPath: '" + sZipPath + "' is not a valid path.");
            }
            var fileList = GetEntryList(sPath);
            using (AuthFileStream fileStream = new AuthFileStream(sZipPath, FileMode.Create))
            {
                using (ZipOutputStream outputStream = new ZipOutputStream(fileStream))
                {
                    // Deflate level 5 on the 0 to 9 scale, a middle setting between speed and
                    // size.
                    outputStream.SetLevel(5);
                    // One 64 KiB buffer is reused for every file copied into the archive.
                    byte[] buffer = new byte[65536];
                    foreach (string filePath in fileList)
                    {
                        ZipEntry entry = new ZipEntry(MakeEntryName(sPath, filePath));
                        if (NeedsUnicode(entry.Name))
                        {
                            entry.IsUnicodeText = true;
                        }
                        outputStream.PutNextEntry(entry);
                        // Entries for empty directories, which end in a separator, get a header
                        // only; every other entry has its file's bytes copied in buffer-sized
                        // chunks until Read returns 0.
                        if (!filePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !filePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                        {
                            using (AuthFileStream reader = LongPathFile.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                int sourceBytes;
                                while ((sourceBytes = reader.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    outputStream.Write(buffer, 0, sourceBytes);
                                }
                            }
                        }
                    }

                    // Finish writes the central directory that closes the archive, so it must come
                    // after the last entry has been written.
                    outputStream.Finish();

                    outputStream.Flush();
                    outputStream.Close();
                }
            }
        }
        /// <summary>
        /// Extracts into a directory that must already exist. The target is expanded to a full path
        /// with a trailing separator, so the prefix test below cannot match a sibling such as
        /// "C:\out2" when the target is "C:\out".
        /// </summary>
        public static void ExtractZipArchive(string sZipPath, string sPath)
        {
            if (!IsValidPath(sPath) || !Directory.Exists(sPath))
            {
                throw new ArgumentException("sPath: '" + sPath + "' is not a valid path.");
            }
            if (!IsValidPath(sZipPath) || !AuthFile.Exists(sZipPath))
            {
                throw new ArgumentException("sZipPath: '" + sZipPath + "' is not a valid path.");
            }
            var fixedPath = PathAddDirectorySeparator(Path.GetFullPath(sPath));
            using (AuthFileStream fileStream = new AuthFileStream(sZipPath, FileMode.Open))
            {
                using (ZipInputStream inputStream = new ZipInputStream(fileStream))
                {
                    byte[] buffer = new byte[65536];
                    ZipEntry entry = inputStream.GetNextEntry();
                    while (entry != null)
                    {
                        string destPath = LongPath.Combine(fixedPath, entry.Name);
                        // GetFullPath resolves ".." segments before the containment test. Example:
                        // entry "../x.txt" into "C:\out\" becomes "C:\x.txt", which does not start
                        // with "C:\out\", so extraction stops with an IOException; entries already
                        // written stay on disk.
                        destPath = Path.GetFullPath(destPath);
                        if (!destPath.StartsWith(fixedPath, StringComparison.OrdinalIgnoreCase))
                        {
                            // Prevent malicious extraction by ZipSlip vulnerability.
                            throw new IOException(string.Format("Archive entry path '{0}' is out of target directory boundaries.", destPath));
                        }
                        // Creates the entry's parent folder before writing, so files in nested
                        // folders can be opened even when the archive has no separate directory
                        // entry for them.
                        LongPathDirectory.CreateDirectory(LongPath.GetDirectoryName(destPath));

                        // do not create empty files
                        if (!entry.IsDirectory && !destPath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !destPath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                        {
                            // FileMode.Create overwrites any existing file at the destination;
                            // reading from the ZIP stream returns 0 at the end of the current
                            // entry, which ends this loop.
                            using (AuthFileStream outputStream = LongPathFile.Open(destPath, FileMode.Create, FileAccess.Write, FileShare.None))
                            {
                                int sourceBytes;
                                while ((sourceBytes = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    outputStream.Write(buffer, 0, sourceBytes);
                                }
                            }
                        }

                        entry = inputStream.GetNextEntry();
                    }
                }
            }
        }
        /// <summary>
        /// Blank or whitespace input is ignored, and a relative path is resolved against the
        /// current working directory first; keepRootDir is forwarded together with three fixed true
        /// flags.
        /// </summary>
        public static void DeleteDirectoryRecursive(string sTargetDir, bool keepRootDir = false)
        {
            if (string.IsNullOrWhiteSpace(sTargetDir))
            {
                return;
            }

            if (!LongPath.IsPathRooted(sTargetDir))
            {
                sTargetDir = Path.GetFullPath(sTargetDir);
            }

            LongPathDirectory.Delete(sTargetDir, true, true, true, keepRootDir);
        }
        public static bool IsDirectoryEmpty(string sPath)
        {
            // Any() stops at the first entry, so the directory is not fully enumerated; a missing
            // directory makes the enumeration throw.
            return !Directory.EnumerateFileSystemEntries(sPath).Any();
        }

        #endregion

        #region OS-dependent file/directory information
        /// <summary>
        /// Replaces the alternate separator with the primary one; where both are '/', the string
        /// comes back unchanged.
        /// </summary>
        public static string UnifyPathSeparatorToWindows(string sPath)
        {
            return sPath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
        }
        /// <summary>
        /// Mirror of the method above; where both separators are '/', it changes nothing.
        /// </summary>
        public static string UnifyPathSeparatorToUnix(string sPath)
        {
            return sPath.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
        /// <summary>
        /// Creates every subdirectory first and then copies every file, mapping each path by
        /// replacing the source prefix with the destination prefix. Both roots are expanded and
        /// given a trailing separator so the prefixes match whole folder names. The result lists
        /// source and destination for each copied file in pairs; files skipped because they exist
        /// and overrideExistingFiles is false are not listed.
        /// </summary>
        public static LList<string> CopyDirectory(string sSourcePath, string sDestinationPath, bool overrideExistingFiles = true)
        {
            var copiedItemsPathList = new LList<string>();
            // Get the subdirectories for the specified directory.
            sSourcePath = PathAddDirectorySeparator(Path.GetFullPath(sSourcePath));
            sDestinationPath = PathAddDirectorySeparator(Path.GetFullPath(sDestinationPath));

            foreach (var sourceDirectoryPath in Directory.GetDirectories(sSourcePath, "*", SearchOption.AllDirectories))
            {
                var destinationDirectoryPath = sourceDirectoryPath.Replace(sSourcePath, sDestinationPath);
                if (!Directory.Exists(destinationDirectoryPath))
                {
                    Directory.CreateDirectory(destinationDirectoryPath);
                }
            }

            foreach (string sSourceFilePath in Directory.GetFiles(sSourcePath, "*", SearchOption.AllDirectories))
            {
                var destFilePath = sSourceFilePath.Replace(sSourcePath, sDestinationPath);
                if (overrideExistingFiles || !LongPathFile.Exists(destFilePath))
                {
                    AuthFile.Copy(sSourceFilePath, destFilePath, overrideExistingFiles);
                    copiedItemsPathList.Add(sSourceFilePath);
                    copiedItemsPathList.Add(destFilePath);
                }
            }
            return copiedItemsPathList;
        }
        /// <summary>
        /// Trims trailing whitespace and then appends a separator only if none ends the path, using
        /// the kind the path already contains: "C:/a/b" gets '/', while "C:\a\b" gets the primary
        /// separator.
        /// </summary>
        public static string PathAddDirectorySeparator(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            path = path.TrimEnd();

            if (PathEndsWithDirectorySeparator(path))
            {
                return path;
            }

            return path + GetDirectorySeparatorUsedInPath(path);
        }
        private static bool PathEndsWithDirectorySeparator(string path)
        {
            // Empty input returns false here, before path[path.Length - 1] could index -1.
            if (path.Length == 0)
            {
                return false;
            }

            var lastCharacter = path[path.Length - 1];
            return lastCharacter == Path.DirectorySeparatorChar
                    || lastCharacter == Path.AltDirectorySeparatorChar;
        }
        /// <summary>
        /// The alternate separator wins whenever it appears anywhere in the path, even if the
        /// primary one appears too.
        /// </summary>
        private static char GetDirectorySeparatorUsedInPath(string path)
        {
            if (path.Contains(Path.AltDirectorySeparatorChar))
            {
                return Path.AltDirectorySeparatorChar;
            }
            return Path.DirectorySeparatorChar;
        }
        #endregion

        #region Path Manipulation
        public static string MakeRelative(string path, string basePath)
        {
            /* MakeRelativeUri does not take the actual file system into account.
                * It just checks how the Uris could be combined.
                * Backslash (Windows directory separator) does not seem to be allowed in Uri.
                * Therefore make sure that only '/' (slash, unix directory separator) is used in the Uri.
                * */
            if (!basePath.EndsWith($"{Path.DirectorySeparatorChar}"))
            {
                // Without this trailing separator MakeRelativeUri treats the base's last segment
                // as a file name and drops it from the comparison.
                basePath += Path.DirectorySeparatorChar;
            }
            var folderUri = CreateFileUri(basePath);
            var fileUri = CreateFileUri(path);
            // Example: path "C:\a\b\c.txt" with base "C:\a\" gives "b/c.txt", which becomes
            // "b\c.txt"; unescaping turns sequences such as "%20" back into spaces.
            return Uri.UnescapeDataString(folderUri.MakeRelativeUri(fileUri).ToString().Replace('/', Path.DirectorySeparatorChar));
        }
        /// <summary>
        /// Keeps taking the parent until GetDirectoryName returns null or empty. "C:\a\b" goes to
        /// "C:\a", then "C:\", and stops there because the root has no parent; the relative "a\b\c"
        /// ends at "a".
        /// </summary>
        public static string GetRootFolder(string path)
        {
            while (true)
            {
                var temp = Path.GetDirectoryName(path);
                if (String.IsNullOrEmpty(temp))
                    break;
                path = temp;
            }
            return path;
        }

        #endregion

        #region PathSegment Usage

        /// <summary>
        /// Creates a new Uri. If the filePath is rooted the UriKind will be UriKind.Absolute otherwise relative.
        /// </summary>
        public static Uri CreateFileUri(string filePath)
        {
            var isRooted = LongPath.IsPathRooted(filePath);
            var uriKind = isRooted ? UriKind.Absolute : UriKind.Relative;
            if (isRooted && !filePath.StartsWith(Uri.UriSchemeFile, StringComparison.InvariantCultureIgnoreCase))
            {
                // Possibly a UNC path. Needs to be converted to a File-Uri with three slashes after the scheme (file:///)
                return new Uri(Uri.UriSchemeFile + Uri.SchemeDelimiter + filePath, uriKind);
            }
            return new Uri(filePath, uriKind);
        }

        /// <summary>
        /// A relative Uri throws InvalidOperationException on IsFile, so its original string is
        /// returned as is. An absolute non-file URI throws the ArgumentException out of this
        /// method, because only InvalidOperationException is caught.
        /// </summary>
        public static string GetFilePath(Uri uri)
        {
            string result = string.Empty;
            try
            {
                if (!uri.IsFile)
                {
                    throw new ArgumentException("Not a file URI", nameof(uri));
                }
                result = uri.LocalPath;
            }
            catch (InvalidOperationException) // no absolute path
            {
                result = uri.OriginalString;
            }
            return result;
        }

        public static string GetFileName(Uri uri)
        {
            try
            {
                // Any failure, including the ArgumentException for non-file URIs, falls back to
                // the URI's string form.
                return LongPath.GetFileName(GetFilePath(uri));
            }
            catch
            {
                return uri.ToString();
            }

        }
        public static bool GetNormalizedLocalPath(string path, out string normalizedPath)
        {
            var isValidPath = Uri.TryCreate(path, UriKind.RelativeOrAbsolute, out var testPath);
            if (!isValidPath || !testPath.IsAbsoluteUri)
            {
                normalizedPath = string.Empty;
                return false;
            }

            normalizedPath = testPath.LocalPath;
            return true;
        }
        public static string[] SplitPath(string path)
        {
            // Splits on both separator kinds and drops empty pieces from doubled, leading or
            // trailing separators, so "\a\\b\" gives ["a", "b"].
            return string.IsNullOrEmpty(path) ? new string[0] : path.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static string RemoveDriveOrNetworkShareFromPath(string path)
        {
            // Cuts off the root GetPathRoot reports: "C:\a\b" gives "a\b", and a relative path has
            // an empty root, so it is returned unchanged.
            return path.Substring(Path.GetPathRoot(path).Length);
        }
        /// <summary>
        /// The whole path is checked against invalid path characters first. The root is then
        /// removed so the colon in "C:" is not tested as a file-name character, and each remaining
        /// segment is checked on its own. The flags decide whether "." or ".." segments count as
        /// invalid.
        /// </summary>
        public static bool ContainsInvalidCharacters(string path, bool allowSingleDot = true, bool allowDoubleDot = true)
        {
            if (ContainsInvalidPathCharacters(path))
            {
                return true;
            }
            foreach (var pathElement in SplitPath(FileSystemService.RemoveDriveOrNetworkShareFromPath(path)))
            {
                if (ContainsInvalidFileNameCharacters(pathElement))
                {
                    return true;
                }
                if (!allowSingleDot && string.Equals(pathElement, "."))
                {
                    return true;
                }
                if (!allowDoubleDot && string.Equals(pathElement, ".."))
                {
                    return true;
                }
            }

            return false;
        }
        public static bool ContainsTooLongFolderNames(string path)
        {
            foreach (var pathElement in FileSystemService.SplitPath(path))
            {
                // Any single segment of 256 or more characters counts as too long; the overall
                // path length is not limited here.
                if (pathElement.Length >= 256)
                {
                    return true;
                }
            }
            return false;
        }
        public static bool IsValidRootedPath(string path)
        {
            // Uri must parse the string as absolute with the file scheme; "C:\a" and UNC paths do,
            // while http URLs and relative paths do not.
            return Uri.TryCreate(path, UriKind.Absolute, out Uri uri) && null != uri && uri.IsFile;
        }
        /// <summary>
        /// Order: invalid syntax gives SyntaxError; a missing directory part, file name or
        /// extension gives PathIncomplete; next come not rooted, parent folder missing
        /// (PathNotExisting), file exists (FileAlreadyExisting), and an extension other than
        /// .project or .library (WrongFileExtension). Null input makes the regex throw, which the
        /// catch reports as Unknown.
        /// </summary>
        public static ValidationResult IsValidProjectFilePath(string projectFilePath)
        {
            var result = ValidationResult.OK;
            try
            {
                if (ContainsInvalidPathCharacters(projectFilePath) || !IsValidPathFileInfo(projectFilePath))
                {
                    return ValidationResult.SyntaxError;
                }

                string dir = string.IsNullOrWhiteSpace(projectFilePath) ? string.Empty : LongPath.GetDirectoryName(projectFilePath);
                string fileName = string.IsNullOrWhiteSpace(projectFilePath) ? string.Empty : LongPath.GetFileName(projectFilePath);
                string fileNameExtension = Path.GetExtension(fileName);
                if (string.IsNullOrWhiteSpace(projectFilePath) || string.IsNullOrWhiteSpace(dir) || string.IsNullOrWhiteSpace(fileName) || string.IsNullOrWhiteSpace(fileNameExtension))
                {
                    result = ValidationResult.PathIncomplete;
                }
                else if (!LongPath.IsPathRooted(projectFilePath))
                {
                    result = ValidationResult.PathNotRooted;
                }
                else if (!LongPathDirectory.Exists(dir))
                {
                    result = ValidationResult.PathNotExisting;
                }
                else if (LongPathFile.Exists(projectFilePath))
                {
                    result = ValidationResult.FileAlreadyExisting;
                }
                else if (!FileSystemService.IsValidProjectFileExtension(fileNameExtension))
                {
                    result = ValidationResult.WrongFileExtension;
                }
            }
            catch
            {
                result = ValidationResult.Unknown;
            }

            return result;
        }
        private static bool IsValidProjectFileExtension(string projectFileExtension)
        {
            // Exact, case-sensitive comparison, so ".PROJECT" or ".Library" gives false.
            return projectFileExtension == ProjectFileExtension.PROJECT || projectFileExtension == ProjectFileExtension.LIBRARY;
        }

        #endregion
    }
}
