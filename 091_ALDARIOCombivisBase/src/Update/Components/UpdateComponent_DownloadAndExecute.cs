/*
 * Extends the file-download update component so that, once the base download succeeds, every file
 * in the target directory tree whose name matches a pattern is started as a process. The base
 * step's follow-up actions are returned unchanged, and a finished download with no matching file
 * ends in an exception.
 */
using PELTELOR.ElreVia.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core.Messages;
using static ALDARIO.Combivis.Utilities.Update.UpdateUtilities;
using System.Linq;
using ALDARIO.Combivis.Utilities.Update;

namespace ALDARIO.Combivis.Base.Update.Components
{
    public class UpdateComponent_DownloadAndExecute : UpdateComponent_FileDownload
    {
        /// <summary>
        /// Passed to EnumerateFiles as a search pattern, so * and ? act as wildcards.
        /// </summary>
        private string _fileNamePattern;

        public UpdateComponent_DownloadAndExecute(string category, Icon icon, string fileName, DateTime localDate, DateTime onlineDate, string serverFileLocation, string targetDirectory
                                                , string fileNamePattern
                                                , bool zipped
                                                , Action detailsHandler = null, params IUpdateFollowUpAction[] followUpActions)
            : base(category, icon, fileName, localDate, onlineDate, serverFileLocation, targetDirectory, zipped, false, detailsHandler, followUpActions)
        {
            _fileNamePattern = fileNamePattern;
        }

        public override IEnumerable<IUpdateFollowUpAction> Execute()
        {
            // ToList forces the base enumeration, so the download has run before Status is read.
            var followUps = base.Execute().ToList();
            if (Status == UpdateStatus.FAILED)
                return followUps;
            
            // Subdirectories are searched too, so files in nested folders are also launched.
            var filesToExecute = new DirectoryInfo(_targetDirectory).EnumerateFiles(_fileNamePattern, SearchOption.AllDirectories).ToList();

            if (filesToExecute.Count > 0)
            {
                foreach (var fileToExecute in filesToExecute)
                {
                    System.Diagnostics.Process.Start(fileToExecute.FullName);
                }
            }
            else
            {
                // Reached only after a successful download; the exception replaces the follow-up
                // list.
                throw new FileNotFoundException("The download does not contain a file matching the pattern!");
            }

            return followUps;
        }
    }
}
