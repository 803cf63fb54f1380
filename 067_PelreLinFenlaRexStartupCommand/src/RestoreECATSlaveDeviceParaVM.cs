/*
 * Startup command that copies every .par file from its Source folder into TargetDir. It keeps a
 * file watcher on Source so that the view model is told when matching files change.
 * StartMonitoring replaces any earlier watcher and builds the new one on the view's dispatcher
 * thread, and DisposeMonitor releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelreLin.FenlaRex.StartupCommand.Resource;
using PelreLin.FenlaRex.StartupCommand.Service;

namespace PelreLin.FenlaRex.StartupCommand
{
    internal class RestoreECATSlaveDeviceParaVM : CommandViewModelBase
    {
        /// <summary>
        /// Replaced on each StartMonitoring; the previous instance is disposed first.
        /// </summary>
        public FileSystemWatcher FolderWatcher;
        /// <summary>
        /// The watcher and GetFiles use the same pattern, so both see the same set of .par files.
        /// </summary>
        public string FILTER = "*.par";
        public RestoreECATSlaveDeviceParaVM(IStartupCmd cmd) : base(cmd)
        {
        }

        public override void StartMonitoring(StartupCmdViewModel vm)
        {
            if (FolderWatcher != null)
            {
                // Disposing first stops the old watcher from raising events into the view model
                // before its replacement is wired up.
                FolderWatcher.Dispose();
            }

            vm.View.Dispatcher.Invoke(
            new Action(() =>
            {
                FolderWatcher = new FileSystemWatcher();
                // The FileSystemWatcher.Path setter throws for an empty or missing folder, so
                // Source must already exist here.
                FolderWatcher.Path = Source;
                FolderWatcher.Filter = FILTER;
                FolderWatcher.Created += new FileSystemEventHandler(vm.OnCommandPopertyChanged);
                FolderWatcher.Renamed += new RenamedEventHandler(vm.OnCommandPopertyChanged);
                FolderWatcher.Deleted += new FileSystemEventHandler(vm.OnCommandPopertyChanged);
                FolderWatcher.Changed += new FileSystemEventHandler(vm.OnCommandPopertyChanged);
                // All five events, errors included, go to the same view model handler.
                FolderWatcher.Error += new ErrorEventHandler(vm.OnCommandPopertyChanged);
                FolderWatcher.EnableRaisingEvents = true;
            }));
        }

        public override void DisposeMonitor()
        {
            if (FolderWatcher != null)
            {
                FolderWatcher.Dispose();
            }
        }

        public override bool Execute(MessageService messageService, string lineId)
        {
            base.Execute(messageService, lineId);

            // An empty Source fails with an error before any file access.
            if (string.IsNullOrEmpty(Source))
            {
                messageService.AddMessage(new CmdMessage(
                    Severity.Error,
                    Resources.MSG_ECAT_SLAVE_SOURCE_FOLDER_EMPTY_TEXT,
                    Resources.MSG_ECAT_SLAVE_SOURCE_FOLDER_SUGGESTION,
                    lineId, DisplayName));
                return false;
            }

            DirectoryInfo dirInfo = new DirectoryInfo(Source);
            // GetFiles with a pattern searches only the top level of Source.
            FileInfo[] files = dirInfo.GetFiles(FILTER);
            if (files.Length > 0)
            {
                foreach (FileInfo fi in files)
                {
                    // Overwrite is true, so a file of the same name in TargetDir is replaced.
                    fi.CopyTo(Path.Combine(TargetDir, fi.Name), true);
                }
            }
            else
            {
                messageService.AddMessage(new CmdMessage(
                    Severity.Warning,
                    Resources.MSG_ECAT_SLAVE_SOURCE_FOLDER_PAR_FILE_TEXT,
                    Resources.MSG_ECAT_SLAVE_SOURCE_FOLDER_SUGGESTION,
                    lineId, DisplayName));
                // No .par files gives only a warning, yet the command still reports failure.
                return false;
            }
            return true;
        }
    }
}
