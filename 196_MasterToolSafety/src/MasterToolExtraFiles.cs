/*
 * Builds the extra files attached to a crash report: the open primary project, if there is one,
 * and a temporary text file listing the profile, the OS and .NET versions and one version per
 * cached plugin. GetExtraFiles calls CreateProjectFile and then CreateVersionsFile, which both
 * append to the shared _files list, and only then yields that list's entries, so the project entry
 * comes first. TabbedOutput lines up each label and value in the versions file.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using Crash;
using System.IO;

namespace MasterToolSafety
{
    public class MasterToolExtraFiles : ICrashExtraFiles
    {
        #region ICrashExtraFiles Members

        /// <summary>
        /// Being an iterator, this does nothing until enumeration starts; every new enumeration
        /// writes another versions file and appends both entries again to the same list, which is
        /// never cleared, so earlier entries are yielded as well.
        /// </summary>
        public IEnumerable<CrashExtraFile> GetExtraFiles()
        {
            CreateProjectFile();
            CreateVersionsFile(PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton);

            foreach (CrashExtraFile file in _files)
            {
                yield return file;
            }
        }

        #endregion

        /// <summary>
        ///     Cria um arquivo teste que mostra as versões dos plugins associadas com a ferramenta.
        /// </summary>
        /// <param name="componentMgr">Component Manager da ferramenta</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exception catching is appropriate here")]
        public void CreateVersionsFile(PELTELOR.ElreVia.Core.Components.ComponentManager componentMgr)
        {
            StreamWriter streamWriter = null;
            try
            {
                // GetTempFileName creates an empty, uniquely named file; the crash entry shows it
                // as Versions.txt but points at this path.
                string fileName = Path.GetTempFileName();

                streamWriter = File.CreateText(fileName);

                streamWriter.WriteLine("--------------------------------------------------------------------------------");
                streamWriter.WriteLine(" " + SafetyToolOem.OemCustom.Instance.ProductIdentification + " Versions File ");
                streamWriter.WriteLine(" Created at: {0} ", DateTime.Now.ToLongDateString());
                streamWriter.WriteLine("--------------------------------------------------------------------------------");
                streamWriter.WriteLine(TabbedOutput("Startup Profile:", componentMgr.ActiveProfileName));
                streamWriter.WriteLine(TabbedOutput("OS Version:", System.Environment.OSVersion.ToString()));
                streamWriter.WriteLine(TabbedOutput(".NET Version:", System.Environment.Version.ToString()));
                streamWriter.WriteLine();
                // Each cached plugin gets one line with its title and chosen version; an exception
                // for one plugin drops only its line, and the loop goes on.
                foreach (Guid plugInID in componentMgr.PlugInCache.GetPlugInsFast())
                {
                    try
                    {
                        PELTELOR.ElreVia.Core.Components.PlugInName pName = null;
                        Version actualVersion = null;
                        IEnumerable<Version> enmVersions = componentMgr.PlugInCache.GetPlugInVersionsFast(plugInID);
                        // With no active profile, the first listed version is used; an empty list
                        // leaves the default Version, printed as 0.0, and a null list throws, so
                        // that plugin is skipped.
                        if (componentMgr.ActiveProfile == null)
                        {
                            //A versão pode ser qualquer uma, portanto pega a primeira 
                            actualVersion = new Version();
                            foreach (Version v in enmVersions)
                            {
                                actualVersion = v;
                                break;
                            }
                            pName = new PELTELOR.ElreVia.Core.Components.PlugInName(plugInID, actualVersion);
                        }
                        else
                        {
                            PELTELOR.ElreVia.Core.Components.VersionConstraint verConstraint = componentMgr.ActiveProfile.GetVersionConstraint(plugInID);

                            // With a profile, a plugin is listed only if it has versions, the
                            // profile constrains it and the constraint picks one of them.
                            if ((enmVersions == null) || (verConstraint == null))
                            {
                                continue;
                            }
                            else
                            {
                                actualVersion = verConstraint.FindVersionFast(enmVersions);
                                if (actualVersion == null)
                                {
                                    continue;
                                }
                            }

                            pName = new PELTELOR.ElreVia.Core.Components.PlugInName(plugInID, actualVersion);
                        }
                        PELTELOR.ElreVia.Core.Components.PlugInInformation pInformation = componentMgr.PlugInCache.GetPlugInInformation(pName);
                        streamWriter.WriteLine(TabbedOutput(pInformation.Title, actualVersion.ToString()));
                    }
                    catch
                    {
                    } 
                }
                // This is reached only if the loop finishes; an exception thrown earlier
                // propagates without adding the entry, and finally closes the writer either way.
                _files.Add(new CrashExtraFile("Versions.txt", fileName));
            }
            finally
            {
                if (streamWriter != null) streamWriter.Close();
            }
        }

        /// <summary>
        ///     Cria um arquivo com o projeto aberto atualmente.
        /// </summary>
        public void CreateProjectFile()
        {
            if (PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                // The entry is named by the bare file name, e.g. a path ending in Plant.prj gives
                // Plant.prj, and points at the full project path.
                _files.Add(new CrashExtraFile(Path.GetFileName(PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Path),
                                              PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Path));
            }
        }

        /// <summary>
        /// Pads the label to 40 characters with a space and dots, then adds a space and the value;
        /// e.g. "OS Version:" is 11 characters, plus a space makes 12, so 28 dots follow. Labels of
        /// 39 characters or more get no dots.
        /// </summary>
        private static string TabbedOutput(string st1, string st2)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(st1);
            sb.Append(' ');
            while (sb.Length < 40)
            {
                sb.Append('.');
            }
            sb.Append(' ');
            sb.Append(st2);

            return sb.ToString();
        }

        private List<CrashExtraFile> _files = new List<CrashExtraFile>();
    }
}
