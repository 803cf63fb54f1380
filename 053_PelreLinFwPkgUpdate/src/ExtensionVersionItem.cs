/*
 * Represents one downloadable extension version file kept in the extension default directory, and
 * installs it on request. A local MD5 is computed when the item is created and again after each
 * download. IsFileExist compares that hash with the catalog's MD5 to decide whether the local copy
 * is current. Installing extracts the package on a background task and then starts the shared
 * installer.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.IO;
using System.Threading.Tasks;

namespace PelreLin.FwPkg.Update
{
    internal class ExtensionVersionItem : FileDownloadItemBase
    {
        private readonly string _type = string.Empty;
        private string _localMd5 = null;
        public ExtensionVersionItem(IOnlineDownloadVM onlineDownloadVM, string md5, string fileName, string displayName, string extensionType) : base(onlineDownloadVM, md5, fileName)
        {
            _type = extensionType;
            DisplayName = displayName;

            // The hash is cached so that IsFileExist does not rehash the file on every binding
            // read.
            _localMd5 = GetLocalFileMd5(GetFilePath());
        }

        public override string GetFilePath()
        {
            return Path.Combine(ExtensionOptionsHelper.ExtensionDefaultDirectory, _fileName);
        }

        protected override Uri GetDownloadFileUri()
        {
            // Builds {base}/{type}/{version}/{file}; for example, type A, version 1.2 and file
            // x.zip give {base}/A/1.2/x.zip.
            return new Uri($"{_onlineDownloadVM.Base_Url}/{_type}/{DisplayName}/{_fileName}");
        }

        public override bool IsFileExist
        {
            get
            {
                var filePath = GetFilePath();
                // An empty catalog MD5 accepts any existing file; otherwise the cached hash must
                // match it exactly, using a case-sensitive comparison.
                return !IsDownloading && File.Exists(filePath) && (string.IsNullOrWhiteSpace(_md5) || string.Compare(_localMd5, _md5) == 0);
            }
        }

        protected override void PostDownloading()
        {
            // Rehashing here makes the cached value describe the newly downloaded file.
            _localMd5 = GetLocalFileMd5(GetFilePath());
            base.PostDownloading();
        }

        public bool IsSilent { get; set; }
        public RelayCommand InstallBtnClickCommand
        {
            get
            {
                // Each read returns a new command object.
                return new RelayCommand(OnInstallBtnClick);
            }
        }

        private async void OnInstallBtnClick()
        {
            // Does nothing while another installation is running.
            if (ExtensionPkgInstaller.IsInstalling)
            {
                return;
            }
            _onlineDownloadVM.IsLoading = true;
            if (!IsFileExist)
            {
                _onlineDownloadVM.IsLoading = false;
                return;
            }

            string filePath = GetFilePath();
            var extensionPackage = new ExtensionPackage(filePath);

            string tempDir = string.Empty;
            await Task.Run(() =>
             {
                 ExtensionPkgInstaller.Extract(extensionPackage, out tempDir);
             });
            // Installation is started but not awaited. The loading flag is therefore cleared once
            // extraction ends, while setup may still be running.
            Task.Run(() =>
            {
                ExtensionPkgInstaller.Install(extensionPackage, tempDir, IsSilent);
            });

            _onlineDownloadVM.IsLoading = false;
        }

        /// <summary>
        /// Virtual so that a subclass can supply a different installer.
        /// </summary>
        protected virtual ExtensionPackageInstaller ExtensionPkgInstaller { get { return ExtensionPackageInstaller.Instance; } }

    }
}
