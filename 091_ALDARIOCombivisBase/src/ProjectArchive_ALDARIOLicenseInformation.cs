/*
 * Adds a project archive category that packs the valid license files into a project archive and
 * lets the user save them back out of one. GetArchiveItemIds offers one item per valid license
 * file name, and does so only when the CV_FULL license is valid. SaveArchiveItem writes each item
 * as a zip into the archive stream. ExtractArchiveItem reverses this: it copies the stream to a
 * temporary zip, unpacks it and copies the named file to a place the user picks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;
using ICSharpCode.SharpZipLib.Zip;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities; using ALDARIO.Combivis.Utilities;
using ALDARIO.Security.Licensing;



namespace ALDARIO.Combivis.Base
{
    /// <summary>
    /// Gives the user the opportunity to export the license(s) of the project to a selected destination.
    /// </summary>
    [TypeGuid("{4A094048-DDD8-4CFD-B7B4-3C858A43BAA1}")]
    internal class ProjectArchive_ALDARIOLicenseInformation : IProjectArchiveCategory
    {

        #region IProjectArchiveCategory Members

        /// <summary>
        /// <see cref="IProjectArchiveCategory.Description"/>
        /// </summary>
        public string Description
        {
            get
            {
                // Description and Name both return this same resource text.
                return Combivis.Base.Properties.Resources.rsProjectArchiveLicenseInformation;
            }
        }

        /// <summary>
        /// <see cref="IProjectArchiveCategory.ExtractArchiveItem"/>
        /// </summary>
        public bool ExtractArchiveItem(string projectFilePath, string archiveItemId, System.IO.Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            int iReadBytes;
            byte[] oBuf = new byte[256];

            // The archive stream is copied in 256-byte chunks to a temporary file so that FastZip
            // can extract from a file path.
            string sTempFile = Path.GetTempFileName();

            FileStream outStream = File.Create(sTempFile);
            while ((iReadBytes = stream.Read(oBuf, 0, oBuf.Length)) > 0)
            {
                outStream.Write(oBuf, 0, iReadBytes);
            }
            outStream.Flush();
            outStream.Close();

            SaveFileDialog dlg = new SaveFileDialog();
            
            dlg.FileName = archiveItemId;
            dlg.Filter = Combivis.Base.Properties.Resources.rsProjectArchiveSaveLicenseFileFilter;
            dlg.Title = Combivis.Base.Properties.Resources.rsProjectArchiveSaveLicenseFileTitle;
            // Cancelling the save dialog still returns true, so a cancel counts as handled rather
            // than as a failure.
            if (dlg.ShowDialog() != DialogResult.OK) return true;


            // A unique temporary directory is made by taking a fresh temporary file name, deleting
            // that file and creating a directory at the same path.
            string sTempDir = Path.GetTempFileName();
            File.Delete(sTempDir);
            Directory.CreateDirectory(sTempDir);

            FastZip oFastZip = new FastZip();
            try
            {
                // Overwrites files in the temporary directory and recreates the zip's folder
                // structure; a user cancel during extraction returns false.
                oFastZip.ExtractZip(sTempFile, sTempDir, FastZip.Overwrite.Always, null, string.Empty, string.Empty, true);
            }
            catch (PELTELOR.ElreVia.Core.Online.CancelledByUserException)
            {
                return false;
            }

            // An existing file at the chosen path is deleted first, because File.Copy without
            // overwrite throws when the target exists.
            if (File.Exists(dlg.FileName))
            {
                File.Delete(dlg.FileName);
            }

            // The extracted file is looked up under the archive item id, which is the license file
            // name offered by GetArchiveItemIds.
            File.Copy(Path.Combine(sTempDir, archiveItemId), dlg.FileName);

            // Cleanup of the temporary file and directory is best effort; delete failures are
            // ignored and the method still returns true.
            if (File.Exists(sTempFile))
            {
                try
                {
                    File.Delete(sTempFile);
                }
                catch { }
            }
            if (Directory.Exists(sTempDir))
            {
                try
                {
                    Directory.Delete(sTempDir, true);
                }
                catch { }
            }
            return true;
        }

        /// <summary>
        /// <see cref="IProjectArchiveCategory.FinishArchiveItems"/>
        /// </summary>
        public void FinishArchiveItems(string projectFilePath, string[] archiveItemIds)
        {
        }

        /// <summary>
        /// <see cref="IProjectArchiveCategory.GetArchiveItemDisplayName"/>
        /// </summary>
        public string GetArchiveItemDisplayName(string archiveItemId)
        {
            return archiveItemId;
        }

        /// <summary>
        /// <see cref="IProjectArchiveCategory.GetArchiveItemIds"/>
        /// </summary>
        public IEnumerable<string> GetArchiveItemIds(int projectHandle)
        {
            // Runs as a lazy iterator, so the license checks happen only when the caller
            // enumerates; without a valid CV_FULL license no items are offered.
            if (ALDARIO_LicenseChecker.SINGLETON.CheckLicense("CV_FULL") == LICENSE_STATE.VALID)
            {
                // Get the license files.
                IEnumerable<FileInfo> licenseFiles = getValidLicenseFiles();
                foreach (FileInfo file in licenseFiles)
                {
                    yield return file.Name;
                }
            }
            
        }

        /// <summary>
        /// <see cref="IProjectArchiveCategory.Name"/>
        /// </summary>
        public string Name
        {
            get
            {
                return Combivis.Base.Properties.Resources.rsProjectArchiveLicenseInformation;
            }
        }

        /// <summary>
        /// Lists the .lic files in the License folder under the additionals path and yields only
        /// those the checker reports as valid, one FileInfo per file.
        /// </summary>
        private IEnumerable<FileInfo> getValidLicenseFiles()
        {
            string[] files = Array.ConvertAll(
                new DirectoryInfo(Path.Combine(ALDARIOUtilities.Common.ALDARIOAdditionalsPath, "License")).GetFiles("*.lic"),
                file => file.FullName);
            foreach (string file in files)
            {
                if (ALDARIO_LicenseChecker.SINGLETON.CheckLicenseFile(file) == LICENSE_STATE.VALID)
                {
                    yield return new FileInfo(file);
                }
            }
        }

        /// <summary>
        /// <see cref="IProjectArchiveCategory.SaveArchiveItem"/>
        /// </summary>
        public void SaveArchiveItem(int projectHandle, string archiveItemId, System.IO.Stream stream)
        {
            // Looks up the item by file name in the same License folder that getValidLicenseFiles
            // scans; if the file no longer exists, nothing is written to the stream.
            FileInfo licenseFile = new FileInfo(Path.Combine(ALDARIOUtilities.Common.ALDARIOAdditionalsPath, "License", archiveItemId));
            if(!licenseFile.Exists)
            {
                return;
            }

            DirectoryInfo tempdir = licenseFile.Directory;

            FastZip oFastZip = new FastZip();
            string createdZipFile = Path.GetTempFileName(); 
            // Zips the license folder recursively, filtered by the license file name, into a fresh
            // temporary file.
            oFastZip.CreateZip(createdZipFile, tempdir.FullName, true, licenseFile.Name);

            int iReadBytes;
            byte[] oBuf = new byte[256];

            
            using (FileStream inputStream = File.OpenRead(createdZipFile))
            {
                // Copies the zip into the archive stream in 256-byte chunks and flushes it; the
                // temporary zip is then deleted, and any delete failure is ignored.
                while ((iReadBytes = inputStream.Read(oBuf, 0, oBuf.Length)) > 0)
                {
                    stream.Write(oBuf, 0, iReadBytes);
                }
                stream.Flush();
                inputStream.Close();

                if (File.Exists(createdZipFile))
                {
                    try
                    {
                        File.Delete(createdZipFile);
                    }
                    catch { }
                }
            }
            
        }

        /// <summary>
        /// <see cref="IProjectArchiveCategory.SelectByDefault"/>
        /// </summary>
        public bool SelectByDefault
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
