using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.ToolBox;
using PelreLin.FenlaRex.EvvoLia.Addon;

namespace PelreLin.FenlaRex.EvvoLia.Addon.Tests
{
    /// <summary>Starts the host once, with the add-ons (051's toolbox, 070's user management) in the add-on folder beside the program.</summary>
    static class Host
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        public static IEngine Start()
        {
            if (SystemInstances.EngineOrNull == null)
            {
                string folder = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "AddOns");
                Directory.CreateDirectory(folder);
                foreach (Type addOn in new[] { typeof(CalleTiaManager), typeof(PelreLin.FenlaRex.UserManagement.Addon.UserManagementAddon) })
                    File.Copy(addOn.Assembly.Location, Path.Combine(folder, Path.GetFileName(addOn.Assembly.Location)), true);
                ComponentManager.Singleton.CreateSystemInstances(null);
            }
            IEngine engine = SystemInstances.Engine;
            if (engine.Frame == null)
                engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            return engine;
        }

        /// <summary>A POU in a new project, with that implementation; the object as the object manager reads it.</summary>
        public static IMetaObject Pou(IObject implementation)
        {
            IEngine engine = Start();
            IProject project = engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "toolbox" + Guid.NewGuid().ToString("N") + ".project"), false);
            var pou = (PELTELOR.ElreVia.POUObject.IPOUObject)ComponentManager.Singleton.CreateInstance(new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}"));
            pou.Implementation = implementation;
            var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            Guid guid = objectManager.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), pou, "PLC_PRG", -1);
            return objectManager.GetObjectToRead(project.Handle, guid);
        }
    }

    /// <summary>A POU editor of the main window: its implementation part is a language editor on the POU (test double of the host's editor).</summary>
    class PouEditorView : IEditorView, IPOUEditor
    {
        public PouEditorView(IMetaObject pou, params IToolBoxItem[] items)
        {
            ImplementationEditorView = new LanguageEditor(pou, items);
        }

        public IEditor Editor => null;

        public IEditorView ImplementationEditorView { get; }
    }

    /// <summary>The language editor (view and editor) of the POU's body; it offers the toolbox items it is given.</summary>
    class LanguageEditor : IEditorView, IEditor, IHasToolBoxItems
    {
        readonly IMetaObject _pou;

        public LanguageEditor(IMetaObject pou, IToolBoxItem[] items) { _pou = pou; ToolBoxItems = items; }

        public IEditor Editor => this;
        public IToolBoxItem[] ToolBoxItems { get; }
        public Guid ObjectGuid => _pou.ObjectGuid;
        public int ProjectHandle => _pou.ProjectHandle;
        public void Save(bool bCommit) { }
        public IMetaObject GetObjectToRead() => _pou;
        public IMetaObject GetObjectToModify() => _pou;
    }
}
