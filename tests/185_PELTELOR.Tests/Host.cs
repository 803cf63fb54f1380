using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectCompare;
using Xunit;

// The tests of all classes share the one host (Host.Start): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProjectCompare.Tests
{
    /// <summary>The stand-in host as the program starts it (system instances, main window), with projects of text objects.</summary>
    internal static class Host
    {
        internal static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        internal static readonly Guid GUID_DIFFVIEWFACTORY = new Guid("{D88D5B21-A5A3-44be-9A00-A0C03DAB7E84}");

        internal static readonly MessageRecorder Messages = new MessageRecorder();

        static IFrame s_frame;

        static readonly List<string> s_files = new List<string>();

        internal static IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        /// <summary>Starts the host once (with its main window); closes the projects and views of an earlier test.</summary>
        internal static IFrame Start()
        {
            if (s_frame == null)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                s_frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
                SystemInstances.Engine.Frame = s_frame;
                ((IEngine2)SystemInstances.Engine).SetMessageService(Messages);
                s_frame.Form.Show();
            }
            SystemInstances.Engine.Frame = s_frame;
            foreach (IView view in s_frame.GetViews())
                s_frame.CloseView(view);
            foreach (IProject project in SystemInstances.Engine.Projects.Projects)
                project.Close();
            foreach (string stFile in s_files.Where(File.Exists))
                File.Delete(stFile);
            s_files.Clear();
            Messages.Clear();
            Application.DoEvents();
            return s_frame;
        }

        /// <summary>A project of text objects named by the keys; the primary project when asked.</summary>
        internal static int CreateProject(bool bPrimary, params (string Name, string Text)[] objects)
        {
            string stPath = Path.Combine(Path.GetTempPath(), "185test_" + Guid.NewGuid().ToString("N") + ".project");
            s_files.Add(stPath);
            int nProject = SystemInstances.Engine.Projects.CreateProject(stPath, bPrimary).Handle;
            foreach (var obj in objects)
                ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new TextObject { Text = obj.Text }, obj.Name, -1);
            return nProject;
        }

        /// <summary>Saves the project into a project file and closes it; returns the file.</summary>
        internal static string SaveAndClose(int nProject)
        {
            string stPath = SystemInstances.Engine.Projects.GetProjectByHandle(nProject).Path;
            using (var file = File.Create(stPath))
                ObjectMgr.SaveProject(nProject, file, Path.GetFileName(stPath));
            SystemInstances.Engine.Projects.GetProjectByHandle(nProject).Close();
            return stPath;
        }

        internal static TextObject Find(int nProject, string stName)
        {
            Guid guid = ObjectMgr.GetAllObjects(nProject, stName).Single();
            return (TextObject)ObjectMgr.GetObjectToRead(nProject, guid).Object;
        }

        /// <summary>The names of the project's objects with their texts ("name=text"), sorted.</summary>
        internal static string[] Content(int nProject)
        {
            return ObjectMgr.GetAllObjects(nProject).Select(g => ObjectMgr.GetObjectToRead(nProject, g))
                .Select(m => m.Name + "=" + ((TextObject)m.Object).Text).OrderBy(s => s).ToArray();
        }

        /// <summary>The diff views open in the main window.</summary>
        internal static IDiffView[] DiffViews()
        {
            return SystemInstances.Engine.Frame.GetViews(GUID_DIFFVIEWFACTORY).Cast<IDiffView>().ToArray();
        }

        /// <summary>The viewers shown in the view (or in any open window): the embedded project or object viewers, outermost first.</summary>
        internal static IEnumerable<IEmbeddedDiffViewer> OpenViewers(IView view = null)
        {
            var roots = view != null ? new[] { (Control)view } : Application.OpenForms.Cast<Control>().ToArray();
            return roots.SelectMany(Controls).OfType<IEmbeddedDiffViewer>();
        }

        static IEnumerable<Control> Controls(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                    yield return grandChild;
            }
        }
    }

    /// <summary>The messages shown, in order; prompts take the answer set for them (else their default).</summary>
    internal class MessageRecorder : IMessageService3
    {
        readonly List<string> _messages = new List<string>();

        internal PromptResult? PromptAnswer { get; set; }

        internal string[] All => _messages.ToArray();

        internal void Clear()
        {
            _messages.Clear();
            PromptAnswer = null;
        }

        public void Error(string stMessage) => _messages.Add("Error: " + stMessage);
        public void Warning(string stMessage) => _messages.Add("Warning: " + stMessage);
        public void Information(string stMessage) => _messages.Add("Information: " + stMessage);
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Error(stMessage);
        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Warning(stMessage);
        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Information(stMessage);

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            _messages.Add("Prompt: " + stMessage);
            return PromptAnswer ?? defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            selection = new bool[items == null ? 0 : items.Length];
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) => Prompt(stMessage, choice, defaultResult);
        public void ResetStoredResult(string stStoredResultKey) { }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
    }
}
