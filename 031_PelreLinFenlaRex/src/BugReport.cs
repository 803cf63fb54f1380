/*
 * Collects diagnostics for an unhandled exception into a zip archive, then either saves the
 * archive to disk or passes it to an external mail-sending program. The constructor writes two
 * temporary text files right away: one holds the exception chain, the other the environment and
 * plug-in versions. SetOptions then records the user's description and choices, and Process picks
 * the route. Both routes go through CreateBugReportArchive, which packs the two files, plus the
 * primary project file when asked for and present. Dispose deletes the two temporary files, so it
 * belongs after Process has finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Security;
using PelreLin.FenlaRex.Properties;

namespace PelreLin.FenlaRex
{
    public class BugReport : IDisposable
    {
        /// <summary>
        /// Both arguments are required. The diagnostics are captured here, at construction, rather
        /// than later, so the temp files exist for the object's whole lifetime whatever options are
        /// chosen afterwards.
        /// </summary>
        public BugReport(Exception ex, ComponentManager componentMgr)
        {
            if (ex == null)
            {
                throw new ArgumentNullException(@"ex");
            }

            if (componentMgr == null)
            {
                throw new ArgumentNullException(@"componentMgr");
            }

            _stExceptionFile = CreateExceptionFile(ex);
            _stVersionsFile = CreateVersionsFile(componentMgr);
        }

        ~BugReport()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard dispose pattern. The temp files are deleted only on an explicit Dispose; the
        /// finalizer path just marks the object disposed and leaves any files in the temp folder.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (_bDisposed)
            {
                return;
            }

            if (bDisposing)
            {
                if (File.Exists(_stExceptionFile))
                {
                    File.Delete(_stExceptionFile);
                }

                if (File.Exists(_stVersionsFile))
                {
                    File.Delete(_stVersionsFile);
                }
            }

            _bDisposed = true;
        }

        /// <summary>
        /// Call before Process. Without it the defaults apply: an empty description, no sending and
        /// no project file, so Process falls through to saving.
        /// </summary>
        public void SetOptions(string stUserDescription, bool bSend, bool bIncludeProject)
        {
            if (stUserDescription == null)
            {
                throw new ArgumentNullException(@"stUserDescription");
            }

            _stUserDescription = stUserDescription;
            _bSend = bSend;
            _bIncludeProject = bIncludeProject;
        }

        /// <summary>
        /// With autoSaveCrashReport set, the send choice is ignored and the archive goes straight
        /// to the crash-report folder with no dialog. Otherwise the archive is sent if the user
        /// asked for that, or saved through a file dialog.
        /// </summary>
        public void Process(bool autoSaveCrashReport = false)
        {
            if (_bSend && (!autoSaveCrashReport))
            {
                try
                {
                    SendTo(BugReport_SendToName, BugReport_SendToAddress);
                }
                catch
                {
                    MessageBox.Show(Resources.BUGREPORT_SEND_FAILDE, Resources.BugReport_MsgBox_Cap_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    // Clearing the flag makes the recursive call take the save branch with a
                    // dialog. A failed send therefore offers exactly one fallback save, never
                    // another send attempt.
                    _bSend = false;
                    Process();
                }
            }
            else
            {
                try
                {
                    Save(autoSaveCrashReport);
                }
                catch
                {
                    MessageBox.Show(Resources.BUGREPORT_SAVE_FAILED, Resources.BugReport_MsgBox_Cap_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// A file name comes either from the crash-report folder or from the user. Only when a name
        /// exists is the archive written.
        /// </summary>
        private void Save(bool autoSaveCrashReport = false)
        {
            string fileName = null;
            if (autoSaveCrashReport)
            {
                // The generated name has no extension; CreateBugReportArchive appends ".zip" when
                // it builds the archive path.
                fileName = GetCrashReportFileName();
            }
            else
            {
                SaveFileDialog fileDlg = new SaveFileDialog();
                fileDlg.DefaultExt = @".zip";
                fileDlg.Filter = Resources.BugReport_SaveFileDialog_Filter;
                fileDlg.Title = Resources.BugReport_SaveFileDialog_Title;

                // Cancelling leaves fileName null, so nothing is written and no error is shown.
                bool result = (fileDlg.ShowDialog() == DialogResult.OK);
                if (result)
                {
                    fileName = fileDlg.FileName;
                }
            }

            if (fileName != null)
            {
                CreateBugReportArchive(fileName);
            }
        }

        /// <summary>
        /// Builds prefix, timestamp and process id joined by underscores, for example
        /// "CrashReport_&lt;timestamp&gt;_4242" for process 4242. The process id keeps names apart
        /// when two processes crash within the same formatted timestamp.
        /// </summary>
        private static String GetCrashReportFileName()
        {
            const string CrashFilenamePrefix = "CrashReport";

            String timestamp = DateTime.Now.ToString(Resources.BugReport_DateFormat);
            int processId = System.Diagnostics.Process.GetCurrentProcess().Id;

            String filename = String.Format("{0}_{1}_{2}",
                CrashFilenamePrefix, timestamp, processId);
            var path = CreateCrashReportPath();
            return Path.Combine(path, filename);
        }

        /// <summary>
        /// Returns the CrashReports folder under the machine-wide application data folder.
        /// CreateDirectory also creates the intermediate AP folder if it is missing.
        /// </summary>
        private static String CreateCrashReportPath()
        {
            String commonAppDataAP = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"AP");
            String crashReportsPath = Path.Combine(commonAppDataAP, @"CrashReports");
            if (!Directory.Exists(crashReportsPath))
            {
                Directory.CreateDirectory(crashReportsPath);
            }
            return crashReportsPath;
        }

        /// <summary>
        /// Only builds a random path with the given extension in the temp folder; the file itself
        /// is not created here.
        /// </summary>
        private string GetTempFile(string extension)
        {
            return Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), extension);
        }

        /// <summary>
        /// Packs the archive into a temp file and writes the mail details to a temp XML file. It
        /// then runs SendBugReport.exe from the common folder with that XML path and waits for it
        /// to exit. A non-zero exit code becomes an exception, which Process turns into the
        /// send-failed message.
        /// </summary>
        private void SendTo(string stName, string stAddress)
        {
            string stArchiveName = CreateBugReportArchive(GetTempFile(@".zip"));
            string stSendBugReportExe = Path.Combine(ComponentManager.Singleton.Common32Folder, @"SendBugReport.exe");
            SendMailData data = new SendMailData();
            data.Name = stName;
            data.Address = stAddress;
            data.Description = _stUserDescription;
            data.AttachmentPath = stArchiveName;

            data.Subject = "DIADesigner-AX Bug Report";
            data.AttachmentName = "BugReport.zip";

            // serialize *.xml with data for SendBugReport.exe
            XmlSerializer serializer = new XmlSerializer(typeof(SendMailData));
            string stOptionsFile = GetTempFile(@".xml");
            // The options file is closed before the child process starts, so the child can open
            // it.
            FileStream fs = File.Create(stOptionsFile);
            serializer.Serialize(fs, data);
            fs.Close();

            // Quoting keeps a temp path that contains spaces as a single argument.
            string stArgs = string.Format(@"""{0}""", stOptionsFile);

            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(stSendBugReportExe, stArgs);
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                // Output is redirected so the child's error text can be read after it exits. On a
                // non-zero exit, that text becomes the exception message.
                psi.RedirectStandardOutput = true;

                System.Diagnostics.Process proc = System.Diagnostics.Process.Start(psi);
                proc.WaitForExit();

                if (proc.ExitCode != 0)
                {
                    string stError = proc.StandardOutput.ReadToEnd();
                    throw new ApplicationException(stError);
                }
            }
            finally
            {
                // Both temp files are removed whether the send succeeded or threw.
                if (File.Exists(stArchiveName))
                {
                    File.Delete(stArchiveName);
                }

                if (File.Exists(stOptionsFile))
                {
                    File.Delete(stOptionsFile);
                }
            }
        }

        /// <summary>
        /// Packs the exception and versions files under the fixed entry names "Exception" and
        /// "Versions". The primary project file is added under its own file name only when it was
        /// requested, an engine and primary project exist, and the project file is on disk.
        /// </summary>
        private string CreateBugReportArchive(string stFileName)
        {
            string[] stFiles;
            string[] stNames;

            // EngineOrNull is checked first so that Engine is read only when an engine exists. The
            // checks short-circuit left to right.
            if (_bIncludeProject && (SystemInstances.EngineOrNull != null) &&
                 (SystemInstances.Engine.Projects.PrimaryProject != null) &&
                 File.Exists(SystemInstances.Engine.Projects.PrimaryProject.Path))
            {
                stFiles = new string[]
                {
                    _stExceptionFile,
                    _stVersionsFile,
                    SystemInstances.Engine.Projects.PrimaryProject.Path
                };

                // Entry names pair with stFiles by index, so both arrays must stay in the same
                // order and have the same length.
                stNames = new string[]
                {
                    @"Exception",
                    @"Versions",
                    Path.GetFileName(SystemInstances.Engine.Projects.PrimaryProject.Path)
                };
            }
            else
            {
                stFiles = new string[]
                {
                    _stExceptionFile,
                    _stVersionsFile,
                };

                stNames = new string[]
                {
                    @"Exception",
                    @"Versions"
                };
            }

            string stPath = Path.GetDirectoryName(stFileName);
            string stRealFileName = Path.GetFileNameWithoutExtension(stFileName);

            // The zip path keeps the directory and base name but forces ".zip". "C:\r\report.zip"
            // stays as it is, and a crash name such as "CrashReport_<timestamp>_4242" becomes
            // "CrashReport_<timestamp>_4242.zip".
            string stZipFile = Path.Combine(stPath, stRealFileName + @".zip");

            ZipHelper.Pack(stZipFile, stFiles, stNames, 9);

            return stFileName;
        }

        /// <summary>
        /// Writes a header, then one block per exception, starting with the outermost and following
        /// InnerException to the end of the chain. Returns the random temp path, and the writer is
        /// closed even if writing fails.
        /// </summary>
        private static string CreateExceptionFile(Exception ex)
        {
            StreamWriter sw = null;

            try
            {
                string stFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                sw = File.CreateText(stFileName);

                sw.WriteLine(@"--------------------------------------------------------------------------------");
                sw.WriteLine(@" DIADesigner-AX Exception File ");
                sw.WriteLine(@" Created at: {0} ", DateTime.Now.ToLongDateString());
                sw.WriteLine(@"--------------------------------------------------------------------------------");

                while (ex != null)
                {
                    sw.Write(GetExceptionInfo(ex));
                    sw.WriteLine(@"- - - - - - - - - -");

                    ex = ex.InnerException;
                }

                return stFileName;
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        private static string GetExceptionInfo(Exception ex)
        {
            // An exception that was never thrown has no stack trace, so its section is left empty
            // instead of failing on null.
            string stStackTrace = String.Empty;

            if (ex.StackTrace != null)
            {
                stStackTrace = @"   " + ex.StackTrace.Trim();
            }

            StringBuilder stb = new StringBuilder();
            stb.AppendFormat(@"Type:       {0}" + Environment.NewLine, ex.GetType().AssemblyQualifiedName);
            stb.AppendFormat(@"Message:    {0}" + Environment.NewLine, ex.Message);
            stb.AppendFormat(@"Source:     {0}" + Environment.NewLine, ex.Source);
            stb.AppendFormat(@"Stack trace:" + Environment.NewLine + @"{0}" + Environment.NewLine, stStackTrace);

            // For a ReflectionTypeLoadException, this recurses into GetExceptionInfo for each
            // loader exception, so their details are nested inside this block.
            AppendLoaderExceptions(ex, stb);
            return stb.ToString();
        }

        private static void AppendLoaderExceptions(Exception ex, StringBuilder result)
        {
            ReflectionTypeLoadException e = ex as ReflectionTypeLoadException;
            if ((e != null) && (e.LoaderExceptions != null) && (e.LoaderExceptions.Any()))
            {
                result.AppendLine(@"Loader Exceptions");
                foreach (Exception loaderEx in e.LoaderExceptions)
                {
                    result.AppendLine(GetExceptionInfo(loaderEx));
                }
            }
        }

        /// <summary>
        /// Writes the startup profile, OS and runtime versions. After that comes one line per
        /// plug-in, giving its title and the version the active profile's constraint picks from the
        /// cached versions.
        /// </summary>
        private static string CreateVersionsFile(ComponentManager componentMgr)
        {
            StreamWriter sw = null;

            try
            {
                string stFileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                sw = File.CreateText(stFileName);

                sw.WriteLine(@"--------------------------------------------------------------------------------");
                sw.WriteLine(@" DIADesigner-AX Versions File ");
                sw.WriteLine(@" Created at: {0} ", DateTime.Now.ToLongDateString());
                sw.WriteLine(@"--------------------------------------------------------------------------------");

                sw.WriteLine(TabbedOutput(@"Startup profile:", componentMgr.ActiveProfileName));
                sw.WriteLine(TabbedOutput(@"OS version:", Environment.OSVersion.ToString()));
                sw.WriteLine(TabbedOutput(@".NET version:", Environment.Version.ToString()));

                sw.WriteLine(@"- - - - - - - - - -");

                IEnumerable<Guid> availablePlugIns = componentMgr.PlugInCache.GetPlugInsFast();
                foreach (Guid plugInId in availablePlugIns)
                {
                    try
                    {
                        IEnumerable<Version> availableVersions = componentMgr.PlugInCache.GetPlugInVersionsFast(plugInId);
                        VersionConstraint versCons = componentMgr.ActiveProfile.GetVersionConstraint(plugInId);

                        // A plug-in is skipped when it has no cached versions, no constraint in
                        // the active profile, or no version that satisfies the constraint.
                        if ((availableVersions == null) || (versCons == null))
                        {
                            continue;
                        }

                        Version version = versCons.FindVersionFast(availableVersions);
                        if (version == null)
                        {
                            continue;
                        }

                        PlugInName plugfullName = new PlugInName(plugInId, version);
                        PlugInInformation plugInfo = componentMgr.PlugInCache.GetPlugInInformation(plugfullName);

                        // Any exception while handling a single plug-in is swallowed by the catch
                        // below. One bad plug-in only drops its own line and the rest are still
                        // listed.
                        sw.WriteLine(TabbedOutput(plugInfo.Title, version.ToString()));
                    }
                    catch
                    {
                        // maintain *.ver file error free
                    }
                }

                return stFileName;
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Pads the label with dots to a fixed width of 40 characters before the value. For "OS
        /// version:" (11 chars), the label plus a space makes 12, then 28 dots reach 40, then a
        /// space and the value. A label of 40 or more characters gets no dots.
        /// </summary>
        private static string TabbedOutput(string st1, string st2)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(st1);
            sb.Append(@" ");

            while (sb.Length < 40)
            {
                sb.Append(@".");
            }

            sb.Append(@" ");
            sb.Append(st2);

            return sb.ToString();
        }

        /// <summary>
        /// Carries the mail details to SendBugReport.exe through XmlSerializer. That is why it is
        /// public, has a parameterless constructor and uses settable properties.
        /// </summary>
        [Serializable]
        public class SendMailData
        {
            public SendMailData()
            {
            }

            public string Name { get; set; }
            public string Address { get; set; }
            public string Description { get; set; }

            public string Subject { get; set; }
            public string AttachmentName { get; set; }
            public string AttachmentPath { get; set; }
        }

        #region Private Fields

        /// <summary>
        /// Temp paths set once by the constructor, packed into every archive and deleted by
        /// Dispose.
        /// </summary>
        private readonly string _stExceptionFile;
        private readonly string _stVersionsFile;

        private string _stUserDescription = string.Empty;
        private bool _bSend;
        private bool _bIncludeProject;
        private bool _bDisposed;

        #endregion

        private const string BugReport_SendToName = @"Example Industrial Corp. - Technical Support";
        private const string BugReport_SendToAddress = @"techsupport@vendor.example";
    }
}
