/*
 * Drives a tool-box tree panel from whichever editor is in front. BuildItems works out the
 * supported editor type, then either rebuilds all categories when the type changes or rebuilds
 * only POU items when that type is marked dirty, and shows or hides the form content. The button
 * handlers pass each edit to the shared item handler, refresh the tree where the top level
 * changed, and then store the favorite and customized categories through FileDataHelper. The
 * selection is remembered per editor type, so RefreshItems can restore focus after the tree nodes
 * are replaced. Drag events raised by the tree model are turned into WinForms drag operations
 * started from the form.
 */
using PELTELOR.ElreVia.Core; // (this build: the frame's views are extension members there)
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ToolBox;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.EvvoLia.Events;
using PelreLin.FenlaRex.EvvoLia.Itf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    public class CalleTiaControl : IDisposable
    {
        private EvvoLiaModel CalleTiaVM;
        /// <summary>
        /// Written through the ref argument of TryGetSupportedEditorType in BuildItems;
        /// SetButtonState reads it to decide whether new categories and instructions may be
        /// created.
        /// </summary>
        private bool LoadPOU;

        /// <summary>
        /// Keyed by editor type; true means the POU items for that type must be rebuilt the next
        /// time BuildItems sees the same type again. BuildItems adds an entry only when LoadPOU is
        /// set and the key is missing.
        /// </summary>
        public Dictionary<string, bool> DirtyState { 
            get { return dirtyState;}
        
        }

        public void SetDirtyState(Dictionary<string, bool> value) {
            dirtyState = value;
        }

        public CalleTiaForm CalleTiaForm { get; set; } = null;

        /// <summary>
        /// Assigning the current model again returns early, so the drag handler is never attached
        /// twice. Otherwise the handler is removed from the old model before the swap, and added to
        /// the new one along with a back-link to this control; assigning null leaves no handler
        /// attached.
        /// </summary>
        public EvvoLiaModel EvvoLiaModel
        {
            get
            {
                return CalleTiaVM;
            }
            set
            {
                if (CalleTiaVM != null && CalleTiaVM.Equals(value))
                {
                    return;
                }

                UnRegisterEvvoLiaEvent();
                CalleTiaVM = value;
                if (value == null)
                {
                    return;
                }

                CalleTiaVM.CalleTiaControl = this;
                RegisterEvvoLiaEvent();
            }
        }

        public ICalleTiaTreeNodeItem SelectedItem
        {
            get { return this.EvvoLiaModel.SelectedItem; }
            set { this.EvvoLiaModel.SelectedItem = value; }
        }

        /// <summary>
        /// Stored per CurrentEditorType, so a write made before CurrentEditorType changes is filed
        /// under the old type.
        /// </summary>
        public ICalleTiaTreeNodeItem SavedSelectedItem
        {
            get { return SelectedItemsManager.GetSelectedItem(CurrentEditorType); }

            set { SelectedItemsManager.SetSelectedItem(CurrentEditorType, value); }
        }
        
        private bool CanUpdate
        {
            get
            {
                if (CalleTiaForm == null)
                {
                    return false;
                }

                if (string.IsNullOrEmpty(CurrentEditorType))
                {
                    return false;
                }

                return true;
            }
        }

        private readonly CalleTiaCategoryManager categoryManager = new CalleTiaCategoryManager();

        /// <summary>
        /// A shared instance: the constructor points its categoryManager at this control's manager,
        /// so each newly built control replaces the previous link.
        /// </summary>
        private readonly CalleTiaItemHandler itemHandler = CalleTiaItemHandler.Instance;

        private Dictionary<string, bool> dirtyState = new Dictionary<string, bool>();

        public string CurrentEditorType { get; private set; } = string.Empty;

        /// <summary>
        /// When the form is given, the model comes from the form's wrapper and its PropertyChanged
        /// drives button states and search resets; the root category is then added to the tree.
        /// </summary>
        public CalleTiaControl(CalleTiaForm mCalleTiaForm)
        {
            CalleTiaForm = mCalleTiaForm;
            if (mCalleTiaForm != null)
            {
                EvvoLiaModel = CalleTiaForm.CalleTiaWrapper.ToolBoxViewModel;

                EvvoLiaModel.PropertyChanged += EvvoLiaModel_PropertyChanged;
            }
            EvvoLiaModel.CalleTiaTreeViewModel.AddNodes(categoryManager.RootCategory);
            itemHandler.categoryManager = categoryManager;
        }

        #region Dispose

        private bool disposedValue;

        /// <summary>
        /// The model is disposed only on the first call with disposing true, and the flag is set on
        /// every call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue & disposing)
            {
                CalleTiaVM.Dispose();
            }

            disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Update treeview items

        /// <summary>
        /// Trace: the first call for "ST" with LoadPOU true adds DirtyState["ST"]=true, finds
        /// CurrentEditorType "" differs, does a full BuildItems, and sets the type to "ST". The
        /// next "ST" call finds the flag still true, rebuilds only the POU items, and clears it. A
        /// third call rebuilds nothing and just shows the content.
        /// </summary>
        public void BuildItems(IHasToolBoxItems[] activeHTBIs, IView _editorViewInFront)
        {
            // 获取当前支持的EditorType
            string editorType = EditorIdentificationHelper.TryGetSupportedEditorType(_editorViewInFront, ref LoadPOU);

            if (string.IsNullOrEmpty(editorType))
            {
                // With no type stored, the next supported editor always counts as a change, which
                // forces a full rebuild.
                CurrentEditorType = string.Empty; // 清空防止误判

                CalleTiaForm.ShowContent(false);
                return;
            }

            if (LoadPOU)
            {
                if (!DirtyState.ContainsKey(editorType))
                {
                    DirtyState.Add(editorType, true);
                }
            }

            // 如果和上一次打开的Editor类型相同，根据需要刷新
            if (CurrentEditorType == editorType)
            {
                if (LoadPOU && DirtyState[editorType])
                {
                    categoryManager.BuildEditorPOUItems(activeHTBIs, editorType);
                    DirtyState[editorType] = false;
                    RefreshItems();
                }
            }
            else
            {
                // Runs before CurrentEditorType is updated, so the current selection is saved
                // under the editor type being left.
                SavedSelectedItem = SelectedItem;

                categoryManager.BuildItems(activeHTBIs, LoadPOU, editorType);
                CurrentEditorType = editorType;

                // 刷新UI
                RefreshItems();
            }
           
            CalleTiaForm.ShowContent(true);
        }

        /// <summary>
        /// Opens the tool-box view first. A null node deselects the current item; any other node
        /// has every ancestor expanded up to the root before it is selected.
        /// </summary>
        public void SetFocus(ICalleTiaTreeNodeItem nodeItem)
        {
            APEnvironment.Engine.Frame.OpenView(TypeGuidConstants.GUID_CALLETIAFACTORY, null);//show dia toolbox

            if (nodeItem == null)
            {
                if (SelectedItem != null)
                {
                    SelectedItem.IsSelected = false;
                }
                SelectedItem = null;
                return;
            }

            ICalleTiaTreeNodeItem node1 = nodeItem;
            while (node1.ParentNode != null)
            {
                node1.ParentNode.IsExpanded = true;
                node1 = node1.ParentNode;
            }
            nodeItem.IsSelected = true;
            nodeItem.EnsureParentExpanded();
        }

        /// <summary>
        /// Only the setter of EvvoLiaModel calls this, right after it has unhooked the old model.
        /// </summary>
        public void RegisterEvvoLiaEvent()
        {
            if (this.EvvoLiaModel == null)
            {
                return;
            }

            this.EvvoLiaModel.CalleTiaTreeViewModel.OnItemDragDrop += CalleTiaTreeNodeItem_Drag;
        }

        public void UnRegisterEvvoLiaEvent()
        {
            if (this.EvvoLiaModel == null)
            {
                return;
            }

            this.EvvoLiaModel.CalleTiaTreeViewModel.OnItemDragDrop -= CalleTiaTreeNodeItem_Drag;
        }

        #endregion

        #region button events

        /// <summary>
        /// The new category is also stored as the saved selection, because RefreshItems refocuses
        /// SavedSelectedItem after it rebuilds the tree.
        /// </summary>
        public void CreateNewSubCategory()
        {
            if (!CanUpdate)
            {
                return;
            }

            ICalleTiaTreeNodeItem item = itemHandler.CreateNewSubCategory(SelectedItem);
            if (item == null)
            {
                return;
            }

            if (item.ParentNode != null)
            {
                item.ParentNode.IsExpanded = true;
            }

            item.IsSelected = true;
            SavedSelectedItem = item;
            RefreshItems();

            UpdataCustomizedData();
        }

        /// <summary>
        /// Whether the item is top-level is read before deletion, while its parent link can still
        /// be checked. Only removing a top-level node rebuilds the whole tree, but any successful
        /// delete saves the customized data.
        /// </summary>
        public void DeleteNode()
        {
            var isParent = false;
            if (SelectedItem != null && SelectedItem.ParentNode == null)
            {
                isParent = true;
            }

            if (itemHandler.DeleteNode(SelectedItem))
            {
                if (isParent)
                {
                    RefreshItems();
                }

                UpdataCustomizedData();
            }
        }

        /// <summary>
        /// Re-applying an active search to the favorites makes the newly added item follow the
        /// current filter straight away.
        /// </summary>
        public void AddToFavorite()
        {
            if (!CanUpdate)
            {
                return;
            }

            ICalleTiaTreeNodeItem item = itemHandler.AddToFavorite(SelectedItem);
            if (item != null)
            {
                if (!string.IsNullOrEmpty(EvvoLiaModel.SearchedText))
                {
                    categoryManager.FavoriteCategory.ApplySearchText(EvvoLiaModel.SearchedText);
                }

                SavedSelectedItem = item;
                item.IsSelected = true;
                item.EnsureParentExpanded();

                UpdataCustomizedData();
            }
        }

        /// <summary>
        /// The front editor is passed as null when no editor view is in front.
        /// </summary>
        public void AddNewItem()
        {
            ICalleTiaTreeNodeItem item = itemHandler.AddNewItem(SelectedItem, CurrentEditorType, CalleTiaForm.EditorViewInFront?.Editor, CalleTiaForm);
            if (item != null)
            {
                if (!string.IsNullOrEmpty(EvvoLiaModel.SearchedText))
                {
                    item.ApplySearchText(EvvoLiaModel.SearchedText);
                }

                if (item.ParentNode != null)
                {
                    item.ParentNode.IsExpanded = true;
                }

                item.IsSelected = true;
                UpdataCustomizedData();
            }
        }

        /// <summary>
        /// Data is saved and the tree rebuilt only if the handler reports a successful import.
        /// </summary>
        public void Import()
        {
            if (itemHandler.Import())
            {
                UpdataCustomizedData();
                RefreshItems();
            }
        }

        public void Export()
        {
            itemHandler.Export();
        }

        /// <summary>
        /// Moving a top-level node changes the order of the root list, so the tree is rebuilt. The
        /// selection is saved first and assigned again afterwards, because rebuilding replaces the
        /// visible nodes. Nested moves skip the rebuild.
        /// </summary>
        public void MoveUp()
        {
            if (!CanUpdate)
            {
                return;
            }

            if (SelectedItem != null && SelectedItem.ParentNode == null)
            {
                SavedSelectedItem = SelectedItem;
                itemHandler.MoveUp(SelectedItem);
                RefreshItems();

                SelectedItem = SavedSelectedItem;
            }
            else
            {
                itemHandler.MoveUp(SelectedItem);
            }

            UpdataCustomizedData();
        }

        /// <summary>
        /// Mirrors MoveUp: the tree is rebuilt and the selection restored only when a top-level
        /// node moves.
        /// </summary>
        public void MoveDown()
        {
            if (!CanUpdate)
            {
                return;
            }

            if (SelectedItem != null && SelectedItem.ParentNode == null)
            {
                SavedSelectedItem = SelectedItem;
                itemHandler.MoveDown(SelectedItem);
                RefreshItems();

                SelectedItem = SavedSelectedItem;
            }
            else
            {
                itemHandler.MoveDown(SelectedItem);
            }

            UpdataCustomizedData();
        }

        public void Rename()
        {
            if (!CanUpdate)
            {
                return;
            }

            itemHandler.Rename(SelectedItem);
            UpdataCustomizedData();
        }

        /// <summary>
        /// "ST" or any type starting with "NWL" (for example "NWL_A") sets isSTOrNWL for the
        /// category rebuild. The tree is emptied, the categories are rebuilt and added back, and
        /// the view type is recorded. The stored search text is then applied before the saved item
        /// is refocused, so the filter is in place when the item is selected.
        /// </summary>
        public void RefreshItems()
        {
            bool isSTOrNWL = false;
            if (string.IsNullOrEmpty(CurrentEditorType))
            {
                return;
            }

            if (CurrentEditorType.Equals("ST", StringComparison.Ordinal) || CurrentEditorType.StartsWith("NWL", StringComparison.Ordinal))
            {
                isSTOrNWL = true;
            }

            EvvoLiaModel.CalleTiaTreeViewModel.RemoveAllNode();
            categoryManager.RebuildItems(CurrentEditorType, isSTOrNWL);
            EvvoLiaModel.CalleTiaTreeViewModel.AddNodes(categoryManager.RootCategory);
            EvvoLiaModel.CalleTiaTreeViewModel.CurrentViewTypeID = CurrentEditorType;

            SerachTextByText();
            SetFocus(SavedSelectedItem);
        }

        /// <summary>
        /// A new CustomizedToolBoxItemsData is created on each call and given the current favorite
        /// and customized categories.
        /// </summary>
        private void UpdataCustomizedData()
        {
            FileDataHelper.CustomizedDataHandler = new CustomizedToolBoxItemsData();
            FileDataHelper.CustomizedDataHandler.SetCustomizedData(categoryManager.FavoriteCategory, categoryManager.CustomizedCategory);
        }

        /// <summary>
        /// Nothing happens without drag data, a form, an editor view in front, and an IEditorView
        /// found from it.
        /// </summary>
        private void CalleTiaTreeNodeItem_Drag(object sender, NodeItemDragEventArgs e)
        {
            if (e.Data == null || CalleTiaForm == null || CalleTiaForm.EditorViewInFront == null)
            {
                return;
            }

            var editor = EditorIdentificationHelper.GetEditor<IEditorView>(CalleTiaForm.EditorViewInFront);

            if (editor == null)
            {
                return;
            }

            var dataObject = new DataObject();

            if (string.IsNullOrEmpty(CurrentEditorType))
            {
                dataObject.SetData(e.DataFormat, e.Data);
                CalleTiaForm.DoDragDrop(dataObject, DragDropEffects.None);
            }

            // With no format name, SetData(object) files the data under its own type.
            if (string.IsNullOrEmpty(e.DataFormat))
            {
                dataObject.SetData(e.Data);
            }
            else
            {
                // For ST editors the item's name is also added as plain string data, which lets
                // the text editor take it as text; this drag allows Move or Copy and ends here.
                if (CurrentEditorType.Equals("ST", StringComparison.Ordinal))
                {
                    if (e.Data is ICalleTiaItem dIToolBoxItem)
                    {
                        dataObject.SetData(typeof(string), dIToolBoxItem.Name);
                        dataObject.SetData(e.DataFormat, e.Data);

                        this.CalleTiaForm.DoDragDrop(dataObject, DragDropEffects.Move | DragDropEffects.Copy);

                        return;

                    }
                }

                dataObject.SetData(e.DataFormat, e.Data);
            }

            // Every other case starts a copy-only drag.
            CalleTiaForm.DoDragDrop(dataObject, DragDropEffects.Copy);
        }

        private void SerachTextByText()
        {
            EvvoLiaModel.SearchTextChanged(EvvoLiaModel.SearchedText);
        }

        /// <summary>
        /// A change of selection updates the button states. When the search text is cleared, the
        /// item saved for the current editor type is selected again and its parents are expanded.
        /// </summary>
        private void EvvoLiaModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EvvoLiaModel.SelectedItem))
            {
                SetButtonState();
            }
            else if (e.PropertyName == nameof(EvvoLiaModel.SearchedText))
            {
                // 重置状态
                if (string.IsNullOrEmpty(EvvoLiaModel.SearchedText))
                {
                    var savedItem = SavedSelectedItem;
                    if (savedItem != null)
                    {
                        savedItem.IsSelected = true;
                        savedItem.EnsureParentExpanded();
                    }
                }
            }
        }

        /// <summary>
        /// With nothing selected, only New Category can be enabled, and only when LoadPOU is set.
        /// Favorites allow deletion except for their root node, customized items always allow it,
        /// and every other category is read-only. The move buttons depend on whether
        /// categoryManager allows a move in each direction.
        /// </summary>
        private void SetButtonState()
        {
            if (SelectedItem == null)
            {
                EvvoLiaModel.NewCategoryEnabled = LoadPOU;
                EvvoLiaModel.NewInstructionEnabled = false;
                EvvoLiaModel.DeleteEnabled = false;
                EvvoLiaModel.MoveUpEnabled = false;
                EvvoLiaModel.MoveDownEnabled = false;
                return;
            }

            bool isRootItem = SelectedItem.ParentNode == null;
            switch (SelectedItem.CategoryType)
            {
                case CategoryTypes.MyFavorite:
                    EvvoLiaModel.NewCategoryEnabled = LoadPOU;
                    EvvoLiaModel.NewInstructionEnabled = LoadPOU;
                    EvvoLiaModel.DeleteEnabled = !isRootItem;
                    break;
                case CategoryTypes.CustomizedItems:
                    EvvoLiaModel.NewCategoryEnabled = LoadPOU;
                    EvvoLiaModel.NewInstructionEnabled = LoadPOU;
                    EvvoLiaModel.DeleteEnabled = true;
                    break;
                default:
                    EvvoLiaModel.NewCategoryEnabled = false;
                    EvvoLiaModel.NewInstructionEnabled = false;
                    EvvoLiaModel.DeleteEnabled = false;
                    break;
            }

            EvvoLiaModel.MoveUpEnabled = categoryManager.CanMoveUpDown(SelectedItem, true);
            EvvoLiaModel.MoveDownEnabled = categoryManager.CanMoveUpDown(SelectedItem, false);
        }
        #endregion
    }
}
