/*
 * Serves as the view model for one node of a toolbox tree, which is either a category holding
 * child nodes in Nodes or a leaf item that wraps an IToolBoxItem, and raises change notifications
 * so bound tree controls update. Whether a node shows combines three separate flags (search match,
 * page filter and culture), so each of them can change without overwriting the others.
 * ApplySearchText walks the subtree recursively: it saves each node's expansion when search mode
 * starts and restores it when the search text is cleared. After a child is removed, selection
 * moves to a nearby visible sibling, and Dispose tears down the whole subtree.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using PELTELOR.ElreVia.ToolBox;
using PelreLin.FenlaRex.EvvoLia.Addon;
using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    /// <summary>
    ///     树节点类, 主要为了进行树节点值的绑定作为实现了INotifyPropertyChanged的裁剪
    /// </summary>
    public class CalleTiaItemNode : GalaSoft.MvvmLight.ViewModelBase, ICalleTiaTreeNodeItem
    {
        #region 构造函数和字段属性变量

        /// <summary>
        /// True while a non-empty search is active for this node; it marks that IsExpended4Search
        /// holds the expansion from before the search, so that state is saved only once on entering
        /// and restored only once on leaving.
        /// </summary>
        private bool OnSearchMode;   //搜索模式下节点的展开状态与进入搜索模式前一致

        /// <summary>
        /// Nodes start as leaf items, and categories must set IsItem to false; the flag decides
        /// drag permission, glyph choice, rename rules, cloning and whether search expands the
        /// node.
        /// </summary>
        private bool isItem = true;

        private string displayName;

        private string description = String.Empty;

        private ImageSource glyph;

        private bool isEnableRename;

        private bool isExpended;

        private bool isSelected;

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="mParentNode"></param>
        public CalleTiaItemNode(ICalleTiaTreeNodeItem mParentNode)
        {
            ParentNode = mParentNode;
        }
        /// <summary>
        /// Tree section the node belongs to; the rename, delete and add-to-favorite rules all
        /// branch on it.
        /// </summary>
        public CategoryTypes CategoryType { get; set; } = CategoryTypes.CustomizedItems;

        /// <summary>
        /// Passed along with ItemEntry when a drag starts from this node.
        /// </summary>
        public string DataFormat { get; set; } = string.Empty;

        /// <summary>
        ///     是否是叶子节点
        /// </summary>
        public bool IsItem
        {
            get => isItem;
            set
            {
                isItem = value;
                RaisePropertyChanged(() => IsItem);
            }
        }

        /// <summary>
        ///     子节点集合
        /// </summary>
        public ObservableCollection<ICalleTiaTreeNodeItem> Nodes { get; set; } =
            new ObservableCollection<ICalleTiaTreeNodeItem>();

        public IToolBoxItem ItemEntry { get; set; }

        public bool IsEnableToolTip { get; set; } = true;

        /// <summary>
        ///     节点描述
        /// </summary>
        public string Description
        {
            get => description;
            set
            {
                description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        ///     以树形结构显示的名称
        /// </summary>
        public string DisplayName
        {
            get => displayName;
            set
            {
                displayName = value;
                RaisePropertyChanged(() => DisplayName);
            }
        }

        /// <summary>
        ///     设置显示图标
        /// </summary>
        public ImageSource Glyph
        {
            // Resolves the icon lazily and caches it in glyph, so the first result wins: an
            // explicit value, then the item's own small icon, then a default category, function,
            // function block or POU image; the cached value is stored without raising a change
            // notification.
            get
            {
                if (glyph != null)
                {
                    return glyph;
                }

                if ((ItemEntry != null) && (ItemEntry.SmallIcon != null))
                {
                    // Converts the Win32 icon handle into a WPF BitmapSource that covers the
                    // icon's full width and height.
                    glyph = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(ItemEntry.SmallIcon.Handle,
                        new Int32Rect(0, 0, ItemEntry.SmallIcon.Width, ItemEntry.SmallIcon.Height),
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    return glyph;
                }

                if (!isItem)
                {
                    glyph = CalleTiaTreeNodeItemCreater.DefaultCategoryImage;
                    return glyph;
                }

                // Leaf items fall back to a default image chosen by operator kind; any other entry
                // type uses the POU image.
                if (ItemEntry is CalleTiaItem item)
                {
                    switch (item.Operator)
                    {
                        case PELTELOR.ElreVia.Core.LanguageModel.Operator.Function:
                            glyph = CalleTiaTreeNodeItemCreater.DefaultFunctionImage;
                            break;
                        case PELTELOR.ElreVia.Core.LanguageModel.Operator.FunctionBlock:
                            glyph = CalleTiaTreeNodeItemCreater.DefaultFunctionBlockImage;
                            break;
                        default:
                            glyph = CalleTiaTreeNodeItemCreater.DefaultPOUImage;
                            break;
                    }
                }
                else
                {
                    glyph = CalleTiaTreeNodeItemCreater.DefaultPOUImage;
                }

                return glyph;
            }

            set
            {
                glyph = value;
                RaisePropertyChanged(() => Glyph);
            }
        }

        /// <summary>
        ///     父项
        /// </summary>
        public ICalleTiaTreeNodeItem ParentNode { get; set; }

        /// <summary>
        ///     结点类型，可以用于确认拖放
        /// </summary>
        public Type ItemType { get; set; }

        /// <summary>
        ///     节点是否允许启动拖放
        /// </summary>
        public bool AllowDrag => isItem;

        /// <summary>
        ///     节点是否允许拖入
        /// </summary>
        public bool AllowDrop { get; set; }

        /// <summary>
        ///     节点位置是否允许改名
        /// </summary>
        public bool IsEnableRename
        {
            get
            {
                // An explicit true overrides every category rule; setting false only removes the
                // override, and the computed rules below apply again.
                if (isEnableRename)
                {
                    return isEnableRename;
                }

                // Unless forced above, leaf items and built-in or active-view categories can never
                // be renamed, and neither can a favorites node with no parent; for example, a
                // customized category with a parent returns true.
                if (IsItem || (CategoryType == CategoryTypes.BuiltInItems) ||
                    (CategoryType == CategoryTypes.ActiveViewItems))
                {
                    return false;
                }

                if ((CategoryType == CategoryTypes.MyFavorite) && (ParentNode == null))
                {
                    return false;
                }

                return true;
            }
            set => isEnableRename = value;
        }

        /// <summary>
        ///     节点是否可用
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        ///     修改名称时用到的名字
        /// </summary>
        public string EditName { get; set; }

        public string CurrentViewTypeID { get; set; }

        #endregion

        #region ICalleTiaTreeNodeItem接口的函数和字段属性变量

        /// <summary>
        ///     是否有子节点
        /// </summary>
        public bool HasItems
        {
            // Counts a leaf child only when its IsFilteredOutByPage flag is true, and a category
            // child only when it recursively holds such a leaf, so categories with no counted
            // leaves below them report false; the search and culture flags are not read.
            get
            {
                foreach (var node in Nodes)
                {
                    if (node.IsItem)
                    {
                        if (!node.IsFilteredOutByPage)
                        {
                            continue;
                        }

                        return true;
                    }

                    if (node.HasItems)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        /// <summary>
        ///     双击节点触发的行为
        /// </summary>
        public Action DoubleClick { get; set; }

        /// <summary>
        ///     ToolTip，可以为String类型或者其它UIElement类型，
        ///     如果为UIElement类型会直接显示此UIElement
        /// </summary>
        public object ToolTip => DisplayName;



        /// <summary>
        ///     节点是否展开
        /// </summary>
        public bool IsExpanded
        {
            get => isExpended;
            set
            {
                isExpended = value;
                RaisePropertyChanged(() => IsExpanded);
            }
        }

        /// <summary>
        ///     节点是否选中
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }


        private bool isVisibility = true;
        private bool isFilteredOutByPage = true;
        private bool isCurrentCulture = true;
        /// <summary>
        ///     节点是否显示，搜索的时候用到
        /// </summary>
        public bool IsVisibility
        {
            // A node shows only if it passed the page filter, matches the current culture and is
            // not hidden by search; each flag has its own backing field, so setting one leaves the
            // others intact.
            get => isFilteredOutByPage && isVisibility && isCurrentCulture;
            set
            {
                isVisibility = value;
                RaisePropertyChanged(() => IsVisibility);
            }
        }

        /// <summary>
        ///     节点通过了Page的过滤器
        /// </summary>
        public bool IsFilteredOutByPage
        {
            get => isFilteredOutByPage;
            set
            {
                isFilteredOutByPage = value;
                // Raises IsVisibility rather than its own name because bindings read the combined
                // value.
                RaisePropertyChanged(() => IsVisibility);
            }
        }

        /// <summary>
        /// 节点语言和当前工具箱语言一致
        /// </summary>
        public bool IsCurrentCulture
        {
            get => isCurrentCulture;
            set
            {
                isCurrentCulture = value;
                RaisePropertyChanged(() => IsVisibility);
            }
        }
        /// <summary>
        ///     搜索展开的时候用到，记录进入搜索模式之前的原始状态
        /// </summary>
        public bool IsExpended4Search { get; set; }

        /// <summary>
        ///     是否可以复制
        /// </summary>
        public bool EnableCopy => true;

        /// <summary>
        ///     是否可以粘贴
        /// </summary>
        public bool EnablePaste { get; }

        /// <summary>
        ///     是否可以剪切
        /// </summary>
        public bool EnableCut { get; }

        /// <summary>
        ///     是否可以删除
        /// </summary>
        public bool EnableDelete =>
            (CategoryType == CategoryTypes.CustomizedItems) ||
            ((CategoryType == CategoryTypes.MyFavorite) && (ParentNode != null));

        /// <summary>
        ///     是否在剪切状态下
        /// </summary>
        public bool IsCutting { get; set; }

        /// <summary>
        ///     用来显示工具箱内容的权限控件
        /// </summary>
        public object DisplayContent { get; set; }

        /// <summary>
        ///     添加子节点
        /// </summary>
        /// <param name="item"></param>
        public void AddChildItem(ICalleTiaTreeNodeItem item)
        {
            // Null is ignored; the child's ParentNode is left as it is.
            if (item == null)
            {
                return;
            }

            Nodes.Add(item);
        }

        /// <summary>
        ///     移除子节点
        /// </summary>
        /// <param name="item"></param>
        public void RemoveChildItem(ICalleTiaTreeNodeItem item)
        {
            if (item == null)
            {
                return;
            }

            // The index is taken before removal, so after Remove that slot holds the node that
            // followed the removed one.
            int index = GetChildIndex(item);  //记录删除位置
            if (index == -1)
            {
                return;
            }

            Nodes.Remove(item);
            // Detaches the removed node from this parent.
            item.ParentNode = null;

            #region 移除节点后，选中下一个节点

            // Selection moves to the nearest visible sibling, searching forward first and then
            // backward, and falls back to this parent; example: with Nodes [A, B, C], removing B
            // (index 1) leaves [A, C], so C at index 1 is tried first, then A, then the parent
            // itself.
            try
            {
                //选中后一节点
                for (int i = index; i < Nodes.Count; i++)
                {
                    if (Nodes[i].IsVisibility)
                    {
                        Nodes[i].IsSelected = true;
                        return;
                    }
                }

                //选中前一节点
                for (int i = index - 1; i >= 0; i--)
                {
                    if (Nodes[i].IsVisibility)
                    {
                        Nodes[i].IsSelected = true;
                        return;
                    }
                }
            }
            catch (IndexOutOfRangeException e)
            {
                APEnvironment.LogWrapper.Error(nameof(RemoveChildItem), e.ToString());
            }

            IsSelected = true;
            #endregion
        }

        /// <summary>
        ///     拿到子条目的index
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int GetChildIndex(ICalleTiaTreeNodeItem item)
        {
            // Returns -1 for an empty list or a null item; matching uses Equals, so an overridden
            // Equals decides which child is found.
            if ((Nodes == null) || (Nodes.Count == 0) || (item == null))
            {
                return -1;
            }

            for (var i = 0; i < Nodes.Count; i++)
            {
                if (Nodes[i].Equals(item))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        ///     插入节点
        /// </summary>
        /// <param name="item">子条目</param>
        /// <param name="index">插入位置</param>
        /// <returns>是否插入成功</returns>
        public bool InsertChild(ICalleTiaTreeNodeItem item, int index)
        {
            // Negative positions are rejected and positions past the end are clamped to append;
            // for example, index 10 with three children inserts at 3.
            if (index < 0)
            {
                return false;
            }

            if (index > Nodes.Count)
            {
                index = Nodes.Count;
            }

            Nodes.Insert(index, item);
            return true;
        }

        /// <summary>
        ///     克隆
        /// </summary>
        /// <returns></returns>
        public ICalleTiaTreeNodeItem Clone()
        {
            // Categories are rebuilt from name, description and category type, and items from
            // their entry, format and view ID; null is passed as the parent, so the copy is not
            // attached to any parent until it is added.
            if (!isItem)
            {
                return CalleTiaTreeNodeItemCreater.BuildCategoryNode(null, DisplayName, Description, CategoryType);
            }

            return CalleTiaTreeNodeItemCreater.BuildItemNode(null, ItemEntry, CategoryType, DataFormat,
                CurrentViewTypeID);
        }

        /// <summary>
        ///     应用搜索
        /// </summary>
        /// <param name="search"></param>
        /// <returns></returns>
        public bool ApplySearchText(string search)
        {
            // An empty or null search ends search mode: it restores the saved expansion, clears
            // the search across the whole subtree, shows this node again and returns true.
            if (string.IsNullOrEmpty(search))
            {
                if (OnSearchMode)
                {
                    OnSearchMode = false;
                    IsExpanded = IsExpended4Search;
                }

                foreach (var node in Nodes)
                {
                    node.ApplySearchText(search);
                }

                IsVisibility = true;
                return true;
            }

            // A node hidden by culture or by the page filter never matches, and its children are
            // neither searched nor updated.
            if(!isCurrentCulture || !IsFilteredOutByPage)
            {
                return false;
            }

            // The expansion from before the search is saved only on the first non-empty search, so
            // typing more characters does not overwrite it.
            if (!OnSearchMode)
            {
                OnSearchMode = true;
                IsExpended4Search = IsExpanded;       //进入搜索模式记录原始状态
            }

            // Case-insensitive substring match using invariant upper-casing.
            var result = DisplayName.ToUpperInvariant().Contains(search.ToUpperInvariant());
            foreach (var node in Nodes)
            {
                // The recursive call comes before the || so every child is searched and updates
                // its own visibility even after a match; example: category "Math" searched for
                // "abc" with child "ABCadd" gets true from the child and becomes visible.
                result = node.ApplySearchText(search) || result;
            }

            IsVisibility = result;

            // Categories expand exactly when they or a descendant match, so categories that don't
            // match collapse.
            if (!IsItem)
            {
                IsExpanded = result;
            }

            return result;
        }

        /// <summary>
        ///     确保其父节点被扩展
        /// </summary>
        public void EnsureParentExpanded()
        {
            // Expands each ancestor in turn up to the root, so a deeply nested node becomes
            // visible in the tree.
            if (ParentNode != null)
            {
                ParentNode.IsExpanded = true;
                ParentNode.EnsureParentExpanded();
            }
        }
        #endregion

        #region Dispose的实现方法
        private bool disposedValue;

        /// <summary>
        /// Disposes every child recursively, then clears Nodes and sets it to null; disposedValue
        /// makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Nodes != null)
                    {
                        foreach (var node in Nodes)
                        {
                            node.Dispose();
                        }

                        Nodes.Clear();
                        Nodes = null;
                    }
                }

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
