using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.SubversionIntegration;
using SubversionIntegration.Tests;
using Xunit;

namespace ScriptDriverSvn.Tests
{
    /// <summary>Python scripts as the program runs them (--runscript): the script engine loads the drivers, and the scripts use "svn" and the projects' "svn" members.</summary>
    public class ScriptDriverSvnTests
    {
        static IScriptExecutor2 Executor()
        {
            SvnHost.NewFolder();
            IScriptExecutor2 executor = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IScriptEngine2>().CreateScriptExecutor(null);
            executor.LoadDrivers(driver => true);
            return executor;
        }

        static ISvnIntegration Svn => ComponentManager.Singleton.GetSystemInstance<ISvnIntegration>();

        /// <summary>A project of notes A and B imported to a new repository; its URL.</summary>
        static Uri ImportedProject()
        {
            Uri url = new Uri(SvnHost.NewRepository(), "trunk/Demo");
            IProject project = SvnHost.NewProject(SvnHost.NewFolder(), "Imported", "A", "B");
            Svn.ProjectServices.ImportProject(project.Handle, url, "import", null);
            return url;
        }

        static T Run<T>(IScriptExecutor2 executor, string stSource, string stResult)
        {
            executor.ExecuteSource(stSource);
            return executor.ScriptScope.GetVariable<T>(stResult);
        }

        [Fact]
        public void AScriptChecksOutWithSvnAndReadsTheLogAndTheEnumTypes()
        {
            IScriptExecutor2 executor = Executor();
            Uri url = ImportedProject();
            string stFolder = SvnHost.NewFolder();
            string result = Run<string>(executor,
                "p = svn.checkout('" + url.AbsoluteUri + "', r'" + stFolder + "', 'Script')\n" +
                "log = svn.get_log('" + url.AbsoluteUri + "')\n" +
                "result = '%s|%s|%s|%s' % (p.svn.is_versioned, log[0].message, log[0].revision, SvnResolution.TheirsFull)", "result");
            Assert.Equal("True|import|1|TheirsFull", result);
            Assert.Equal(Path.Combine(stFolder, "Script.project"), SystemInstances.Engine.Projects.PrimaryProject.Path);
        }

        [Fact]
        public void AScriptChecksOutAProjectThoughAPlugInsObjectAddedHandlerFails()
        {
            IScriptExecutor2 executor = Executor();
            Uri url = ImportedProject();
            // as a plug-in's handler that needs the main window fails in a console start
            PELTELOR.ElreVia.Core.Objects.ObjectEventHandler failing = (sender, e) => throw new ArgumentNullException("frame");
            SystemInstances.ObjectMgr.ObjectAdded += failing;
            string result;
            try
            {
                result = Run<string>(executor,
                    "p = svn.checkout('" + url.AbsoluteUri + "', r'" + SvnHost.NewFolder() + "', 'Failing')\n" +
                    "result = '%s|%s' % (p.svn.is_versioned, len(p.find('B')))", "result");
            }
            finally
            {
                SystemInstances.ObjectMgr.ObjectAdded -= failing;
            }
            Assert.Equal("True|1", result);
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(new PELTELOR.ElreVia.StandIn.HostMessageCategory()), m => m.Text.StartsWith("A handler of ObjectAdded failed"));
        }

        [Fact]
        public void AScriptCommitsTheProjectAndAnotherWorkingCopyUpdatesToIt()
        {
            IScriptExecutor2 executor = Executor();
            Uri url = ImportedProject();
            int nOther = Svn.ProjectServices.CheckoutProject(url, null, SvnHost.NewFolder(), "Other", false, false, null);
            Run<object>(executor, "p = svn.checkout('" + url.AbsoluteUri + "', r'" + SvnHost.NewFolder() + "', 'Mine')", "p");
            int nMine = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            SvnHost.SetText(nMine, "A", "by script");

            string result = Run<string>(executor,
                "p = projects.primary\n" +
                "before = p.svn.get_version_summary().version_summary\n" +
                "p.svn.commit('from a script')\n" +
                "mixed = p.svn.get_version_summary().version_summary\n" +
                "p.svn.update()\n" +
                "result = '%s|%s|%s|%s' % (before, mixed, p.svn.get_version_summary().version_summary, p.svn.info.revision)", "result");
            Assert.Equal("1M|1:2|2|2", result);

            ((ISvnProjectServices17)Svn.ProjectServices).Update(new[] { Svn.CommonServices.CreateObjectId(nOther, Guid.Empty) }, null);
            Assert.Equal("by script", SvnHost.Text(nOther, "A"));
        }

        [Fact]
        public void AScriptLocksCommitsAndRevertsOneObject()
        {
            IScriptExecutor2 executor = Executor();
            Uri url = ImportedProject();
            Run<object>(executor, "p = svn.checkout('" + url.AbsoluteUri + "', r'" + SvnHost.NewFolder() + "', 'Objects')", "p");
            int nHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            SvnHost.SetText(nHandle, "A", "one");
            SvnHost.SetText(nHandle, "B", "two");

            string result = Run<string>(executor,
                "a = projects.primary.find('A')[0]\n" +
                "b = projects.primary.find('B')[0]\n" +
                "a.svn.lock('mine')\n" +
                "locked = a.svn.is_locked\n" +
                "a.svn.commit('A only')\n" +
                "b.svn.revert()\n" +
                "result = '%s|%s|%s|%s|%s' % (locked, a.svn.is_locked, a.svn.has_modifications, b.svn.has_modifications, a.svn.info.revision)", "result");
            Assert.Equal("True|False|False|False|2", result);
            Assert.Equal("B", SvnHost.Text(nHandle, "B"));
        }

        [Fact]
        public void ANewObjectIsNotVersionedUntilItIsAddedAndCommitted()
        {
            IScriptExecutor2 executor = Executor();
            Uri url = ImportedProject();
            Run<object>(executor, "p = svn.checkout('" + url.AbsoluteUri + "', r'" + SvnHost.NewFolder() + "', 'New')", "p");
            SvnHost.AddNote(SystemInstances.Engine.Projects.PrimaryProject.Handle, "C", "new");

            string result = Run<string>(executor,
                "c = projects.primary.find('C')[0]\n" +
                "before = c.svn.is_versioned\n" +
                "c.svn.add()\n" +
                "added = projects.primary.find('C')[0].svn.is_added\n" +
                "projects.primary.svn.commit('add C', [c])\n" +
                "result = '%s|%s|%s' % (before, added, projects.primary.find('C')[0].svn.is_versioned)", "result");
            Assert.Equal("False|True|True", result);
        }

        [Fact]
        public void RevertingTheProjectToARevisionRefusesLocalChangesUnlessOverwritten()
        {
            IScriptExecutor2 executor = Executor();
            Uri url = ImportedProject();
            Run<object>(executor, "p = svn.checkout('" + url.AbsoluteUri + "', r'" + SvnHost.NewFolder() + "', 'Revert')", "p");
            int nHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            SvnHost.SetText(nHandle, "A", "second");
            Run<object>(executor, "projects.primary.svn.commit('second')", "p");
            SvnHost.SetText(nHandle, "B", "local");

            Assert.Throws<InvalidOperationException>(() => executor.ExecuteSource("projects.primary.svn.revert_project_to_revision(1)"));
            executor.ExecuteSource("projects.primary.svn.revert_project_to_revision(1, True)");
            Assert.Equal("A", SvnHost.Text(nHandle, "A"));
            Assert.Equal("B", SvnHost.Text(nHandle, "B"));
        }

        [Fact]
        public void ADeletedObjectIsRevertedOnlyRecursively()
        {
            IScriptExecutor2 executor = Executor();
            Uri url = ImportedProject();
            Run<object>(executor, "p = svn.checkout('" + url.AbsoluteUri + "', r'" + SvnHost.NewFolder() + "', 'Deleted')", "p");
            int nHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            SystemInstances.ObjectMgr.RemoveObject(nHandle, SvnHost.Find(nHandle, "B"));

            string result = Run<string>(executor,
                "d = projects.primary.svn.get_deleted_children()\n" +
                "result = '%s|%s' % (len(d), d[0].get_name())", "result");
            Assert.Equal("1|B", result);
            Assert.Throws<InvalidOperationException>(() => executor.ExecuteSource("d[0].svn.revert()"));
            executor.ExecuteSource("d[0].svn.revert(True)");
            Assert.Equal("B", SvnHost.Text(nHandle, "B"));
        }

        [Fact]
        public void UpdateToARevisionGivenAsASliceOfTheLogOrANumber()
        {
            IScriptExecutor2 executor = Executor();
            Uri url = ImportedProject();
            Run<object>(executor, "p = svn.checkout('" + url.AbsoluteUri + "', r'" + SvnHost.NewFolder() + "', 'Slices')", "p");
            int nHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            SvnHost.SetText(nHandle, "A", "2");
            executor.ExecuteSource("projects.primary.svn.commit('r2')");

            string result = Run<string>(executor,
                "projects.primary.svn.update_to(1)\n" +
                "result = '%s|%d|%d' % (projects.primary.svn.get_version_summary().version_summary, len(svn.get_log('" + url.AbsoluteUri + "', slice(2, None))), len(svn.get_log('" + url.AbsoluteUri + "', -1)))", "result");
            Assert.Equal("1|1|1", result);
            Assert.Equal("A", SvnHost.Text(nHandle, "A"));
        }
    }
}
