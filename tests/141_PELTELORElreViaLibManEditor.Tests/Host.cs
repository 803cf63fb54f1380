using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LibManEditor.Tests
{
    /// <summary>
    /// The stand-in host with its main window, started once from the test bin/ with a settings file beside it that puts the
    /// system library repository into a folder of this run; libraries are made there and installed.
    /// </summary>
    static class Host
    {
        internal static readonly Guid FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        internal static readonly Guid LIBMAN_FACTORY = new Guid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}");
        internal static readonly Guid EDITOR_FACTORY = new Guid("{78fa3d43-ff87-4a55-afd9-01af9c71005d}");
        internal static readonly Guid MANAGED_LIBRARY_MANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        internal static readonly Guid FOLDER = new Guid("{738BEA1E-99BB-4f04-90BB-A7A567E74E3A}");
        static readonly Guid PROJECT_INFO_OBJECT = new Guid("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}");
        static readonly Guid PROJECT_INFO_OBJECT_GUID = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        static readonly Guid VERSION = new Guid("{78562ae7-5a2e-4542-9033-c5c093009235}");

        static readonly Lazy<string> s_root = new Lazy<string>(Start);
        static IFrame s_frame;

        internal static readonly RecordingMessageService Messages = new RecordingMessageService();

        internal static string Root => s_root.Value;

        static string Start()
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            string stRoot = Path.Combine(Path.GetTempPath(), "LibManEditorTests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(stRoot, "Sources"));
            string stSettings = Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
            Directory.CreateDirectory(stSettings);
            File.WriteAllText(Path.Combine(stSettings, "RepositoryLocations.ini"),
                "[Default]\nManaged Libraries=" + Path.Combine(stRoot, "Managed Libraries") + "\nLibrary Documentation=" + Path.Combine(stRoot, "LibDoc") + "\n");
            ComponentManager.Singleton.CreateSystemInstances(null);
            ((IEngine2)SystemInstances.Engine).SetMessageService(Messages);
            s_frame = ComponentManager.Singleton.CreateInstance<IFrame>(FRAME);
            SystemInstances.Engine.Frame = s_frame;
            s_frame.Form.Show();
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => { try { Directory.Delete(stRoot, true); } catch (IOException) { } catch (UnauthorizedAccessException) { } };
            return stRoot;
        }

        internal static IFrame Frame
        {
            get
            {
                _ = Root;
                return s_frame;
            }
        }

        internal static IManagedLibraryManager10 Libraries
        {
            get
            {
                _ = Root;
                return (IManagedLibraryManager10)ComponentManager.Singleton.CreateInstance(MANAGED_LIBRARY_MANAGER);
            }
        }

        /// <summary>A library file: a project with its project information and what <paramref name="content"/> adds, saved as Sources/&lt;title&gt;&lt;version&gt;.library.</summary>
        internal static string MakeLibrary(string stTitle, string stVersion, string stCompany, Action<int> content = null)
        {
            string stPath = Path.Combine(Root, "Sources", stTitle + stVersion + ".library");
            IProject project = SystemInstances.Engine.Projects.CreateProject(stPath, false);
            var info = ComponentManager.Singleton.CreateInstance<IProjectInfoObject>(PROJECT_INFO_OBJECT);
            info.PutValue("Title", stTitle);
            info.PutValue("Company", stCompany);
            var version = ComponentManager.Singleton.CreateInstance<IVersion>(VERSION);
            version.FromString(stVersion);
            info.PutValue("Version", version);
            SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, PROJECT_INFO_OBJECT_GUID, info, "Project Information", -1);
            content?.Invoke(project.Handle);
            project.Save();
            project.Close();
            return stPath;
        }

        /// <summary>Makes the library and installs it into the system repository (once per run: a library installed already stays).</summary>
        internal static string Install(string stTitle, string stVersion, string stCompany, Action<int> content = null)
        {
            string stDisplayName = string.Format("{0}, {1} ({2})", stTitle, stVersion, stCompany);
            IManagedLibraryRepository repository;
            if (Libraries.FindLibrary(stDisplayName, out repository) == null)
            {
                IManagedLibraryRepository system = Libraries.GetRepository(EnumLibraryRepository.SystemRepository);
                Libraries.InstallLibrary(system, MakeLibrary(stTitle, stVersion, stCompany, content), true);
            }
            return stDisplayName;
        }

        /// <summary>The library "Util, 1.0.0.0 (Acme)" with a folder "Helpers", installed.</summary>
        internal static string Util => Install("Util", "1.0.0.0", "Acme", handle =>
            SystemInstances.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), ComponentManager.Singleton.CreateInstance<IObject>(FOLDER), "Helpers", -1));

        /// <summary>Closes the views of the main window and answers nothing more.</summary>
        internal static void CloseViews()
        {
            foreach (IView view in Frame.GetViews())
                Frame.CloseView(view);
            Messages.Shown.Clear();
        }

        /// <summary>The command that the batch words name.</summary>
        internal static PELTELOR.ElreVia.Core.Commands.ICommand Command(params string[] words)
        {
            _ = Root;
            return SystemInstances.Engine.CommandManager.GetBatchCommand(words);
        }

        /// <summary>When the program shows a form of the type, hands it to the answer (on the form's message loop).</summary>
        internal static void Answer<T>(Action<T> answer) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                timer.Stop();
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        internal static void DoEvents()
        {
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }
    }

    /// <summary>A primary project with a library manager object (of part 180) at its top; closed when disposed.</summary>
    sealed class LibManProject : IDisposable
    {
        public LibManProject(params ILibManItem[] items)
        {
            _ = Host.Root;
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Host.Root, "P" + Guid.NewGuid().ToString("N") + ".project"), true);
            Handle = project.Handle;
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(Host.LIBMAN_FACTORY);
            LibMan = SystemInstances.ObjectMgr.AddObject(Handle, Guid.Empty, Guid.NewGuid(), factory.Create(), factory.ObjectBaseName, -1);
        }

        public int Handle { get; }

        public Guid LibMan { get; }

        public ILibManObject5 Read => (ILibManObject5)SystemInstances.ObjectMgr.GetObjectToRead(Handle, LibMan).Object;

        /// <summary>Adds references to the object (as another plug-in would).</summary>
        public void Add(Func<ILibManObject5, ILibManItem> item)
        {
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(Handle, LibMan);
            var libMan = (ILibManObject5)mo.Object;
            libMan.Add(item(libMan));
            SystemInstances.ObjectMgr.SetObject(mo, true, null);
        }

        /// <summary>
        /// Opens the object in the host's editor of library managers (its factory found by the object's type) through the
        /// frame, which gives it the object, has it read it and brings it to the front.
        /// </summary>
        public LibManControl Open()
        {
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(Handle, LibMan);
            Guid factory = Host.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(stub.ObjectType, new Type[0]);
            Assert.Equal(Host.EDITOR_FACTORY, factory);
            var editor = (LibManControl)Host.Frame.OpenEditorView(stub, factory, null);
            Host.DoEvents();
            return editor;
        }

        public void Dispose()
        {
            Host.CloseViews();
            SystemInstances.Engine.Projects.GetProjectByHandle(Handle)?.Close();
        }
    }

    /// <summary>The rows of the editor's library tree: the text of the name column and the library's state.</summary>
    static class Tree
    {
        internal static TreeTableView Of(LibManControl editor) => (TreeTableView)editor.Controls.Find("_libraryTree", true).Single();

        /// <summary>What the name column shows of the top-level row: the library's info (the cell value's Info).</summary>
        internal static LibraryInfo Info(TreeTableViewNode node)
        {
            object data = node.CellValues[0];
            return (LibraryInfo)data.GetType().GetProperty("Info").GetValue(data);
        }

        internal static List<string> Names(LibManControl editor)
        {
            TreeTableView view = Of(editor);
            var names = new List<string>();
            for (int i = 0; i < view.Nodes.Count; i++)
                names.Add(Info(view.Nodes[i]).NodeText);
            return names;
        }

        internal static LibraryInfo Row(LibManControl editor, string stNodeText)
        {
            TreeTableView view = Of(editor);
            for (int i = 0; i < view.Nodes.Count; i++)
            {
                if (Info(view.Nodes[i]).NodeText == stNodeText)
                    return Info(view.Nodes[i]);
            }
            throw new InvalidOperationException("No row " + stNodeText + " among " + string.Join(" | ", Names(editor)));
        }

        internal static void Select(LibManControl editor, string stNodeText)
        {
            TreeTableView view = Of(editor);
            view.DeselectAll();
            for (int i = 0; i < view.Nodes.Count; i++)
            {
                if (Info(view.Nodes[i]).NodeText == stNodeText)
                    view.Nodes[i].Selected = true;
            }
            Host.DoEvents();
        }
    }

    public class RecordingMessageService : IMessageService
    {
        public readonly List<string> Shown = new List<string>();
        public PromptResult Answer = PromptResult.None;
        public void Error(string stMessage) { Shown.Add("error: " + stMessage); }
        public void Warning(string stMessage) { Shown.Add("warning: " + stMessage); }
        public void Information(string stMessage) { Shown.Add("information: " + stMessage); }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Shown.Add("prompt: " + stMessage); return Answer == PromptResult.None ? defaultResult : Answer; }
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { Shown.Add("prompt: " + stMessage); selection = null; return defaultResult; }
    }

    /// <summary>The feature settings of the program as the tests set them (by setting id; else the default).</summary>
    [TypeGuid("{9bb676b7-b7af-479e-9597-18cc531040c0}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager")]
    public class TestFeatureSettings : IFeatureSettingsManager
    {
        public static readonly Dictionary<string, bool> Values = new Dictionary<string, bool>();

        public bool GetFeatureSettingValue(string stGroupId, string stSettingId, bool bDefault) =>
            stGroupId == "library-management" && Values.TryGetValue(stSettingId, out bool b) ? b : bDefault;
    }
}
