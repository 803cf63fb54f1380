/*
 * Acts as a plug-in factory, identified by its TypeGuid, that checks, probes, opens, creates and
 * imports file-system test repositories. A location is accepted only if it is an existing rooted
 * directory that contains TestRepository.xml, and both ProbeLocation and Import rely on that
 * check. Open, Create and the wizards end by constructing a FileSystemTestRepository.
 * OpenImportWizard chains the import dialog, a progress dialog from APEnvironment and Import, with
 * the progress dialog receiving conversion messages.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Controls;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
    [TypeGuid("{B19EA969-E4D2-40EC-ABC6-5112E5726D10}")]
    public class TestRepositoryFileSystemFactory : ITestRepositoryFactory,
        ITestRepositoryFileSystemFactory,
        ITestRepositoryCreationFactory,
        ITestRepositoryImportFactory
    {

        #region ITestRepositoryFactory Members

        public string Name
        {
            get
            {
                return Strings.Factory_Name;
            }
        }

        public string Description
        {
            get
            {
                return Strings.Factory_Description;
            }
        }

        /// <summary>
        /// A null or empty location throws instead of returning false. "C:\Tests" that contains
        /// TestRepository.xml passes, but the relative "Tests" fails even when that directory
        /// exists.
        /// </summary>
        public bool CheckLocation(string stLocation)
        {
            if (string.IsNullOrEmpty(stLocation))
            {
                throw new ArgumentNullException("stLocation");
            }
            return System.IO.Directory.Exists(stLocation)
                && System.IO.Path.IsPathRooted(stLocation)
                && System.IO.File.Exists(Path.Combine(stLocation, "TestRepository.xml"));
        }

        /// <summary>
        /// Constructing the repository is the probe. Obsolete repositories that can be imported or
        /// upgraded still return true, and the exception is handed back so the caller can tell them
        /// apart. Any other failure returns false with its exception, and a location that fails
        /// CheckLocation returns false with exception null.
        /// </summary>
        public bool ProbeLocation(string stLocation, out Exception exception)
        {
            exception = null;
            if (CheckLocation(stLocation))
            {
                try
                {
                    new FileSystemTestRepository(stLocation);
                }
                catch(ObsoleteButImportableTestRepositoryException ex)
                {
                    exception = ex;
                    return true;
                }
                catch(ObsoleteButUpgradableTestRepositoryException e)
                {
                    exception = e;
                    return true;
                }
                catch (Exception e)
                {
                    exception = e;
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public ITestRepository Open(string stLocation)
        {
            if (string.IsNullOrEmpty(stLocation))
            {
                throw new ArgumentNullException("stLocation");
            }
            return new FileSystemTestRepository(stLocation);
        }

        public ITestRepository OpenWizard()
        {
            CreateWizardDialog createDlg = new CreateWizardDialog();
            // The dialog is modal over the frame form, and any result other than OK returns null.
            if (createDlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                return new FileSystemTestRepository(createDlg.RepositoryLocation);
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region ITestRepositoryFileSystemFactory Members

        /// <summary>
        /// imports the test repository located at stOriginalLocation and converts it to a test suite 
        /// at the location stDestinationLocation
        /// </summary>
        public ITestRepository Import(string stOriginalLocation, string stDestinationLocation, RepositoryConversionCallback callback)
        {
            if (string.IsNullOrEmpty(stOriginalLocation))
            {
                throw new ArgumentNullException("stOriginalLocation");
            }
            if (string.IsNullOrEmpty(stDestinationLocation))
            {
                throw new ArgumentNullException("stDestinationLocation");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            // An invalid source is reported through the callback as an Error and yields null
            // rather than an exception.
            if (!CheckLocation(stOriginalLocation))
            {
                callback(ConversionMessageSeverity.Error, Strings.Error_TheSpecifiedOriginalLocationIsInvalid);
                return null;
            }
            else
            {
                return FileSystemTestRepository.Import(stOriginalLocation, stDestinationLocation, callback);
            }
        }

        /// <summary>
        /// opens the wizard that guides through the import and conversion of the test repository 
        /// located at the location stLocation
        /// </summary>
        /// <param name="stLocation">the location to import the repository at</param>
        /// <returns>the converted repository</returns>
        public ITestRepository OpenImportWizard(string stLocation)
        {
            ITestRepository repository = null;
            ImportWizardDialog dlg = new ImportWizardDialog();
            dlg.SourceLocation = stLocation;
            // Cancelling this dialog skips the import and returns null.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                IImportProgressDialog progress = APEnvironment.CreateImportProgressDialog();
                try
                {
                    ((Form)progress).Show();
                    repository = Import(stLocation, dlg.DestinationLocation, new RepositoryConversionCallback(progress.ConversionCallback));
                    // Finish runs only after a successful import. On failure the form is closed
                    // and throw; rethrows the original exception with its stack.
                    progress.Finish();
                }
                catch (Exception)
                {
                    ((Form)progress).Close();
                    throw;
                }
            }
            return repository;
        }

        #endregion

        #region ITestRepositoryCreationFactory Members

        public ITestRepository Create(string stLocation)
        {
            if (string.IsNullOrEmpty(stLocation))
            {
                throw new ArgumentNullException("stLocation");
            }
            // The repository is opened only after Create returns, so an exception from Create
            // leaves nothing opened.
            FileSystemTestRepository.Create(stLocation);
            return new FileSystemTestRepository(stLocation);
        }


        #endregion
    }
}
