// Missing code of part 141 (library manager editor), written for this build: the lower half of the editor — the contents of the
// library chosen in the tree.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// The contents of the library chosen in the editor's tree: on the left the objects of the library's project (a
    /// navigator), on the right pages about the library or the object chosen — its inputs and outputs, its graphical view,
    /// its documentation and, for a parameter list, the library's parameter values.
    /// </summary>
    public class LibraryContentsControl : UserControl
    {
        /// <summary>The reference whose library is shown (null: none).</summary>
        public delegate ILibManItem LibManItemProviderDelegate();

        readonly SplitContainer _split = new SplitContainer();
        readonly ContentsNavigator _navigator = new ContentsNavigator();
        readonly TabControl _tabControl = new TabControl();
        readonly TabPage _inputsOutputsPage = new TabPage();
        readonly TabPage _graphicalPage = new TabPage();
        readonly TabPage _documentationPage = new TabPage();
        readonly TabPage _parametersPage = new TabPage();
        readonly InputsOutputsView _inputsOutputsView = new InputsOutputsView();
        readonly Panel _graphicalPanel = new Panel();
        readonly DocumentationView _documentationView = new DocumentationView();
        readonly ParameterView _parameterView = new ParameterView();
        readonly bool _bEditMode;
        LibManItemProviderDelegate _itemProvider;
        LibManControl _owner;
        bool _bShowParameters;
        ILibManItem _item;
        int _nLibraryProjectHandle = -1;
        GraphicalViewPainter _painter;
        bool _bFilling;

        /// <summary><paramref name="editMode"/>: the library manager can be changed (parameter values can be edited).</summary>
        public LibraryContentsControl(bool editMode)
        {
            _bEditMode = editMode;
            _split.Dock = DockStyle.Fill;
            _split.SplitterDistance = 200;
            _navigator.Dock = DockStyle.Fill;
            _navigator.HideSelection = false;
            _navigator.AfterSelect += (s, e) => { if (!_bFilling) UpdateViews(null); };
            _split.Panel1.Controls.Add(_navigator);

            _inputsOutputsPage.Text = Strings.PageInputsOutputs;
            _inputsOutputsView.Dock = DockStyle.Fill;
            _inputsOutputsPage.Controls.Add(_inputsOutputsView);
            _graphicalPage.Text = Strings.PageGraphical;
            _graphicalPanel.Dock = DockStyle.Fill;
            _graphicalPanel.BackColor = Color.White;
            _graphicalPanel.Paint += OnGraphicalPaint;
            _graphicalPage.Controls.Add(_graphicalPanel);
            _documentationPage.Text = Strings.PageDocumentation;
            _documentationView.Dock = DockStyle.Fill;
            _documentationPage.Controls.Add(_documentationView);
            _parametersPage.Text = Strings.PageParameters;
            _parameterView.Dock = DockStyle.Fill;
            _parametersPage.Controls.Add(_parameterView);
            _tabControl.Dock = DockStyle.Fill;
            _tabControl.TabPages.Add(_inputsOutputsPage);
            _tabControl.TabPages.Add(_graphicalPage);
            _tabControl.TabPages.Add(_documentationPage);
            _split.Panel2.Controls.Add(_tabControl);
            Controls.Add(_split);
        }

        /// <summary>
        /// Connects the control to its editor: the reference to show comes from <paramref name="itemProvider"/>;
        /// <paramref name="bShowParameters"/>: a parameter list of the library gets the parameters page.
        /// </summary>
        public void Initialize(bool bShowParameters, LibManItemProviderDelegate itemProvider, LibManControl owner)
        {
            _bShowParameters = bShowParameters;
            _itemProvider = itemProvider;
            _owner = owner;
        }

        /// <summary>The editor that can show the types the pages name.</summary>
        public InputsOutputsView.INavigator Navigator
        {
            get { return _inputsOutputsView.Navigator; }
            set { _inputsOutputsView.Navigator = value; }
        }

        public INavigatorControl NavigatorControl
        {
            get { return _navigator; }
        }

        public Control[] Panes
        {
            get { return new Control[] { _navigator, _tabControl }; }
        }

        /// <summary>The reference shown, or null.</summary>
        public ILibManItem Item
        {
            get { return _item; }
        }

        /// <summary>The pages shown, by their titles.</summary>
        public string[] PageTitles
        {
            get { return _tabControl.TabPages.Cast<TabPage>().Select(page => page.Text).ToArray(); }
        }

        /// <summary>The names of the objects in the navigator (depth first).</summary>
        public string[] NavigatorObjects
        {
            get { return All(_navigator.Nodes).Select(node => node.Text).ToArray(); }
        }

        public InputsOutputsView InputsOutputsView
        {
            get { return _inputsOutputsView; }
        }

        public DocumentationView DocumentationView
        {
            get { return _documentationView; }
        }

        /// <summary>Copy and select all of the documentation page, when it has the focus.</summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return _documentationView.ContainsFocus && _documentationView.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>Runs the command when <see cref="CanExecuteStandardCommand"/>; false when it is not one of the control's.</summary>
        public bool ExecuteStandardCommand(Guid commandGuid)
        {
            if (!CanExecuteStandardCommand(commandGuid))
                return false;
            _documentationView.ExecuteStandardCommand(commandGuid);
            return true;
        }

        /// <summary>Fills the navigator with the objects of the library of the reference now chosen, and chooses the object (Guid.Empty: none).</summary>
        public void RefillNavigator(Guid objectGuidToSelect)
        {
            _item = _itemProvider == null ? null : _itemProvider();
            _nLibraryProjectHandle = GetLibraryProjectHandle(_item);
            _bFilling = true;
            try
            {
                _navigator.BeginUpdate();
                _navigator.Nodes.Clear();
                if (_nLibraryProjectHandle >= 0)
                {
                    IProjectStructure structure = APEnvironment.ObjectMgr.GetProjectStructure(_nLibraryProjectHandle);
                    if (structure != null)
                        AddNodes(_navigator.Nodes, structure.GetNodes());
                }
                _navigator.EndUpdate();
                _navigator.SelectedNode = objectGuidToSelect == Guid.Empty ? null : Find(objectGuidToSelect);
            }
            finally
            {
                _bFilling = false;
            }
            UpdateViews(null);
        }

        /// <summary>Chooses the object of the library project in the navigator; false when the library shown is not of that project or has no such object.</summary>
        public bool SetSelectedObject(int nProjectHandle, Guid objectGuid)
        {
            if (nProjectHandle != _nLibraryProjectHandle)
                return false;
            TreeNode node = Find(objectGuid);
            if (node == null)
                return false;
            _navigator.SelectedNode = node;
            return true;
        }

        /// <summary>Shows the pages again (after the object changed); a variable named is chosen on the inputs and outputs page.</summary>
        public void RefreshViews(string stVariable)
        {
            UpdateViews(stVariable);
        }

        /// <summary>The project the library of the reference is open in (while it is loaded), else -1.</summary>
        static int GetLibraryProjectHandle(ILibManItem item)
        {
            IFileReference file;
            try
            {
                file = item == null ? null : item.FileReference;
            }
            catch (ApplicationException)
            {
                file = null;
            }
            var loader = APEnvironment.LibraryLoader as LibraryLoader;
            if (file == null || loader == null)
                return -1;
            int nHandle = loader.GetProjectHandle(file.GetAbsolutePath(false));
            return nHandle >= 0 && APEnvironment.ObjectMgr.ExistsProject(nHandle) ? nHandle : -1;
        }

        static void AddNodes(TreeNodeCollection target, IPSNode[] nodes)
        {
            if (nodes == null)
                return;
            foreach (IPSNode psNode in nodes.OrderBy(n => n.IsFolder ? 0 : 1).ThenBy(n => n.GetName(false), StringComparer.OrdinalIgnoreCase))
            {
                TreeNode node = target.Add(psNode.GetName(false));
                node.Tag = psNode;
                AddNodes(node.Nodes, psNode.GetNodes());
            }
        }

        TreeNode Find(Guid objectGuid)
        {
            return All(_navigator.Nodes).FirstOrDefault(node => ((IPSNode)node.Tag).ObjectGuid == objectGuid);
        }

        static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in All(node.Nodes))
                    yield return child;
            }
        }

        /// <summary>The pages for the object chosen in the navigator, or for the library when none is chosen.</summary>
        void UpdateViews(string stVariable)
        {
            IPSNode psNode = _navigator.SelectedNode == null ? null : (IPSNode)_navigator.SelectedNode.Tag;
            IManagedLibraryRepository repository;
            IManagedLibrary library = _item == null ? null : Common.GetReferencedLibrary(_item, out repository);
            IPreCompileContext context = library == null ? null : Common.GetLibraryContext(library.DisplayName);
            ISignature signature = psNode == null || context == null ? null : context.GetSignature(psNode.ObjectGuid);

            _inputsOutputsView.Initialize(signature, context, Guid.Empty);
            if (stVariable != null)
                _inputsOutputsView.SelectVariable(stVariable);
            _painter = psNode == null ? null : new GraphicalViewPainter(signature, psNode.ProjectHandle, psNode.ObjectGuid, Guid.Empty);
            _graphicalPanel.Invalidate();

            if (psNode == null)
                ShowLibraryDocumentation(library);
            else if (signature != null)
                _documentationView.Initialize(new SignatureOrPropertyInfo(signature), false, Guid.Empty);
            else
                _documentationView.Initialize(GetDocumentationProperty(psNode), psNode.GetName(false), psNode.IsFolder, false);

            var item3 = _item as ILibManItem3;
            bool bParameters = _bShowParameters && item3 != null && signature != null && signature.HasAttribute(CompileAttributes.ATTRIBUTE_PARAMETERLIST);
            if (bParameters)
            {
                bool bTopLevel = _owner != null && _owner.GetLibManObject(false).GetAllLibraries(false).Any(top => top.Id == _item.Id);
                _parameterView.Initialize(signature, item3, _owner, bTopLevel && _bEditMode);
                if (!_tabControl.TabPages.Contains(_parametersPage))
                    _tabControl.TabPages.Add(_parametersPage);
            }
            else if (_tabControl.TabPages.Contains(_parametersPage))
            {
                _tabControl.TabPages.Remove(_parametersPage);
            }
        }

        /// <summary>The library's documentation: shown when it exists, else offered to be made (no library: a note that there is none).</summary>
        void ShowLibraryDocumentation(IManagedLibrary library)
        {
            ILibraryDocumentationProvider provider = library == null ? null : Common.LibraryDocumentationProvider;
            if (provider == null)
            {
                _documentationView.Initialize(DocumentationInfoMode.NoDocumentation, null, null, Guid.Empty, null, false);
                return;
            }
            bool bManifestFound;
            Version version;
            Uri uri = provider.TryGetLibraryDocumentation(library.DisplayName, Guid.Empty, out bManifestFound, out version);
            if (uri != null)
                _documentationView.Initialize(DocumentationInfoMode.Normal, version, library.DisplayName, Guid.Empty, uri, false);
            else
                _documentationView.InitializeOnDemand(version, library.DisplayName, Guid.Empty, provider, false, false);
        }

        static IDocumentationProperty GetDocumentationProperty(IPSNode node)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(node.ProjectHandle, node.ObjectGuid))
                return null;
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
            return mos.Properties == null ? null : mos.Properties.OfType<IDocumentationProperty>().FirstOrDefault();
        }

        void OnGraphicalPaint(object sender, PaintEventArgs e)
        {
            if (_painter != null)
                _painter.Paint(_graphicalPanel, e);
        }

        /// <summary>The navigator of the library's objects.</summary>
        class ContentsNavigator : TreeView, INavigatorControl
        {
            /// <summary>It shows the library project's own structure, not one of the structured views.</summary>
            public Guid StructuredViewGuid
            {
                get { return Guid.Empty; }
            }
        }
    }
}
