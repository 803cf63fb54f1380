/*
 * Loads firmware packages and checks their integrity. Load reads the package manifest, scores
 * every imported loader provider against the manifest version and lets the best-scoring one build
 * the package. Extract rejects archives whose entries would land outside the target folder, then
 * unpacks them using the secure code from the manifest as the zip password. The verification
 * methods get signature, passcode and file-content protectors from the shared protector service.
 * The file checks first compare the archive's entry list with the package's content list, then
 * hash every content item on a worker thread and report each result through a callback.
 */
namespace PelreLin.FwPkg.Update
{
    using Contract;
    using PelreLin.FwPkg.Update.Exception;
    using Ionic.Zip;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Xml;

    /// <summary>
    /// Loads a firmware package.
    /// </summary>
    [Export(typeof(IPackageService))]
    public class PackageLoaderService : PackageService, IPackageLoaderService
    {
        private static readonly log4net.ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly Lazy<IPackageLoaderProvider>[] _packageLoaderProviders;

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageLoaderService"/> class.
        /// </summary>
        /// <param name="protectorService">Passcode protector service.</param>
        /// <param name="packageLoaderProviders">Firmware package loader providers.</param>
        [ImportingConstructor]
        public PackageLoaderService([Import] Lazy<IProtectorService> protectorService, [ImportMany] IEnumerable<Lazy<IPackageLoaderProvider>> packageLoaderProviders)
            : base(protectorService)
        {
            // The provider list is materialized once here; each provider is still created lazily
            // the first time CreateLoader reads its Value.
            _packageLoaderProviders = packageLoaderProviders.ToArray();
        }

        /// <summary>
        /// Returns the firmware package from the specified file.
        /// </summary>
        /// <param name="source">Firmware file.</param>
        /// <returns>Firmware package.</returns>
        public override IPackage Load(string source)
        {
            var loader = CreateLoader(source);
            // Null when no provider matches the manifest version.
            return loader?.Create(source);
        }

        /// <summary>
        /// Extracts the package in the specified directory.
        /// </summary>
        /// <param name="zip">Package file.</param>
        /// <param name="target">Directory where the package to extract.</param>
        /// <returns>Returns a result of the operation.</returns>
        public bool Extract(ZipFile zip, string target)
        {
            if (zip == null)
            {
                log.Error("Package file does not exist");
                return false;
            }

            try
            {
                if (!Directory.Exists(target))
                {
                    Directory.CreateDirectory(target);
                }

                // The code comes from the archive's manifest and also serves as the zip password;
                // a missing manifest or an empty code counts as a corrupted package, which the
                // catch below turns into false.
                var code = GetSecureCode(zip);
                if (string.IsNullOrEmpty(code))
                {
                    throw new CorruptedPackageException();
                }

                // baseDir always ends with a separator so the prefix test below cannot accept a
                // sibling folder: with target C:\out, an entry that resolves to C:\outside\a.bin
                // does not start with C:\out\ and is rejected.
                var baseDir = Path.GetFullPath(target);
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                {
                    baseDir += Path.DirectorySeparatorChar;
                }

                // Every entry is checked before anything is extracted, so a single entry such as
                // ../x.bin that resolves outside baseDir stops the whole extraction and no entry
                // is written.
                foreach (var entry in zip.Entries)
                {
                    var destination = Path.GetFullPath(Path.Combine(baseDir, entry.FileName));
                    if (!destination.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new CorruptedPackageException();
                    }
                }

                zip.Password = code;
                // Existing files in the target are overwritten without prompting; any failure here
                // is logged and reported as false.
                zip.ExtractAll(target, ExtractExistingFileAction.OverwriteSilently);
            }
            catch (System.Exception e)
            {
                log.ErrorFormat(CultureInfo.InvariantCulture, "Failed to extract package file: {0}", e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the secured code to protect the contents of a firmware package.
        /// </summary>
        /// <param name="zip">Firmware file.</param>
        /// <returns>Secured code.</returns>
        public string GetSecureCode(ZipFile zip)
        {
            // The manifest stream is disposed once the code has been read from it; a missing
            // manifest yields null without calling the stream overload.
            using (var export = ExtractManifest(zip))
            {
                return export == null ? null : GetSecureCode(export);
            }
        }

        /// <summary>
        /// Extracts the manifest file from zip archive.
        /// </summary>
        /// <param name="zip">Firmware file.</param>
        /// <returns>Returns a manifest <see cref="System.IO.MemoryStream"/>.</returns>
        private MemoryStream ExtractManifest(ZipFile zip)
        {
            if (zip == null)
            {
                return null;
            }

            // Only the first entry matching *.manifest is used when the archive holds several.
            var selector = zip.SelectEntries("name = *.manifest", string.Empty);
            var apstMan = selector.FirstOrDefault();
            if (apstMan == null)
            {
                return null;
            }

            // The caller owns the returned stream and must dispose it.
            var manifestStream = new MemoryStream();
            apstMan.Extract(manifestStream);
            return manifestStream;
        }

        /// <summary>
        /// Returns a result whether the signature in manifest is valid or not.
        /// </summary>
        /// <param name="manifestXml">XmlDocument of manifest.</param>
        /// <returns>result of verification.</returns>
        public bool VerifySignature(XmlDocument manifestXml)
        {
            // A missing signature protector counts as a failed verification, not as an error.
            var signatureProtector = _protectorService.Value.GetProtector<ISignatureProtector>() as ISignatureProtector;
            if (signatureProtector == null)
            {
                log.Info("Can't find signature protector.");
                return false;
            }

            bool valid = true;
            try
            {
                if (!signatureProtector.Validate(manifestXml))
                {
                    log.Info("Verification failed.");
                    valid = false;
                }
            }
            catch (CorruptedManifestException e)
            {
                // A malformed manifest is reported as invalid; other exception types propagate to
                // the caller.
                valid = false;
                log.Info(e.Message);
            }
            return valid;
        }

        /// <summary>
        /// Shared pre-check for both verify methods. It returns false with an empty result list
        /// when there is no file-content protector or the package lists no content, and in that
        /// case the callback is never called. Otherwise it fills results with structural errors,
        /// numbered from 0 in the order they are found, and returns true so the caller goes on to
        /// hash each item.
        /// </summary>
        private bool BeforeVerifyFileContents(IPackage package, Action<IntegrityError> callback, out IFileContentProtector fileProtector, out IEnumerable<IContent> contents, out List<IntegrityError> results)
        {
            results = new List<IntegrityError>();
            
            contents = null;
            fileProtector = _protectorService.Value.GetProtector<IFileContentProtector>() as IFileContentProtector;
            if (fileProtector == null)
            {
                log.Info("Can't find file content protector.");
                return false;
            }

            contents = package.GetContentList();
            if (!contents.Any())
            {
                log.Info("Can't find any firmware binary file.");
                return false;
            }

            List<IntegrityError> localResults = new List<IntegrityError>();
            var pkgRootName = GlobalConstants.PACKAGE_ROOT_NAME + "/";

            // Entry names are available only for zip-based packages; the root folder entry is
            // expected as the package root name followed by a slash.
            var entries = (package as IZipPackage)?.EntryFileNames();
            if (entries == null || !entries.Contains(pkgRootName))
            {
                log.Info(string.Format(CultureInfo.InvariantCulture, "Package file is tempered: {0} directory is missing.", GlobalConstants.PACKAGE_ROOT_NAME));
                // This error is recorded but, unlike the unknown-file errors below, is not passed
                // to the callback.
                localResults.Add(new IntegrityError(localResults.Count, "/", Resources.INTEGRITY_ERROR_ROOT_MISSING, false));
            }

            var localContents = contents;
            // An entry is unknown unless it is the root folder, the manifest, a directory entry,
            // or ends with some content's Destination after the first package.Destination.Length
            // characters are cut off. For example, if package.Destination is 10 characters long
            // and a content's Destination is those 10 characters followed by /bin/a.img, the entry
            // root/bin/a.img matches that content and is not reported.
            var unknownFiles = entries
                .Where(fileName => !fileName.Equals(pkgRootName, StringComparison.OrdinalIgnoreCase)
                    && !fileName.Equals(GlobalConstants.MANIFEST_NAME, StringComparison.OrdinalIgnoreCase)
                    && !fileName.EndsWith("/", StringComparison.OrdinalIgnoreCase)
                    && localContents.All(content => !fileName.EndsWith(content.Destination.Remove(0, package.Destination.Length), StringComparison.OrdinalIgnoreCase)))
                .Select(fileName => Path.GetFileName(fileName)); //remove parent folder path.

            // The query is lazy and is evaluated again by ToList; each error's index is the list
            // size at the moment that error is added.
            if (unknownFiles.Any())
            {
                log.Info("Package file is tempered: Unknown file in package.");
                unknownFiles.ToList().ForEach(file =>
                {
                    var error = new IntegrityError(localResults.Count, file, Resources.INTEGRITY_ERROR_UNKNOW_FILE, false);
                    localResults.Add(error);
                    callback?.Invoke(error);
                });
            }
                

            // Both verify methods append to results, so their hash errors continue the numbering
            // after these structural errors.
            results.AddRange(localResults);
            return true;
        }

        /// <summary>
        /// Returns a result whether the file in the package being verified or not.
        /// </summary>
        /// <param name="package">Firmware package.</param>
        /// <param name="callback">Action called when the file contents fail the verification.</param>
        /// <returns>error list.</returns>
        public async Task<IList<IntegrityError>> VerifyFileContentsAsync(IPackage package, Action<IntegrityError> callback)
        {
            IEnumerable<IContent> contents = null;
            IFileContentProtector fileProtector = null;
            List<IntegrityError> results = null;

            // When the pre-check fails, the empty list is returned and the callback is never
            // invoked, not even with the final null.
            if (!BeforeVerifyFileContents(package, callback, out fileProtector, out contents, out results)) return results;

            await Task.Run(() =>
            {
                // Runs on the thread pool, so results and the callback are used from that thread.
                // Each item produces one callback: null when its hash matches, otherwise the error
                // that was just added.
                foreach (var content in contents)
                {
                    IntegrityError rr = null;
                    try
                    {
                        if (!fileProtector.Validate(content))
                        {
                            rr = new IntegrityError(results.Count, content.Source, Resources.INTEGRITY_ERROR_HASH, false);
                            results.Add(rr);
                        }
                    }
                    catch (FileNotFoundException)
                    {
                        // FileContentProtector.Validate throws FileNotFoundException when the
                        // content yields no stream.
                        rr = new IntegrityError(results.Count, content.Source, Resources.INTEGRITY_ERROR_MISSING_FILE, false);
                        results.Add(rr);
                    }
                    catch (BadPasswordException) // After this error, even though you call the ZipFile.Password property on the entry, you still get the same exception.
                    {
                        // The last constructor argument marks this error as fatal. The return ends
                        // the loop, so the remaining items are not checked, but the final null
                        // below is still sent.
                        rr = new IntegrityError(results.Count, content.Source, Resources.PACKAGE_IS_CORRUPTED, true);
                        results.Add(rr);
                        callback?.Invoke(rr);
                        return;
                    }

                    callback?.Invoke(rr);
                }
            });
            // A null after the loop signals completion; passing items also produce null calls
            // inside the loop.
            callback?.Invoke(null);
            return results;
        }

        public IList<IntegrityError> VerifyFileContentsSync(IPackage package, Action<IntegrityError> callback)
        {
            IEnumerable<IContent> contents = null;
            IFileContentProtector fileProtector = null;
            List<IntegrityError> results = null;

            if (!BeforeVerifyFileContents(package, callback, out fileProtector, out contents, out results)) return results;

            // Same loop as VerifyFileContentsAsync, but Wait blocks the calling thread until it
            // finishes; an uncaught exception inside surfaces as an AggregateException.
            Task.Run(() =>
            {
                foreach (var content in contents)
                {
                    IntegrityError rr = null;
                    try
                    {
                        if (!fileProtector.Validate(content))
                        {
                            rr = new IntegrityError(results.Count, content.Source, Resources.INTEGRITY_ERROR_HASH, false);
                            results.Add(rr);
                        }
                    }
                    catch (FileNotFoundException)
                    {
                        rr = new IntegrityError(results.Count, content.Source, Resources.INTEGRITY_ERROR_MISSING_FILE, false);
                        results.Add(rr);
                    }
                    catch (BadPasswordException) // After this error, even though you call the ZipFile.Password property on the entry, you still get the same exception.
                    {
                        rr = new IntegrityError(results.Count, content.Source, Resources.PACKAGE_IS_CORRUPTED, true);
                        results.Add(rr);
                        callback?.Invoke(rr);
                        return;
                    }

                    callback?.Invoke(rr);
                }
            }).Wait();
            callback?.Invoke(null);   // This is a sign to tell everything is done.
            return results;
        }

        /// <summary>
        /// Returns a result whether the pass-code is valid or not.
        /// </summary>
        /// <param name="package">Firmware package.</param>
        /// <param name="passcode">Pass-code to be verified.</param>
        /// <returns>Result of verification.</returns>
        public bool VerifyPasscode(IPackage package, string passcode)
        {
            if (package == null) return false;

            // The protector is rebuilt from the salt and hash stored in the package; the given
            // passcode is then hashed with that salt and compared.
            var protector = _protectorService.Value.GetProtector<IPasscodeProtector>(package.Passcode.Salt, package.Passcode.Hash) as IPasscodeProtector;
            if (protector == null)
            {
                log.Info("Can't find pass-code protector");
                return false;
            }

            return protector.Validate(passcode);
        }

        /// <summary>
        /// Returns new firmware package loader.
        /// </summary>
        /// <param name="packageFile">Firmware Package file.</param>
        /// <returns>Firmware package loader.</returns>
        protected IPackageLoader CreateLoader(string packageFile)
        {
            if (_packageLoaderProviders == null)
            {
                log.Fatal("Manifest Providers were not initialized");
                throw new InvalidProgramException();
            }

            // The manifest version is what each provider scores.
            var manifestXml = LoadManifest(packageFile);
            var ver = GetManifestVersion(manifestXml);

            // Keeps the providers whose score equals the highest score among all providers and
            // reaches at least Utility.BUILD_NOT_MATCH, and the first of these wins. With scores
            // 2, 5 and 5, both 5s qualify and the second provider is used. GetMatch is called
            // again for every pair, so this relies on each provider giving the same score every
            // time.
            var correctProviders = _packageLoaderProviders
                .Select(p => new { Provider = p, matchVal = p.Value.GetMatch(ver) })
                .Where(c => _packageLoaderProviders.All(i => i.Value.GetMatch(ver) <= c.matchVal) && c.matchVal >= Utility.BUILD_NOT_MATCH)
                .Select(c => c.Provider);

            if (!correctProviders.Any())
            {
                return null;
            }

            // Create is called on the chosen provider, so every call returns a new loader.
            return correctProviders.First()?.Value.Create();
        }
    }
}
