/*
 * Defines the category values and the contract for a node in the toolbox tree. Each node holds a
 * parent link and an observable child collection, along with flags for dragging, renaming,
 * clipboard actions, filtering, expansion and display. The context menu entries read these flags;
 * RenameCommand, for example, takes its enabled state from IsEnableRename when a node is assigned
 * to it.
 */
using System;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.ToolBox;
using GalaSoft.MvvmLight;
using PelreLin.FenlaRex.Core.Interface;
using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.Extension.Interface;
using PelreLin.FenlaRex.EvvoLia.Addon.Resources;
using PelreLin.FenlaRex.Core.Interface.Component;
using PelreLin.FenlaRex.EvvoLia.Addon;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    [Serializable, Flags]
    public enum CategoryTypes
    {
        /// <summary>
        /// None is 0, so it is the value a CategoryTypes field has before anything is assigned.
        /// </summary>
        None = 0,
        MyFavorite = 1,
        ActiveViewItems = 2,
        BuiltInItems = 3,
        CustomizedItems = 4
    }

    /// <summary>
    /// Nodes raise change notifications through INotifyPropertyChanged and must be disposed through
    /// IDisposable.
    /// </summary>
    public interface ICalleTiaTreeNodeItem : INotifyPropertyChanged, IDisposable
    {
        string DisplayName { get; set; }
        IToolBoxItem ItemEntry { get; set; }
        CategoryTypes CategoryType { get; set; }
        System.Windows.Media.ImageSource Glyph { get; set; }
        ICalleTiaTreeNodeItem ParentNode { get; set; }
        Type ItemType { get; set; }
        string Description { get; set; }
        string DataFormat { get; set; }
        /// <summary>
        /// Nodes has only a getter, so children are added or removed through the methods below
        /// rather than by swapping the collection.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<ICalleTiaTreeNodeItem> Nodes { get; }
        bool IsItem { get; set; }
        string CurrentViewTypeID { get; set; }
        bool AllowDrag { get; }
        bool AllowDrop { get; set; }
        /// <summary>
        /// RenameCommand reads this flag only when its node is assigned, so changing it later does
        /// not update a menu entry that is already built.
        /// </summary>
        bool IsEnableRename { get; set; }
        bool IsEnabled { get; set; }
        string EditName { get; set; }
        bool HasItems { get; }
        Action DoubleClick { get; set; }
        object ToolTip { get; }
        bool IsEnableToolTip { get; set; }
        bool IsExpanded { get; set; }
        bool IsSelected { get; set; }
        bool IsVisibility { get; set; }
        bool IsFilteredOutByPage { get; set; }
        bool IsCurrentCulture { get; set; }

        /// <summary>
        /// These four flags have only getters, so each implementation works out the clipboard and
        /// delete permissions itself.
        /// </summary>
        bool EnableCopy { get; }
        bool EnablePaste { get; }
        bool EnableCut { get; }
        bool EnableDelete { get; }
        bool IsCutting { get; set; }
        object DisplayContent { get; set; }

        void AddChildItem(ICalleTiaTreeNodeItem item);
        void RemoveChildItem(ICalleTiaTreeNodeItem item);
        int GetChildIndex(ICalleTiaTreeNodeItem item);
        bool InsertChild(ICalleTiaTreeNodeItem item, int index);
        ICalleTiaTreeNodeItem Clone();

        bool ApplySearchText(string search);

        void EnsureParentExpanded();
    }
}
