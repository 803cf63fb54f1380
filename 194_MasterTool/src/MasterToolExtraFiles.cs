/*
 * Gathers files to attach to a crash report: the current project file, if a path is known, and a
 * generated text file in the temp folder. That text file lists the profile, the OS and .NET
 * versions, and one line per plug-in that can be resolved. Both steps append to _files, which
 * GetExtraFiles then yields. The interface method takes the path from
 * HandleExceptions.CurrentProjectPath.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using Crash;
using Waa.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace MasterTool
{
    public class MasterToolExtraFiles : ICrashExtraFiles
    {
        private List<CrashExtraFile> _files = new List<CrashExtraFile>();

        /// <summary>
        /// Iterator method: nothing is created until the result is enumerated, and each enumeration
        /// repeats both steps.
        /// </summary>
        // 017's contract asks without the project path (written for this build; 194 was built against a newer crash library).
        IEnumerable<CrashExtraFile> ICrashExtraFiles.GetExtraFiles() => GetExtraFiles(HandleExceptions.CurrentProjectPath);

        public IEnumerable<CrashExtraFile> GetExtraFiles(string projectPath)
        {
            CreateProjectFile(projectPath);
            CreateVersionsFile();

            foreach (CrashExtraFile ef in _files)
                yield return ef;
        }

        [SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "This is the final exception report. Cann't handle other exception.")]
        public void CreateVersionsFile()
        {
            var cm = ComponentManager.Singleton;

            StreamWriter sw = null;
            try
            {
                // GetTempFileName creates an empty file and returns its path, and CreateText
                // overwrites that file. Failures here or in the header lines are not caught, so
                // the method exits before the file is added to _files.
                var tempFilePath = Path.GetTempFileName();
                sw = File.CreateText(tempFilePath);

                sw.WriteLine("--------------------------------------------------------------------------------");
                sw.WriteLine(" " + cm.ActiveProfileName + " Versions File ");
                sw.WriteLine(" Created at: {0} ", DateTime.Now.ToLongDateString());
                sw.WriteLine("--------------------------------------------------------------------------------");
                sw.WriteLine(TabbedOutput("Startup Profile:", cm.ActiveProfileName));
                sw.WriteLine(TabbedOutput("OS Version:", Environment.OSVersion.ToString()));
                sw.WriteLine(TabbedOutput(".NET Version:", Environment.Version.ToString()));
                sw.WriteLine("- - - - - - - - - -");

                IEnumerable<Guid> plugInGuids = cm.PlugInCache.GetPlugInsFast();
                foreach (var plugInGuid in plugInGuids)
                {
                    // The empty catch below drops any failure for one plug-in, so a bad entry is
                    // skipped and the remaining plug-ins are still listed.
                    try
                    {
                        PlugInName name = null;
                        Version ver = null;
                        var plugInVersions = cm.PlugInCache.GetPlugInVersionsFast(plugInGuid);
                        PlugInInformation info;

                        // Without an active profile there is no version constraint, so the first
                        // version in the cache's list is used. An empty list leaves Version()
                        // (0.0), and a null list throws in the foreach, so the catch skips that
                        // plug-in.
                        if (cm.ActiveProfile == null)
                        {
                            // Dummy profile is used - get first available PlugIn version
                            ver = new Version();

                            foreach (var version in plugInVersions)
                            {
                                ver = version;
                                break;
                            }

                            name = new PlugInName(plugInGuid, ver);
                        }
                        else
                        {
                            // With a profile, a plug-in is left out when it has no versions, no
                            // constraint, or no version that matches the constraint.
                            VersionConstraint vc = cm.ActiveProfile.GetVersionConstraint(plugInGuid);
                            if (plugInVersions == null || vc == null)
                                continue;

                            ver = vc.FindVersionFast(plugInVersions);
                            if (ver == null)
                                continue;

                            name = new PlugInName(plugInGuid, ver);
                        }

                        info = cm.PlugInCache.GetPlugInInformation(name);
                        sw.WriteLine(TabbedOutput(info.Title, ver.ToString()));
                    }
                    catch
                    {
                    }
                }

                // The file is registered before the finally closes the writer, so it is complete
                // once this method returns.
                _files.Add(new CrashExtraFile("Versions.txt", tempFilePath));
            }
            finally
            {
                sw?.Close();
            }
        }

        public void CreateProjectFile(string projectPath)
        {
            // A null or empty path adds nothing; otherwise the project file itself is attached
            // under its own file name.
            if (!string.IsNullOrEmpty(projectPath))
                _files.Add(new CrashExtraFile(Path.GetFileName(projectPath), projectPath));
        }

        /// <summary>
        /// Pads the label with a space and then dots up to 40 characters, then adds a space and the
        /// value. Example: "OS Version:" is 11 characters, plus a space makes 12, and 28 dots bring
        /// it to 40, so the value starts at character 42. Labels of 39 or more characters get no
        /// dots.
        /// </summary>
        private static string TabbedOutput(string st1, string st2)
        {
            StringBuilder retString = new StringBuilder();

            retString.Append(st1);
            retString.Append(' ');
            while (retString.Length < 40)
                retString.Append('.');
            retString.Append(' ');
            retString.Append(st2);

            return retString.ToString();
        }
    }
}
