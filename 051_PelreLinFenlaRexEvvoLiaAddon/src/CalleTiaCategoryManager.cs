/*
 * Keeps the toolbox tree that the editor shows. The tree has a favorites category, a category
 * holding the active view's instructions, built-in categories loaded from file and user-created
 * categories. The constructor creates the two fixed categories and loads the file data, but
 * RootCategory stays empty until BuildItems or RebuildItems fills it. BuildItems refills the
 * active-view category from BasicItemsManager, rechecks favorites against it, then builds the root
 * list in a fixed order: favorites, active view, then built-in and customized categories only when
 * POU loading is requested. The edit methods change the shared node objects in place, so their
 * changes show up the next time the root list is built.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.EvvoLia.Addon.Resources;
using PelreLin.FenlaRex.EvvoLia.Itf;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ToolBox;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    public class CalleTiaCategoryManager
    {
        /// <summary>
        /// The root of the favorites subtree. InitCategory creates it, and ImportCustomizedData
        /// replaces its children from saved data.
        /// </summary>
        public ICalleTiaTreeNodeItem FavoriteCategory { get; set; }

        /// <summary>
        /// Created once in InitCategory; only its children are replaced, by BuildItems and
        /// BuildEditorPOUItems.
        /// </summary>
        public ICalleTiaTreeNodeItem ActiveViewCategory { get; private set; }

        /// <summary>
        /// Loaded once from file in InitItems and added to the root list only when POU items are
        /// requested.
        /// </summary>
        private IList<ICalleTiaTreeNodeItem> BuiltInCategory { get; set; }

        /// <summary>
        /// Top-level user categories. These nodes have no ParentNode, which is how DeleteItem,
        /// MoveNode and CanMoveUpDown tell them apart from nested nodes.
        /// </summary>
        private IList<ICalleTiaTreeNodeItem> customizedCategory = new List<ICalleTiaTreeNodeItem>();
        public IList<ICalleTiaTreeNodeItem> CustomizedCategory
        {
            get { return customizedCategory; }
            private set { customizedCategory = value; }
        }

        /// <summary>
        /// The ordered list the caller displays. It is cleared and refilled in place rather than
        /// replaced, so a caller holding the reference sees each rebuild.
        /// </summary>
        private IList<ICalleTiaTreeNodeItem> rootCategory;
        public IList<ICalleTiaTreeNodeItem> RootCategory
        {
            get { return rootCategory; }
            private set { rootCategory = value; }
        }

        /// <summary>
        /// Produces the active-view items and holds the POU category that BuildEditorPOUItems swaps
        /// out.
        /// </summary>
        private readonly BasicItemsManager basicItemsManager;

        public CalleTiaCategoryManager()
        {
            basicItemsManager = new BasicItemsManager();

            // InitCategory must run first, because ImportCustomizedData writes into
            // FavoriteCategory.Nodes.
            this.InitCategory();
            this.InitItems();
        }

        public void BuildItems(IHasToolBoxItems[] activeHTBIs, bool LoadPOU, string currentViewTypeID)
        {
            if (null == RootCategory)
            {
                RootCategory = new List<ICalleTiaTreeNodeItem>();
            }
            else
            {
                RootCategory.Clear();
            }

            // With no view ID the root list stays empty and ActiveViewCategory keeps its previous
            // children.
            if (string.IsNullOrEmpty(currentViewTypeID))
            {
                return;
            }
            // The result is cast to List so that the POU category can be appended to it.
            var basicItems = basicItemsManager.BuildItems(activeHTBIs, currentViewTypeID) as List<ICalleTiaTreeNodeItem>;
            // View IDs that start with "NWL" also get the POU category, added after the basic
            // items.
            if (currentViewTypeID.StartsWith("NWL", StringComparison.Ordinal))
            {
                basicItems.Add(basicItemsManager.BuildPOUItems(activeHTBIs, currentViewTypeID));
            }

            // Cleared first so that children do not pile up across repeated builds.
            ActiveViewCategory.Nodes.Clear();
            if (null != basicItems)
            {
                foreach (var item in basicItems)
                {
                    ActiveViewCategory.AddChildItem(item);
                    // ParentNode is set here as well, because DeleteItem and MoveNode rely on it
                    // to find a node's container.
                    item.ParentNode = ActiveViewCategory;
                }
            }

            // Favorites are checked only after the active view is filled, because
            // TrySetIconForMyFavoriteItem searches ActiveViewCategory for a match, and favorites
            // of this view with no match are deleted.
            ReLoadMyFavoriteItems(currentViewTypeID, LoadPOU);

            RootCategory.Add(FavoriteCategory);
            RootCategory.Add(ActiveViewCategory);

            // The cast holds because every list assigned to RootCategory in this class is a List.
            if (LoadPOU && BuiltInCategory.Count > 0)
            {
                ((List<ICalleTiaTreeNodeItem>)RootCategory).AddRange(BuiltInCategory);
            }

            if (LoadPOU && CustomizedCategory.Count > 0)
            {
                ((List<ICalleTiaTreeNodeItem>)RootCategory).AddRange(CustomizedCategory);
            }
        }

        /// <summary>
        /// With no selection, the new node becomes a top-level customized category with no parent.
        /// Otherwise it becomes a child of the selection and takes the selection's category type,
        /// so a subcategory made under favorites is itself a favorite node.
        /// </summary>
        public ICalleTiaTreeNodeItem AddCustomizedSubCategory(ICalleTiaTreeNodeItem selectedNode, string categoryName, string description)
        {
            ICalleTiaTreeNodeItem newNode;

            if (null == selectedNode)
            {
                newNode = CalleTiaTreeNodeItemCreater.BuildCategoryNode(selectedNode, categoryName, description, CategoryTypes.CustomizedItems);
                CustomizedCategory.Add(newNode);
            }
            else
            {
                newNode = CalleTiaTreeNodeItemCreater.BuildCategoryNode(selectedNode, categoryName, description, selectedNode.CategoryType);
                selectedNode.AddChildItem(newNode);
            }

            return newNode;
        }

        public bool DeleteItem(ICalleTiaTreeNodeItem selectedNode)
        {
            if (null == selectedNode)
            {
                return false;
            }

            try
            {
                // Active-view and built-in nodes cannot be deleted. Favorites need a parent to be
                // removed from, and top-level customized or untyped nodes are removed from
                // CustomizedCategory.
                switch (selectedNode.CategoryType)
                {
                    case CategoryTypes.ActiveViewItems:
                    case CategoryTypes.BuiltInItems:
                        return false;
                    case CategoryTypes.MyFavorite:
                        if (null == selectedNode.ParentNode)
                        {
                            return false;
                        }
                        selectedNode.ParentNode.RemoveChildItem(selectedNode);
                        break;
                    case CategoryTypes.CustomizedItems:
                    case CategoryTypes.None:
                        if (null == selectedNode.ParentNode)
                        {
                            CustomizedCategory.Remove(selectedNode);
                        }
                        else
                        {
                            selectedNode.ParentNode.RemoveChildItem(selectedNode);
                        }
                        break;
                    default:
                        return false;
                }
                // Detaches the node so nothing treats it as still attached to its old container.
                selectedNode.ParentNode = null;
            }
            catch (IndexOutOfRangeException ex)
            {
                // The exception is logged and the method then still returns true.
                APEnvironment.LogWrapper.Error(GetType().ToString(), ex.Message);
            }

            return true;
        }

        public ICalleTiaTreeNodeItem CreateNewItem(ICalleTiaTreeNodeItem parent, int index, string itemName, string description,
          Operator op, string libTitle, string dataFormat, string currentViewTypeID)
        {
            // Only category nodes can hold new items.
            if (null == parent || parent.IsItem)
            {
                return null;
            }

            // Index may run from 0 to Count inclusive. For a parent with 3 children, index 3
            // appends, while 4 or -1 returns null.
            if (index < 0 || null == parent.Nodes || index > parent.Nodes.Count)
            {
                return null;
            }

            foreach (ICalleTiaTreeNodeItem node in parent.Nodes)
            {
                // A sibling with the same display name (ordinal, case-sensitive) and the same view
                // ID is returned instead of creating a duplicate.
                if (node.DisplayName.Equals(itemName, StringComparison.Ordinal) && node.CurrentViewTypeID == currentViewTypeID)
                {
                    return node;
                }
            }

            ICalleTiaTreeNodeItem newItem = CalleTiaTreeNodeItemCreater.BuildItemNode(parent, itemName, description, op, libTitle, parent.CategoryType, dataFormat, currentViewTypeID);

            // Inserted straight into Nodes at the given position. The parent was already handed to
            // BuildItemNode.
            parent.Nodes.Insert(index, newItem);

            return newItem;
        }

        /// <summary>
        /// Rebuilds only the root list and the favorite flags, leaving ActiveViewCategory's
        /// children as they are. It relies on RootCategory having been created by InitCategory.
        /// </summary>
        public void RebuildItems(string currentViewTypeID, bool LoadPOUItems)
        {
            this.ReLoadMyFavoriteItems(currentViewTypeID, LoadPOUItems);

            RootCategory.Clear();

            if (null != FavoriteCategory)
            {
                RootCategory.Add(FavoriteCategory);
            }

            RootCategory.Add(ActiveViewCategory);

            if (LoadPOUItems && BuiltInCategory.Count > 0)
            {
                ((List<ICalleTiaTreeNodeItem>)RootCategory).AddRange(BuiltInCategory);
            }

            if (LoadPOUItems && CustomizedCategory.Count > 0)
            {
                ((List<ICalleTiaTreeNodeItem>)RootCategory).AddRange(CustomizedCategory);
            }
        }

        public void BuildEditorPOUItems(IHasToolBoxItems[] activeHTBIs, string currentViewTypeID)
        {
            // The POU category can only be replaced once the active view exists and there are
            // items to build from.
            if (null == ActiveViewCategory || null == activeHTBIs || 0 == activeHTBIs.Length)
            {
                return;
            }

            // Keeps the old POU category's expanded state, so an expanded POU group stays expanded
            // after the rebuild.
            var isExpand = false;
            if (null != basicItemsManager.POUCategory)
            {
                isExpand = basicItemsManager.POUCategory.IsExpanded;
            }
            // The old node is removed and detached before the replacement is built and appended as
            // the last child of the active view.
            ActiveViewCategory.Nodes.Remove(basicItemsManager.POUCategory);
            basicItemsManager.POUCategory.ParentNode = null;

            var poucategory = basicItemsManager.BuildPOUItems(activeHTBIs, currentViewTypeID);
            poucategory.IsExpanded = isExpand;
            ActiveViewCategory.Nodes.Add(poucategory);
            poucategory.ParentNode = ActiveViewCategory;
        }

        public ICalleTiaTreeNodeItem AddToFavorite(ICalleTiaTreeNodeItem selectedNode)
        {
            // Defaults the target to the favorites root.
            return AddToFavorite(selectedNode, FavoriteCategory);
        }

        public ICalleTiaTreeNodeItem AddToFavorite(ICalleTiaTreeNodeItem selectedNode, ICalleTiaTreeNodeItem parentNode)
        {
            // Only leaf items can be favorited, and a node that is already a favorite is refused.
            if (null == selectedNode || false == selectedNode.IsItem || null == parentNode)
            {
                return null;
            }

            if (CategoryTypes.MyFavorite == selectedNode.CategoryType)
            {
                return null;
            }

            for (var i = 0; i < parentNode.Nodes.Count; i++)
            {
                var childNode = parentNode.Nodes[i];
                // A child with the same name and view, flagged by FilterMyFavoriteItems and in the
                // current culture, is returned instead of adding a duplicate.
                if ((childNode.IsCurrentCulture && childNode.IsFilteredOutByPage) &&
                    selectedNode.DisplayName.Equals(childNode.DisplayName, StringComparison.Ordinal) &&
                    selectedNode.CurrentViewTypeID == childNode.CurrentViewTypeID)
                {
                    return childNode;
                }
            }

            try
            {
                // The new favorite shares the selected item's ItemEntry and data format but gets
                // the MyFavorite category type.
                ICalleTiaTreeNodeItem favoriteItem = CalleTiaTreeNodeItemCreater.BuildItemNode(parentNode, selectedNode.ItemEntry, selectedNode.DataFormat,
                  CategoryTypes.MyFavorite, selectedNode.CurrentViewTypeID);

                parentNode.AddChildItem(favoriteItem);
                return favoriteItem;
            }
            catch (IndexOutOfRangeException ex)
            {
                APEnvironment.LogWrapper.Error(GetType().ToString(), ex.Message);
            }

            return null;
        }

        public void ImportCustomizedData(CustomizedToolBoxItemsData manager)
        {
            if (null == manager)
            {
                return;
            }

            // Saved favorites replace the current ones and are reparented under FavoriteCategory.
            this.FavoriteCategory.Nodes.Clear();

            foreach (var favoriteItem in manager.MyFavoriteItems.Nodes)
            {
                this.FavoriteCategory.AddChildItem(favoriteItem);
                favoriteItem.ParentNode = this.FavoriteCategory;
            }

            // Customized categories are copied over as they come, without setting any parent.
            this.CustomizedCategory.Clear();
            foreach (var node in manager.CustomizedItems)
            {
                this.CustomizedCategory.Add(node);
            }

        }

        public void RenameNode(ICalleTiaTreeNodeItem selectedNode, string newName, string newDesc)
        {
            // Only category nodes can be renamed, and an empty name leaves the node unchanged; the
            // description may be null.
            if (null == selectedNode || selectedNode.IsItem || string.IsNullOrEmpty(newName))
            {
                return;
            }

            selectedNode.DisplayName = newName;
            selectedNode.Description = newDesc;
        }

        public void MoveNode(ICalleTiaTreeNodeItem selectedNode, bool isMoveUp)
        {
            if (null == selectedNode)
            {
                return;
            }

            // Top-level customized categories move within customizedCategory. Nested favorite or
            // customized nodes move among their parent's children, and any other node is left in
            // place.
            if (null == selectedNode.ParentNode && CategoryTypes.CustomizedItems == selectedNode.CategoryType)
            {
                TryMoveItem(this.customizedCategory, selectedNode, isMoveUp);
            }
            else if (null != selectedNode.ParentNode)
            {
                if (CategoryTypes.MyFavorite == selectedNode.CategoryType || CategoryTypes.CustomizedItems == selectedNode.CategoryType)
                {
                    TryMoveItem(selectedNode.ParentNode.Nodes, selectedNode, isMoveUp);
                }
            }
        }

        /// <summary>
        /// Uses the same cases as MoveNode, so a move it reports as possible is one MoveNode will
        /// perform.
        /// </summary>
        public bool CanMoveUpDown(ICalleTiaTreeNodeItem selectedNode, bool isMoveUp)
        {
            if (null == selectedNode)
            {
                return false;
            }

            if (null == selectedNode.ParentNode && CategoryTypes.CustomizedItems == selectedNode.CategoryType)
            {
                return CanMoveItem(this.customizedCategory, selectedNode, isMoveUp);
            }
            if (null != selectedNode.ParentNode)
            {
                if (CategoryTypes.MyFavorite == selectedNode.CategoryType || CategoryTypes.CustomizedItems == selectedNode.CategoryType)
                {
                    return CanMoveItem(selectedNode.ParentNode.Nodes, selectedNode, isMoveUp);
                }
            }
            else
            {
                return false;
            }

            return false;
        }

        #region Private Functions

        private void InitCategory()
        {
            // The favorites category uses its name for its description as well.
            this.FavoriteCategory = CalleTiaTreeNodeItemCreater.BuildCategoryNode(null,
                Resources.Resources.MY_FAVORITE_CATEGORY_NAME,
                Resources.Resources.MY_FAVORITE_CATEGORY_NAME,
                CategoryTypes.MyFavorite);

            ActiveViewCategory = CalleTiaTreeNodeItemCreater.BuildCategoryNode(null,
                Resources.Resources.BASIC_INSTRUCTION_CATEGORY_NAME,
                Resources.Resources.BASIC_INSTRUCTION_CATEGORY_DESC,
                CategoryTypes.ActiveViewItems);

            RootCategory = new List<ICalleTiaTreeNodeItem>();
        }

        private void InitItems()
        {
            BuiltInCategory = FileDataHelper.LoadBuiltInData();

            // Saved customized data is imported only when loading it succeeds.
            if (FileDataHelper.LoadCustomizedData())
            {
                this.ImportCustomizedData(FileDataHelper.CustomizedDataHandler);
            }
        }

        private void ReLoadMyFavoriteItems(string currentViewTypeID, bool LoadPOU)
        {
            this.FilterMyFavoriteItems(FavoriteCategory, currentViewTypeID, LoadPOU);
        }

        /// <summary>
        /// Walks the favorites tree recursively, setting IsFilteredOutByPage on each leaf and
        /// deleting favorites of the current view that no longer match an active-view entry.
        /// </summary>
        private void FilterMyFavoriteItems(ICalleTiaTreeNodeItem item, string currentViewTypeID, bool LoadPOU)
        {
            if (item.IsItem)
            {
                bool isFiltered;
                var tbi = item.ItemEntry as ICalleTiaItem;
                if (null != tbi)
                {
                    // When POU items are loaded, favorites that call a POU or a global instance
                    // are flagged at once and skip the active-view lookup.
                    isFiltered = LoadPOU && (Operator.CallPou == tbi.Operator || Operator.CallGlobalInstance == tbi.Operator);
                }
                else
                {
                    isFiltered = false;
                }

                if (isFiltered)
                {
                    item.IsFilteredOutByPage = isFiltered;
                    return;
                }
                // A favorite for the current view must match an active-view entry; if none
                // matches, it is deleted and never flagged.
                if (item.CurrentViewTypeID == currentViewTypeID)
                {
                    if (!this.TrySetIconForMyFavoriteItem(item, ActiveViewCategory))
                    {
                        this.DeleteItem(item);
                        return;
                    }
                    isFiltered = true;
                }
                else
                {
                    isFiltered = false;
                }

                item.IsFilteredOutByPage = isFiltered;
                return;
            }

            // Walks backwards because DeleteItem may remove the current child. With children [A,
            // B, C], deleting C at index 2 leaves A and B still at indexes 1 and 0.
            for (var i = item.Nodes.Count - 1; i >= 0; i--)
            {
                var subItem = item.Nodes[i];
                FilterMyFavoriteItems(subItem, currentViewTypeID, LoadPOU);
            }
        }

        /// <summary>
        /// A depth-first search. The first active-view leaf whose entry matches on Name and
        /// Description (ordinal) wins, and the favorite then takes that entry and drops its own
        /// Glyph.
        /// </summary>
        private bool TrySetIconForMyFavoriteItem(ICalleTiaTreeNodeItem item, ICalleTiaTreeNodeItem activeViewItem)
        {
            if (null == activeViewItem)
            {
                return false;
            }
            if (!activeViewItem.IsItem)
            {
                if (null == activeViewItem.Nodes)
                {
                    return false;
                }
                for (var i = 0; i < activeViewItem.Nodes.Count; i++)
                {
                    ICalleTiaTreeNodeItem subNode = activeViewItem.Nodes[i];
                    if (TrySetIconForMyFavoriteItem(item, subNode))
                    {
                        return true;
                    }
                }

                return false;
            }

            if (activeViewItem.ItemEntry.Name.Equals(item.ItemEntry.Name, StringComparison.Ordinal) &&
                activeViewItem.ItemEntry.Description.Equals(item.ItemEntry.Description, StringComparison.Ordinal))
            {
                item.Glyph = null;
                item.ItemEntry = activeViewItem.ItemEntry;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Swaps the target with its nearest visible neighbour in the given direction, skipping
        /// hidden nodes. Example: in [A, B(hidden), C], moving C up checks index 1 (hidden), then
        /// index 0, giving [C, B, A]. If no visible neighbour exists or the target is not in the
        /// list, nothing changes.
        /// </summary>
        private void TryMoveItem(IList<ICalleTiaTreeNodeItem> Nodes, ICalleTiaTreeNodeItem Targetitem, bool isMoveUp)
        {
            for(var i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i] == Targetitem)
                {
                    var delta = isMoveUp ? -1 : 1;
                    var sourceIndex = i + delta;
                    while (sourceIndex < Nodes.Count && sourceIndex >= 0)
                    {
                        if (Nodes[sourceIndex].IsVisibility)
                        {
                            var temp = Nodes[i];
                            Nodes[i] = Nodes[sourceIndex];
                            Nodes[sourceIndex] = temp;
                            return;
                        }
                        else
                        {
                            sourceIndex += delta;
                        }
                    }

                    return;
                }
            }

            return;
        }

        /// <summary>
        /// Runs the same scan as TryMoveItem without swapping: true only if a visible node lies in
        /// the chosen direction.
        /// </summary>
        private bool CanMoveItem(IList<ICalleTiaTreeNodeItem> Nodes, ICalleTiaTreeNodeItem Targetitem, bool isMoveUp)
        {
            for (var i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i] == Targetitem)
                {
                    var delta = isMoveUp ? -1 : 1;
                    var sourceIndex = i + delta;
                    while (sourceIndex < Nodes.Count && sourceIndex >= 0)
                    {
                        if (Nodes[sourceIndex].IsVisibility)
                        {
                            return true;
                        }
                        else
                        {
                            sourceIndex += delta;
                        }
                    }

                    return false;
                }
            }

            return false;
        }

        #endregion
    }
}
