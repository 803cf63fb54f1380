/*
 * Models a firmware update package: a list of content entries without duplicates, device and
 * package identification, passcode protection and a temporary working directory. Content is
 * gathered from a file or directory path, and each file becomes an entry whose source and
 * destination are both its full path. The public directory scan reports success, or the exception
 * it caught, through the EnumerateContentsComplete event. Disposal deletes the working directory.
 * Extraction and verification return failure or an empty list unless a derived type overrides
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using RALLAVIK.CommonUtilities;
using PelreLin.FwPkg.Update.Contract;
using log4net;

namespace PelreLin.FwPkg.Update
{
    public class Package : IPackage, IDisposable
    {
        protected const string VERSION = "1.0.0.0";
        private static readonly ILog log = LogManagerWrapper.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Entries are compared with Equals, so an entry equal to one already stored is never added
        /// twice.
        /// </summary>
        private readonly List<IContent> _contentList = new List<IContent>();
        protected string _workingPath;
        protected IPackageService _packageService;
        protected IProtectorService _protectorService;
        /// <summary>
        /// Fixed from the VERSION constant; the Version property has no setter.
        /// </summary>
        protected Version _version = new Version(VERSION);
        protected bool _isCompiled;
        protected string _source;

        public event EventHandler<EnumerateSourceEventArgs> EnumerateContentsComplete;

        public bool OverwriteIfExist { get; set; } = true;

        public Package(IPackageService pkgService, IProtectorService protectorService)
        {
            _packageService = pkgService;
            _protectorService = protectorService;
            _workingPath = string.Empty;
            // Gives DeviceId and PackageId fresh objects, so both are non-null after construction.
            Initialize();
        }

        protected void Initialize()
        {
            DeviceId = new DiaDeviceIdentification();
            PackageId = new PackageIdentification();
        }

        public Version Version { get => _version; }

        public bool IsCompiled { get => _isCompiled; protected set => _isCompiled = value; }

        public IDiaDeviceIdentification DeviceId { get; set; }

        public IPackageIdentification PackageId { get; set; }

        public bool IsProtected { get; set; }

        public ISecuredPasscode Passcode { get; private set; }

        public bool IsSignEnabled { get; set; }

        public string KeyFile { get; set; }

        public virtual string Source
        {
            get => _source;
            set => _source = value;
        }

        public bool LoadBinaryFiles()
        {
            // The list is cleared before the scan, so after a rescan of _source it holds only what
            // that scan finds.
            Content.Reset();
            ClearContents();
            return AddContentsSync(_source);
        }

        public string Destination { get; set; }

        public string WorkingPath
        {
            get
            {
                // Created on first read, and again after ResetWorkingPath or Dispose, because
                // IsNullOrEmpty also treats null as unset.
                if (string.IsNullOrEmpty(_workingPath))
                {
                    _workingPath = Utility.GetTemporaryDirectory(true);
                }
                return _workingPath;
            }
        }

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Drops every subscriber so this instance no longer holds references to their
                    // handlers.
                    EnumerateContentsComplete = null;

                    if (_workingPath != null) { Utility.DeleteFolder(_workingPath); }
                    _workingPath = null;
                }

                disposedValue = true;
            }
        }

        #region IDisposable Support
        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public void AddContent(ContentType type, string src, string dst)
        {
            Content c = new Content(type, src, dst, null);
            AddContent(c);
        }

        public void AddContent(IContent newContent)
        {
            if (newContent == null) { return; }

            // A duplicate is ignored without notice, and the entry already in the list stays.
            if (_contentList.Any(content => content.Equals(newContent)))
            {
                return;
            }

            _contentList.Add(newContent);
        }

        public void RemoveContent(ContentType type, string src, string dst)
        {
            IContent target = new Content(type, src, dst, null);
            // Builds a probe entry and relies on Equals to find the stored one; only the first
            // match is removed.
            var toRemove = _contentList.Find(content => content.Equals(target));
            if (toRemove != null)
            {
                _contentList.Remove(toRemove);
            }
        }

        public void ClearContents()
        {
            _contentList.Clear();
        }

        public IEnumerable<IContent> GetContentList()
        {
            // Select is lazy: entries are cloned as the result is enumerated, so entries added
            // before enumeration also appear.
            return _contentList.Select(content => (content.Clone() as IContent));
        }

        public void SetPasscode(string passcode)
        {
            // Replaces any existing passcode without checking the old one.
            Passcode = new SecuredPasscode(passcode, _protectorService);
            IsProtected = true;
        }

        public void SetPasscode(string salt, string hash)
        {
            Passcode = new SecuredPasscode(salt, hash, _protectorService);
            IsProtected = true;
        }

        public bool RemovePasscode(string oldCode)
        {
            // Returns false when no passcode is set or the old code is rejected; only on success
            // are IsProtected and Passcode cleared.
            if (Passcode == null) { return false; }
            if (Passcode.RemovePasscode(oldCode))
            {
                IsProtected = false;
                Passcode = null;
                return true;
            }
            return false;
        }

        public bool ChangePasscode(string oldCode, string newCode)
        {
            // Depends on IsProtected rather than on Passcode, and otherwise returns the result of
            // Passcode.ChangePasscode.
            if (!IsProtected) { return false; }
            if (Passcode.ChangePasscode(oldCode, newCode)) { return true; }
            return false;
        }

        /// <summary>
        /// Recursive helper with no event and no exception handling: files at each level are added
        /// before its subdirectories are walked.
        /// </summary>
        protected void AddContents(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) { return; }

            if (!Directory.Exists(path))
            {
                if (File.Exists(path)) { AddContent(ContentType.File, path, path); }
                return;
            }

            DirectoryInfo di = new DirectoryInfo(path);
            FileInfo[] fileList = di.GetFiles();
            DirectoryInfo[] fileDirs = di.GetDirectories();

            foreach (FileInfo file in fileList)
            {
                AddContent(ContentType.File, file.FullName, file.FullName);
            }

            foreach (DirectoryInfo dir in fileDirs)
            {
                AddContents(dir.FullName);
            }
        }

        public bool AddContentsSync(string path)
        {
            // Empty, missing and single-file paths return before the event, so it is raised only
            // for a directory scan.
            if (string.IsNullOrEmpty(path)) { return false; }
            EnumerateSourceEventArgs eventArgs = null;
            try
            {
                if (!Directory.Exists(path))
                {
                    if (File.Exists(path))
                    {
                        AddContent(ContentType.File, path, path);
                        return true;
                    }
                    return false;
                }

                DirectoryInfo di = new DirectoryInfo(path);
                FileInfo[] fileList = di.GetFiles();
                DirectoryInfo[] fileDirs = di.GetDirectories();

                foreach (FileInfo file in fileList)
                {
                    AddContent(ContentType.File, file.FullName, file.FullName);
                }

                foreach (DirectoryInfo dir in fileDirs)
                {
                    // Errors in deeper levels propagate to the catch below, and entries added
                    // before the failure stay in the list.
                    AddContents(dir.FullName);
                }
            }
            catch (System.Exception e)
            {
                log.Error(e.Message);
                // Non-null arguments mark failure, while a successful scan raises the event with
                // null arguments.
                eventArgs = new EnumerateSourceEventArgs(e);

            }

            this.EnumerateContentsComplete?.Invoke(this, eventArgs);
            // True only when no exception was caught.
            return eventArgs == null;
        }

        public XmlDocument ManifestXml { get; set; }

        public void ResetWorkingPath()
        {
            // Deletes the directory with its contents; the empty path then makes the next
            // WorkingPath read create a new directory.
            if (Directory.Exists(_workingPath))
            {
                Directory.Delete(_workingPath, true);
            }
            _workingPath = string.Empty;
        }

        public virtual bool Extract(string target)
        {
            // The base version extracts nothing and reports failure.
            return false;
        }

        public virtual bool ExtractToTarFormat(Stream outStream)
        {
            return false;
        }

        /// <summary>
        /// Without an override, signature checks always fail and the file check finds no entries.
        /// </summary>
        public virtual bool VerifySignature() { return false; }
        public virtual IList<string> VerifyFileContents() { return new List<string> { }; }
    }
}
