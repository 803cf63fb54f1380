// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleInstanceEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// The composer's editor of a module instance object: a choice of the pages (subeditors) that the loaded composer
    /// extensions' subeditor factories show for the instance, and the page chosen (by default the first).
    /// </summary>
    public class ModuleInstanceEditor : UserControl, IEditorView, IEditor, IModuleInstanceEditor
    {
        readonly ComboBox _pages = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly Panel _page = new Panel { Dock = DockStyle.Fill };
        List<IModuleInstanceSubeditorFactory> _factories = new List<IModuleInstanceSubeditorFactory>();
        bool _bFilling;

        public ModuleInstanceEditor()
        {
            Controls.Add(_page);
            Controls.Add(_pages);
            _pages.SelectedIndexChanged += (s, e) =>
            {
                if (!_bFilling && _pages.SelectedIndex >= 0)
                    ShowPage(_factories[_pages.SelectedIndex]);
            };
        }

        public IEditor Editor
        {
            get { return this; }
        }

        public int ProjectHandle { get; private set; } = -1;

        public Guid ObjectGuid { get; private set; }

        /// <summary>The object the editor shows (as the frame opens an object in an editor).</summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            if (ProjectHandle >= 0 && SystemInstances.ObjectMgr.ExistsProject(ProjectHandle))
                SystemInstances.ObjectMgr.GetProjectStructure(ProjectHandle).Changed -= OnStructureChanged;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            SystemInstances.ObjectMgr.GetProjectStructure(ProjectHandle).Changed += OnStructureChanged;
        }

        /// <summary>
        /// The composer's objects (module instances, slots, references, declarations) changed: the page shows the instance
        /// again (while it exists).
        /// </summary>
        void OnStructureChanged(object sender, PSChangedEventArgs e)
        {
            if (SelectedEditor == null || !SystemInstances.ObjectMgr.ExistsObject(ProjectHandle, ObjectGuid))
                return;
            if (e.Changes.Any(c => c.AffectedNode != null && IsComposerObject(c.AffectedNode.ObjectType)))
                SelectedEditor.Reload(GetInstance, GetToplevelInstances);
        }

        static bool IsComposerObject(Type type)
        {
            return type != null && (typeof(IModuleInstanceObject).IsAssignableFrom(type) || typeof(IModuleSlotObject).IsAssignableFrom(type)
                || typeof(IModuleReferenceObject).IsAssignableFrom(type) || typeof(IModuleDeclObject).IsAssignableFrom(type));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && ProjectHandle >= 0 && SystemInstances.ObjectMgr.ExistsProject(ProjectHandle))
                SystemInstances.ObjectMgr.GetProjectStructure(ProjectHandle).Changed -= OnStructureChanged;
            base.Dispose(disposing);
        }

        public IMetaObject GetObjectToRead()
        {
            return SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
        }

        public IMetaObject GetObjectToModify()
        {
            return SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
        }

        /// <summary>The pages change the instance through the object manager at once: nothing is left to store.</summary>
        public void Save(bool bCommit)
        {
        }

        public IModuleInstanceSubeditorFactory SelectedEditorFactory { get; private set; }

        public IModuleInstanceSubeditor SelectedEditor { get; private set; }

        /// <summary>The factories of the pages shown for the instance.</summary>
        public IList<IModuleInstanceSubeditorFactory> PageFactories
        {
            get { return _factories.AsReadOnly(); }
        }

        /// <summary>Shows the instance again: the pages for it, and the page shown before (when still offered) or the first.</summary>
        public void Reload()
        {
            var mio = GetObjectToRead().Object as IModuleInstanceObject;
            _factories = mio == null ? new List<IModuleInstanceSubeditorFactory>()
                : ComposerExtensions.All.SelectMany(e => e.SubeditorFactories ?? new IModuleInstanceSubeditorFactory[0]).Where(f => f.IsVisible(mio)).ToList();
            _bFilling = true;
            _pages.Items.Clear();
            foreach (IModuleInstanceSubeditorFactory factory in _factories)
                _pages.Items.Add(factory.GetDisplayName(mio));
            _bFilling = false;
            IModuleInstanceSubeditorFactory selected = SelectedEditorFactory == null ? null : _factories.FirstOrDefault(f => f.SubeditorGuid == SelectedEditorFactory.SubeditorGuid);
            if (selected != null && SelectedEditor != null)
            {
                _bFilling = true;
                _pages.SelectedIndex = _factories.IndexOf(selected);
                _bFilling = false;
                SelectedEditorFactory = selected;
                SelectedEditor.Reload(GetInstance, GetToplevelInstances);
            }
            else if (_factories.Count > 0)
                ShowPage(_factories[0]);
            else
                ShowPage(null);
        }

        /// <summary>Shows the page of the subeditor (of a factory offered for the instance); false when none is offered.</summary>
        public bool SelectPage(Guid subeditorGuid)
        {
            IModuleInstanceSubeditorFactory factory = _factories.FirstOrDefault(f => f.SubeditorGuid == subeditorGuid);
            if (factory == null)
                return false;
            ShowPage(factory);
            return true;
        }

        void ShowPage(IModuleInstanceSubeditorFactory factory)
        {
            if (SelectedEditor != null)
            {
                Control old = SelectedEditor.Control;
                _page.Controls.Remove(old);
                old.Dispose();
            }
            SelectedEditorFactory = factory;
            SelectedEditor = null;
            if (factory == null)
                return;
            _bFilling = true;
            _pages.SelectedIndex = _factories.IndexOf(factory);
            _bFilling = false;
            SelectedEditor = factory is IModuleInstanceSubeditorFactory2 ? ((IModuleInstanceSubeditorFactory2)factory).Create(this) : factory.Create();
            Control control = SelectedEditor.Control;
            control.Dock = DockStyle.Fill;
            _page.Controls.Add(control);
            SelectedEditor.Reload(GetInstance, GetToplevelInstances);
        }

        IModuleInstanceObject GetInstance(bool bToModify)
        {
            return (bToModify ? GetObjectToModify() : GetObjectToRead()).Object as IModuleInstanceObject;
        }

        IList<IModuleInstance> GetToplevelInstances()
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            return objectMgr.GetAllObjects(ProjectHandle).Select(g => objectMgr.GetObjectToRead(ProjectHandle, g).Object)
                .OfType<IModuleInstance>().Where(i => i.Parent == null).ToList();
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return SelectedEditor != null && SelectedEditor.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (SelectedEditor != null)
                SelectedEditor.ExecuteStandardCommand(commandGuid);
        }
    }
}
