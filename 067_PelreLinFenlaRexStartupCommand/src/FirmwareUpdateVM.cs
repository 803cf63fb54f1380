/*
 * Handles the firmware update command, whose Source is a .fwpkg path. Setting Source loads the
 * package to show its vendor, type, id, version and minimum firmware version. Validate checks the
 * path, signature, file contents and protection flag before the base checks. Execute copies the
 * package to a temp file, extracts it as a tar into memory and writes it encrypted into TargetDir.
 * StartMonitoring watches the package file and forwards its changes to
 * StartupCmdViewModel.OnCommandPopertyChanged; DisposeMonitor releases the watcher.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.StartupCommand.Resource;
using PelreLin.FenlaRex.StartupCommand.Service;
using PelreLin.FwPkg.Update.Contract;
using PelreLin.FwPkg.Update.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Windows;

using Resources = PelreLin.FenlaRex.StartupCommand.Resource.Resources; // (this build: 042's public Resources class would make the name ambiguous)
namespace PelreLin.FenlaRex.StartupCommand
{
    class FirmwareUpdateVM : CommandViewModelBase
    {
        /// <summary>
        /// Created by StartMonitoring; an existing watcher is disposed by the next StartMonitoring
        /// or by DisposeMonitor.
        /// </summary>
        public FileSystemWatcher FileWatcher;

        public FirmwareUpdateVM(IStartupCmd cmd)
            : base(cmd)
        {
            // Limits the file browser to *.fwpkg files, using a localized description.
            FileBrowserFilter = String.Format(CultureInfo.CurrentUICulture, "{0} (*.fwpkg) | *.fwpkg", Resources.PACKAGE_BROWSER_FILTER_DESC);
        }

        public override void DisposeMonitor()
        {
            if (FileWatcher != null)
            {
                FileWatcher.Dispose();
            }
        }

        public override void StartMonitoring(StartupCmdViewModel vm)
        {
            if (FileWatcher != null)
            {
                FileWatcher.Dispose();
            }
            // The watcher is created on the view's dispatcher thread, and Invoke waits until that
            // is done. Path is the folder of Source and Filter its file name, so only that file
            // raises events, e.g. Source "C:\pkg\fw.fwpkg" gives Path "C:\pkg" and Filter
            // "fw.fwpkg".
            vm.View.Dispatcher.Invoke(()=> {
               FileWatcher = new FileSystemWatcher();
               string folderPath = Path.GetDirectoryName(Source);
               string fileName = Path.GetFileName(Source);
               FileWatcher.Path = folderPath;
               FileWatcher.Filter = fileName;
               // All five watcher events go to the same owner handler, so any create, rename,
               // delete, change or watcher error triggers the same refresh.
               FileWatcher.Created += new FileSystemEventHandler(vm.OnCommandPopertyChanged);
               FileWatcher.Renamed += new RenamedEventHandler(vm.OnCommandPopertyChanged);
               FileWatcher.Deleted += new FileSystemEventHandler(vm.OnCommandPopertyChanged);
               FileWatcher.Changed += new FileSystemEventHandler(vm.OnCommandPopertyChanged);
               FileWatcher.Error += new ErrorEventHandler(vm.OnCommandPopertyChanged);
               FileWatcher.EnableRaisingEvents = true;
            });
           
        }

        /// <summary>
        /// get or set Fw Package file path
        /// </summary>
        public override string Source
        {
            get
            {
                return base.Source;
            }

            set
            {
                // The package info is cleared first so a path that fails to load leaves no stale
                // details.
                IsInfoExist = false;
                InfoMessage = String.Empty;
                // The base setter stores the path and fires AnyPropertyChanged before the package
                // is loaded.
                base.Source = value;
                try
                {
                    // Load failures are only logged; a null package or an exception leaves
                    // IsInfoExist false.
                    IPackage package = APEnvironment.PackageServiceProvider.PackageService.Load(value);
                    if (package != null)
                    {
                        IsInfoExist = true;
                        InfoMessage = String.Format("Vendor = {0}\r\nType = {1}\r\nId = {2}\r\nVersion= {3}\r\nMiniFWVersion= {4}",
                            package.PackageId.Vendor, package.DeviceId.Type, package.DeviceId.Id, package.DeviceId.Version, package.DeviceId.RequiredFWVersion);                        
                    }
                }
                catch (Exception e)
                {
                    APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
                }
            }
        }

        public override bool Execute(MessageService messageService, string lineId)
        {
            base.Execute(messageService, lineId);

            // A random file name under the system temp folder receives the copy.
            string tempSource = Path.Combine(System.IO.Path.GetTempPath(), Path.GetRandomFileName());

            try
            {
                //copy '*.fwpkg' to temporary folder to prevent from 'file in use' error
                File.Copy(Source, tempSource, true);
            }
            catch (Exception e)
            {
                // If the copy fails, the package is loaded from the original path instead.
                tempSource = Source;
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
            }
            var package = APEnvironment.PackageServiceProvider.PackageService.Load(tempSource);

            // The tar is built in memory and only the encrypted form is written to disk.
            using (Stream stream = new MemoryStream())
            {
                bool success = package.ExtractToTarFormat(stream);
                if (!success)
                {
                    messageService.AddMessage(new CmdMessage(Severity.Error, Resources.MSG_EXTRACT_PACKAGE_FAILED, string.Empty, lineId, DisplayName));
                    return false;
                }
                // encrypt tar file
                var fileFullPath = Path.Combine(this.TargetDir, "fwupdate.tar.scmd");
                // TargetDir comes from base.Execute, which sets it only when SpecificDir is
                // non-empty.
                APEnvironment.SimpleEncryptor.Encrypt(Constants.CIPHER_TEXT, stream, fileFullPath);
                return true;
            }
        }

        public override bool Validate(MessageService messageService, string lineId, IList<CommandViewModelBase> list)
        {
            // The checks run in order, and the first failure returns false with one error message.
            if (string.IsNullOrWhiteSpace(this.Source))
            {
                messageService.AddMessage(new CmdMessage(Severity.Error, Resources.MSG_INVALID_FWPKG_PATH, String.Empty, lineId, DisplayName
                    ));
                return false;
            }
            if (!File.Exists(this.Source))
            {
                messageService.AddMessage(new CmdMessage(Severity.Error, Resources.MSG_INVALID_FWPKG_PATH, String.Empty, lineId, this.DisplayName));
                return false;
            }
            var package = APEnvironment.PackageServiceProvider.PackageService.Load(this.Source);
            if (package == null || !package.VerifySignature())
            {
                messageService.AddMessage(new CmdMessage(Severity.Error, Resources.INTEGRITY_ERROR_SIGNATURE_FAIL, String.Empty, lineId, this.DisplayName));
                return false;
            }
            //Verify Fw files
            var fwFilesresult = package.VerifyFileContents();
            // Each content problem returned adds its own error before returning false.
            if (fwFilesresult != null && fwFilesresult.Any())
            {
                foreach (var item in fwFilesresult)
                {
                    messageService.AddMessage(new CmdMessage(Severity.Error, item, String.Empty, lineId, this.DisplayName));
                }
                return false;
            }
            if (package.IsProtected)
            {
                messageService.AddMessage(new CmdMessage(Severity.Error, Resources.MSG_FWPKG_ISPROTECTED, String.Empty, lineId, this.DisplayName
                    ));
                return false;
            }
            // The execution count and duplicate checks of the base class run only after all
            // package checks pass.
            return base.Validate(messageService, lineId, list);
        }
    }
}
