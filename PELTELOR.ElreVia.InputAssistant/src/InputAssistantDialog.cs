// Written for this build: the input assistant's own dialog form (not shipped), built from what its callers and models use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// The input assistant: the items of the target's categories, by category (a list of categories, the items of the
    /// one chosen, as a tree or flat) or found by a text search over all of them. OK (or a double click) on a selectable
    /// item hands its text (and, for a POU with arguments wanted, its arguments) to the target.
    /// </summary>
    public class InputAssistantDialog : Form
    {
        /// <summary>An entry of the filter of the text search: a category, or all of them (null).</summary>
        internal class TextSearchFilterItem
        {
            readonly IInputAssistantCategory _category;
            readonly string _stText;

            public TextSearchFilterItem(IInputAssistantCategory category, string stText)
            {
                _category = category;
                _stText = stText;
            }

            /// <summary>The category searched; null searches all.</summary>
            public IInputAssistantCategory Category
            {
                get { return _category; }
            }

            public override string ToString()
            {
                return _stText;
            }
        }

        IInputAssistantTarget _target;
        InputAssistantScope _assistantScope;
        int _nProjectHandle = -1;
        Guid _objectGuid = Guid.Empty;
        InputAssistantCategoryModel _categoryModel;
        InputAssistantItemModel _itemModel;
        TextSearchItemModel _textSearchModel;
        IInputAssistantCategory _currentCategory;

        readonly TabControl _tabControl = new TabControl { Name = "_tabControl", Dock = DockStyle.Fill };
        readonly TabPage _tabTextSearch = new TabPage { Name = "_tabTextSearch" };
        readonly TabPage _tabCategories = new TabPage { Name = "_tabCategories" };
        readonly TreeTableView _categoryView = new TreeTableView { Name = "_categoryView", Dock = DockStyle.Left, Width = 160, ReadOnly = true };
        readonly TreeTableView _itemView = new TreeTableView { Name = "_itemView", Dock = DockStyle.Fill, ReadOnly = true, ShowLines = true, ShowPlusMinus = true, ShowRootLines = true };
        readonly CheckBox _cbStructuredView = new CheckBox { Name = "_cbStructuredView", Dock = DockStyle.Bottom, AutoSize = true };
        readonly TextBox _tbTextSearch = new TextBox { Name = "_tbTextSearch", Dock = DockStyle.Top };
        readonly ComboBox _cbTextSearchFilter = new ComboBox { Name = "_cbTextSearchFilter", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly TreeTableView _textSearchView = new TreeTableView { Name = "_textSearchView", Dock = DockStyle.Fill, ReadOnly = true, Width = 410 };
        readonly Label _lblTextSearchResult = new Label { Name = "_lblTextSearchResult", Dock = DockStyle.Bottom, AutoSize = true };
        readonly TextBox _tbDocumentation = new TextBox { Name = "_tbDocumentation", Dock = DockStyle.Bottom, Height = 60, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        readonly CheckBox _cbShowDocumentation = new CheckBox { Name = "_cbShowDocumentation", AutoSize = true };
        readonly CheckBox _cbWithArguments = new CheckBox { Name = "_cbWithArguments", AutoSize = true };
        readonly CheckBox _cbInsertWithNamespace = new CheckBox { Name = "_cbInsertWithNamespace", AutoSize = true };
        readonly Button _btnOK = new Button { Name = "_btnOK" };
        readonly Button _btnCancel = new Button { Name = "_btnCancel", DialogResult = DialogResult.Cancel };

        public InputAssistantDialog()
        {
            Text = GetString("InputAssistant_Name");
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            Size = new Size(640, 480);
            KeyPreview = true;

            _tabTextSearch.Text = GetString("TextSearch");
            _tabCategories.Text = GetString("Categories");
            _cbStructuredView.Text = GetString("StructuredView");
            _cbShowDocumentation.Text = GetString("ShowDocumentation");
            _cbWithArguments.Text = GetString("InsertWithArguments");
            _cbInsertWithNamespace.Text = GetString("InsertWithNamespace");
            _btnOK.Text = GetString("OK");
            _btnCancel.Text = GetString("Cancel");

            _tabCategories.Controls.Add(_itemView);
            _tabCategories.Controls.Add(_categoryView);
            _tabCategories.Controls.Add(_cbStructuredView);
            _tabTextSearch.Controls.Add(_textSearchView);
            _tabTextSearch.Controls.Add(_lblTextSearchResult);
            _tabTextSearch.Controls.Add(_cbTextSearchFilter);
            _tabTextSearch.Controls.Add(_tbTextSearch);
            // the tab indexes are those the options keep (OptionsHelper.nTABINDEX_TEXTSEARCH, nTABINDEX_CATEGORIES)
            _tabControl.TabPages.Add(_tabTextSearch);
            _tabControl.TabPages.Add(_tabCategories);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(_btnCancel);
            buttons.Controls.Add(_btnOK);
            buttons.Controls.Add(_cbInsertWithNamespace);
            buttons.Controls.Add(_cbWithArguments);
            buttons.Controls.Add(_cbShowDocumentation);

            Controls.Add(_tabControl);
            Controls.Add(_tbDocumentation);
            Controls.Add(buttons);
            AcceptButton = _btnOK;
            CancelButton = _btnCancel;

            _btnOK.Click += OnOK;
            _categoryView.SelectionChanged += OnCategorySelectionChanged;
            _itemView.SelectionChanged += OnItemSelectionChanged;
            _itemView.DoubleClick += OnOK;
            _textSearchView.SelectionChanged += OnItemSelectionChanged;
            _textSearchView.DoubleClick += OnOK;
            _cbStructuredView.CheckedChanged += OnStructuredViewChanged;
            _cbShowDocumentation.CheckedChanged += (sender, e) => _tbDocumentation.Visible = _cbShowDocumentation.Checked;
            _tbTextSearch.TextChanged += OnTextSearchChanged;
            _cbTextSearchFilter.SelectedIndexChanged += OnTextSearchChanged;
            _tabControl.SelectedIndexChanged += OnItemSelectionChanged;
        }

        /// <summary>Fills the dialog with the categories of the target for the object (Guid.Empty: none) of the project.</summary>
        public void Initialize(IInputAssistantTarget target, int nProjectHandle, Guid objectGuid)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            _target = target;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _assistantScope = new InputAssistantScope(nProjectHandle, objectGuid);

            _categoryModel = new InputAssistantCategoryModel(target, _assistantScope);
            _categoryView.Model = _categoryModel;
            _itemModel = new InputAssistantItemModel(nProjectHandle, objectGuid, OptionsHelper.ShowAddressColumn, OptionsHelper.ShowOriginColumn, OptionsHelper.ShowTypeColumn, _itemView);
            _itemView.Model = _itemModel;
            _textSearchModel = new TextSearchItemModel(_categoryModel.Categories, _assistantScope, _textSearchView);
            _textSearchView.Model = _textSearchModel;
            _textSearchModel.Initialize();

            _cbTextSearchFilter.Items.Add(new TextSearchFilterItem(null, GetString("AllCategories")));
            foreach (IInputAssistantCategory category in _categoryModel.Categories)
                _cbTextSearchFilter.Items.Add(new TextSearchFilterItem(category, category.Name));
            _cbTextSearchFilter.SelectedIndex = 0;
            Guid selectedFilter = OptionsHelper.SelectedTextSearchFilter;
            for (int i = 1; i < _cbTextSearchFilter.Items.Count; i++)
                if (selectedFilter != Guid.Empty && TypeGuidOf(((TextSearchFilterItem)_cbTextSearchFilter.Items[i]).Category) == selectedFilter)
                    _cbTextSearchFilter.SelectedIndex = i;

            _cbStructuredView.Checked = OptionsHelper.StructuredView;
            _cbShowDocumentation.Checked = OptionsHelper.ShowDocumentation;
            _tbDocumentation.Visible = _cbShowDocumentation.Checked;
            _cbInsertWithNamespace.Checked = OptionsHelper.InsertWithNamespace;
            _cbWithArguments.Checked = IsDeclarationEditor ? OptionsHelper.WithArgumentsInDeclaration : OptionsHelper.WithArgumentsInImplementation;
            if (OptionsHelper.HasDialogSize())
                Size = OptionsHelper.DialogSize;

            SelectCategory(FindStoredCategory());
            _tabControl.SelectedIndex = OptionsHelper.SelectedTab;
        }

        /// <summary>
        /// The precompile contexts the scope's object sees: those of its application(s) (all applications of the project
        /// for an object outside any application or for no object; all contexts of the project when it has no
        /// application), and those of the libraries referenced there, with their namespaces.
        /// </summary>
        public static LDictionary<IPreCompileContext, IAPreCompileContext> GetPreCompileContexs(InputAssistantScope scope)
        {
            if (scope == null)
                throw new ArgumentNullException("scope");
            var result = new LDictionary<IPreCompileContext, IAPreCompileContext>();
            if (scope.ProjectHandle < 0)
                return result;

            LList<Guid> applications = scope.ObjectGuid == Guid.Empty || Common.IsPoolObject(scope.ProjectHandle, scope.ObjectGuid)
                ? Common.FindApplicationGuids(scope.ProjectHandle, Guid.Empty)
                : Common.FindApplicationGuids(scope.ProjectHandle, scope.ObjectGuid);
            if (applications != null)
            {
                foreach (Guid applicationGuid in applications)
                {
                    IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);
                    if (pcc != null && !result.ContainsKey(pcc))
                        result.Add(pcc, new IAPreCompileContext(pcc));
                }
            }
            if (applications == null || applications.Count == 0)
            {
                foreach (IPreCompileContext pcc in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, false))
                    if (pcc != null && string.IsNullOrEmpty(pcc.LibraryPath) && !result.ContainsKey(pcc))
                        result.Add(pcc, new IAPreCompileContext(pcc));
            }

            LDictionary<string, LibManObject.ILibManItem> libraries = Common.GetLibManItems(scope, false);
            if (libraries.Count > 0)
            {
                foreach (IPreCompileContext pcc in APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false))
                {
                    if (pcc == null || string.IsNullOrEmpty(pcc.LibraryPath) || result.ContainsKey(pcc))
                        continue;
                    LibManObject.ILibManItem libManItem;
                    if (libraries.TryGetValue(pcc.LibraryPath.ToUpperInvariant(), out libManItem))
                    {
                        IPreCompileContext7 pcc7 = pcc as IPreCompileContext7;
                        result.Add(pcc, new IAPreCompileContext(pcc, libManItem.Namespace, pcc7 != null && pcc7.QualifiedAccessOnly));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds references to the installed libraries (their display names, e.g. "Util, * (Vendor)") to the project's
        /// library manager, then shows the items anew (added for 025, whose patch targets it). A library that is not
        /// installed or already referenced is passed over.
        /// </summary>
        public void AddLibrary(string[] addLibraryInfo)
        {
            int nProjectHandle = _assistantScope == null ? -1 : _assistantScope.ProjectHandle;
            Guid libManGuid = Guid.Empty;
            if (nProjectHandle >= 0)
            {
                foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
                {
                    var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    if (stub.ParentObjectGuid == Guid.Empty && typeof(LibManObject.ILibManObject).IsAssignableFrom(stub.ObjectType))
                    {
                        libManGuid = objectGuid;
                        break;
                    }
                }
            }
            if (libManGuid != Guid.Empty && addLibraryInfo != null)
            {
                var metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, libManGuid);
                try
                {
                    var libMan = (LibManObject.ILibManObject)metaObject.Object;
                    foreach (string stLibrary in addLibraryInfo)
                    {
                        LibManObject.IManagedLibrary library = APEnvironment.ManagedLibraryMgr.FindLibrary(stLibrary, out _);
                        if (library != null && !Array.Exists(libMan.GetAllLibraries(), item => item.Name == library.DisplayName))
                            libMan.Add(libMan.CreateManagedLibManItem(library));
                    }
                }
                finally
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                }
            }
            UpdateDialog();
        }

        /// <summary>Shows the items of the category chosen anew (e.g. after the view changed).</summary>
        public void UpdateDialog()
        {
            if (_itemModel == null)
                return;
            bool bStructured = _currentCategory != null && _currentCategory.EnableStructuredView && _cbStructuredView.Checked;
            _cbStructuredView.Enabled = _currentCategory != null && _currentCategory.EnableStructuredView;
            _itemModel.SetCategory(_currentCategory, bStructured, _assistantScope);
            _itemModel.RestoreColumnWidths();
            ShowDocumentation(null);
        }

        void SelectCategory(IInputAssistantCategory category)
        {
            _currentCategory = category;
            if (category != null)
            {
                int nIndex = _categoryModel.Categories.IndexOf(category);
                TreeTableViewNode node = nIndex >= 0 && nIndex < _categoryView.Nodes.Count ? _categoryView.Nodes[nIndex] : null;
                if (node != null && !node.Selected)
                    node.Selected = true;
            }
            UpdateDialog();
            string stSelectedItem = OptionsHelper.SelectedItem;
            if (!string.IsNullOrEmpty(stSelectedItem))
            {
                InputAssistantItemNode[] path = _itemModel.FindItemNodePath(stSelectedItem);
                if (path != null)
                {
                    foreach (InputAssistantItemNode step in path)
                    {
                        TreeTableViewNode row = _itemView.GetViewNode(step);
                        if (row != null && step != path[path.Length - 1])
                            row.Expand();
                    }
                    TreeTableViewNode selected = _itemView.GetViewNode(path[path.Length - 1]);
                    if (selected != null)
                        selected.Selected = true;
                }
            }
        }

        /// <summary>The category chosen last time (by its type guid, else its name); the first one when none of them is.</summary>
        IInputAssistantCategory FindStoredCategory()
        {
            List<IInputAssistantCategory> categories = _categoryModel.Categories;
            if (categories.Count == 0)
                return null;
            Guid stored = OptionsHelper.SelectedCategory;
            string stStoredName = OptionsHelper.SelectedCategoryName;
            foreach (IInputAssistantCategory category in categories)
                if (stored != Guid.Empty && TypeGuidOf(category) == stored)
                    return category;
            foreach (IInputAssistantCategory category in categories)
                if (!string.IsNullOrEmpty(stStoredName) && category.Name == stStoredName)
                    return category;
            return categories[0];
        }

        static Guid TypeGuidOf(IInputAssistantCategory category)
        {
            TypeGuidAttribute attribute = category == null ? null : TypeGuidAttribute.FromObject(category);
            return attribute == null ? Guid.Empty : attribute.Guid;
        }

        void OnCategorySelectionChanged(object sender, EventArgs e)
        {
            InputAssistantCategoryNode node = SelectedModelNode(_categoryView) as InputAssistantCategoryNode;
            if (node != null && node.Category != _currentCategory)
            {
                _currentCategory = node.Category;
                UpdateDialog();
            }
        }

        void OnStructuredViewChanged(object sender, EventArgs e)
        {
            UpdateDialog();
        }

        void OnTextSearchChanged(object sender, EventArgs e)
        {
            if (_textSearchModel == null)
                return;
            var filter = _cbTextSearchFilter.SelectedItem as TextSearchFilterItem ?? new TextSearchFilterItem(null, string.Empty);
            bool bStopped;
            int nCount = _textSearchModel.Find(_tbTextSearch.Text, filter, out bStopped);
            _lblTextSearchResult.Text = bStopped
                ? string.Format(GetString("TextSearchTooManyItems"), nCount)
                : string.Format(GetString("TextSearchItemsFound"), nCount);
            ShowDocumentation(null);
        }

        void OnItemSelectionChanged(object sender, EventArgs e)
        {
            IInputAssistantCategory category;
            ShowDocumentation(SelectedItem(out category));
        }

        void ShowDocumentation(IInputAssistantItem item)
        {
            var item2 = item as IInputAssistantItem2;
            string stType = item == null ? null : item.Type;
            string stComment = item2 == null ? null : item2.Comment;
            _tbDocumentation.Text = item == null ? string.Empty
                : string.IsNullOrEmpty(stType) ? item.Name + Environment.NewLine + stComment
                : item.Name + ": " + stType + Environment.NewLine + stComment;
        }

        static ITreeTableNode SelectedModelNode(TreeTableView view)
        {
            TreeTableViewNodeCollection selected = view.SelectedNodes;
            return selected.Count == 0 ? null : view.GetModelNode(selected[0]);
        }

        /// <summary>The item chosen on the page shown (and its category); null when none is.</summary>
        IInputAssistantItem SelectedItem(out IInputAssistantCategory category)
        {
            category = null;
            if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_TEXTSEARCH)
            {
                TextSearchItemNode node = SelectedModelNode(_textSearchView) as TextSearchItemNode;
                if (node == null)
                    return null;
                category = node.Category;
                return node.Item;
            }
            InputAssistantItemNode itemNode = SelectedModelNode(_itemView) as InputAssistantItemNode;
            if (itemNode == null)
                return null;
            category = _currentCategory;
            return itemNode.Item;
        }

        bool IsDeclarationEditor
        {
            get
            {
                var target3 = _target as IInputAssistantTarget3;
                return target3 != null && target3.IsDeclarationEditor();
            }
        }

        void OnOK(object sender, EventArgs e)
        {
            IInputAssistantCategory category;
            IInputAssistantItem item = SelectedItem(out category);
            if (item == null || !item.Selectable)
                return;

            string stItem = item.QualifiedName;
            var item5 = item as IInputAssistantItem5;
            if (_cbInsertWithNamespace.Checked && item5 != null && !string.IsNullOrEmpty(item5.Namespace) && !stItem.StartsWith(item5.Namespace + ".", StringComparison.OrdinalIgnoreCase))
                stItem = item5.Namespace + "." + stItem;
            string stArguments = _cbWithArguments.Checked ? FormatArguments(item) : string.Empty;

            var category2 = category as IInputAssistantCategory2;
            var target4 = _target as IInputAssistantTarget4;
            var target3 = _target as IInputAssistantTarget3;
            if (target4 != null)
                target4.InputAssistantCompleted(stItem, stArguments, category2, item);
            else if (target3 != null)
                target3.InputAssistantCompleted(stItem, stArguments, category2);
            else
                _target.InputAssistantCompleted(stItem + stArguments);

            SaveOptions(item, category);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>The arguments of a call of the item: for a POU or method, and for an instance of a function block; empty otherwise.</summary>
        string FormatArguments(IInputAssistantItem item)
        {
            ISignature signature = null;
            bool bInstance = false;
            var signatureItem = item as ISignatureInputAssistantItem;
            if (signatureItem != null)
                signature = signatureItem.Signature;
            var variableItem = item as IVariableInputAssistantItem;
            if (signature == null && variableItem != null && variableItem.Variable.Type != null && variableItem.PreCompileContext != null)
            {
                IPreCompileContext pccFound;
                signature = _assistantScope.FindSignature(variableItem.PreCompileContext, variableItem.Variable.Type, out pccFound);
                bInstance = signature != null;
            }
            if (signature == null)
                return string.Empty;

            IInputAssistantArgumentsFormatter formatter;
            switch (signature.POUType)
            {
                case Operator.PT_PROGRAM:
                    formatter = _target.ProgramArgumentsFormatter;
                    break;
                case Operator.PT_FUNCTIONBLOCK:
                    // a function block itself is no call: only its instances are called
                    formatter = bInstance ? _target.FunctionBlockArgumentsFormatter : null;
                    break;
                case Operator.PT_FUNCTION:
                    formatter = bInstance ? null : _target.FunctionArgumentsFormatter;
                    break;
                case Operator.PT_METHOD:
                    formatter = bInstance ? null : _target.MethodArgumentsFormatter;
                    break;
                case Operator.PT_ACTION:
                    formatter = bInstance ? null : _target.ActionArgumentsFormatter;
                    break;
                default:
                    formatter = null;
                    break;
            }
            return formatter == null ? string.Empty : formatter.FormatString(signature) ?? string.Empty;
        }

        void SaveOptions(IInputAssistantItem item, IInputAssistantCategory category)
        {
            OptionsHelper.SelectedTab = _tabControl.SelectedIndex;
            OptionsHelper.StructuredView = _cbStructuredView.Checked;
            OptionsHelper.ShowDocumentation = _cbShowDocumentation.Checked;
            OptionsHelper.InsertWithNamespace = _cbInsertWithNamespace.Checked;
            if (IsDeclarationEditor)
                OptionsHelper.WithArgumentsInDeclaration = _cbWithArguments.Checked;
            else
                OptionsHelper.WithArgumentsInImplementation = _cbWithArguments.Checked;
            if (_currentCategory != null)
            {
                OptionsHelper.SelectedCategory = TypeGuidOf(_currentCategory);
                OptionsHelper.SelectedCategoryName = _currentCategory.Name;
            }
            var filter = _cbTextSearchFilter.SelectedItem as TextSearchFilterItem;
            OptionsHelper.SelectedTextSearchFilter = filter == null ? Guid.Empty : TypeGuidOf(filter.Category);
            if (item != null && category == _currentCategory)
                OptionsHelper.SelectedItem = item.QualifiedName;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_itemModel != null)
                _itemModel.SaveColumnWidths();
            if (WindowState == FormWindowState.Normal)
                OptionsHelper.DialogSize = Size;
            base.OnFormClosed(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // typing on the categories page searches the text
            if (_tabControl.SelectedIndex == OptionsHelper.nTABINDEX_CATEGORIES && !e.Control && !e.Alt && e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z && !_tbTextSearch.Focused)
            {
                _tabControl.SelectedIndex = OptionsHelper.nTABINDEX_TEXTSEARCH;
                _tbTextSearch.Focus();
            }
            base.OnKeyDown(e);
        }

        static string GetString(string stName)
        {
            return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stName) ?? stName;
        }
    }
}
