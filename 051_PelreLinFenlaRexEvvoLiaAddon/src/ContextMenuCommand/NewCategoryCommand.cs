/*
 * Context-menu entry for the toolbox tree that creates a new sub-category. As with the other menu
 * commands, assigning CalleTiaTreeNodeItem passes the node to sub-commands, recomputes IsEnabled
 * and raises a notification. Unlike them, it is enabled when no node is selected, and its click
 * handler is an instance method, although the handler still works through the first open toolbox
 * view rather than through the stored node. It declares no shortcut: InputGestureText and
 * KeyGesture start out null.
 */
using PELTELOR.ElreVia.Core; // (this build: the frame's views are extension members there)
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.EvvoLia.Addon.Resources;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace PelreLin.FenlaRex.EvvoLia.Addon.ContextMenuCommand
{
    /// <summary>
    /// 新建Category命令
    /// </summary>
    public class NewCategoryCommand : ViewModelBase, IContextMenuCommand
    {
        /// <summary>
        /// 右键菜单新建Category命令构造函数
        /// </summary>  
        public NewCategoryCommand()
        {

        }
       /// <summary>
        /// CalleTiaTreeVIew右键菜单所选子节点数据对象
        /// </summary>
        private ICalleTiaTreeNodeItem mCalleTiaTreeNodeItem;

        /// <summary>
        /// CalleTiaTreeVIew右键菜单所选子节点数据对象
        /// </summary>
       public ICalleTiaTreeNodeItem CalleTiaTreeNodeItem
        {
            get
            {
                return mCalleTiaTreeNodeItem;
            }

            // The field is written first, then the sub-commands are updated, then SetStatus runs
            // (it reads the field back through the getter), and the change notification comes
            // last.
            set
            {
                mCalleTiaTreeNodeItem = value;
                // A null Commands list is tolerated; forwarding is then skipped.
                if (Commands != null)
                {
                    foreach (var temp in Commands)
                    {
                        temp.CalleTiaTreeNodeItem = value;
                    }
                }

                this.SetStatus();
                RaisePropertyChanged("CalleTiaTreeNodeItem");
            }
        }
        /// <summary>
        /// CalleTiaTreeVIew右键菜单快捷键显示文本
        /// </summary>
        public string InputGestureText
        {
            get;
            set;
        }
        /// <summary>
        /// CalleTiaTreeVIew右键菜单Header是否可选中
        /// </summary>
        public bool IsCheckable
        {
            get;
            set;
        }
        /// <summary>
        /// CalleTiaTreeVIew右键菜单Header是否显示
        /// </summary>
        public bool IsVisible
        {
            get;
            set;
        } = true;

        /// <summary>
        /// CalleTiaTreeVIew右键菜单命令标识
        /// </summary>
        public ICommand Command
        {
            get
            {
                // A new RelayCommand is built on each read; it wraps this instance's handler and
                // has no CanExecute predicate, which leaves availability to IsEnabled.
                return new RelayCommand(this.OnNewCategoryBtnClicked, false);
            }
        }

       /// <summary>
       /// CalleTiaTreeVIew右键菜单命令参数
       /// </summary>
        public object CommandParameter
        {
            get;
        }
        /// <summary>
        /// 子命令列表
        /// </summary>
        public IList<IContextMenuCommand> Commands
        {
            get;
            set;
        }
        private bool isEnable;
        /// <summary>
        /// CalleTiaTreeVIew右键菜单是否可用
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.isEnable; ;
            }
            set
            {
                isEnable = value;
                // Raises the notification on every set, even when the value is unchanged.
                RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// CalleTiaTreeVIew右键菜单分割线
        /// </summary>
        public bool IsSeparator
        {
            get;
            set;
        }
        /// <summary>
        /// CalleTiaTreeVIew右键菜单是否是子菜单
        /// </summary>
        public bool IsSubItem
        {
            get;
            set;
        }
        /// <summary>
        /// CalleTiaTreeVIew右键菜单Header显示文本
        /// </summary>
        public string Header { get; set; } =
            Resources.Resources.CREATECATEGORY_COMMAND_TEXT;
        /// <summary>
        /// CalleTiaTreeVIew右键菜单快捷键
        /// </summary>
        public KeyGesture KeyGesture
        {
            // No default gesture is assigned, so this entry has no keyboard shortcut unless a
            // caller sets one.
            get;
            set;
        }
        /// <summary>
        /// CalleTiaTreeVIew右键菜单自动化标识
        /// </summary>
        public string AutomationID { get; set; } =
            Resources.Resources.CREATECATEGORY_COMMAND_AUTOMATIONID;
        /// <summary>
       /// 响应点击新建文件夹命令
       /// </summary>
        private void OnNewCategoryBtnClicked()
        {
            // A frame that is not an IFrame17 makes the click a no-op.
            var frame = APEnvironment.Engine.Frame as PELTELOR.ElreVia.Core.Views.IFrame17;
            if (frame == null)
            {
                return;
            }

             var views = frame.GetViews(TypeGuidConstants.GUID_CALLETIAFACTORY);
             // views is indexed directly after Any(), so an empty result skips the whole block.
             if (views.Any())
            {
                // Acts on the first open toolbox view, not on CalleTiaTreeNodeItem. The control
                // itself decides where the category goes.
                var calleTiaForm = views[0] as CalleTiaForm;
                if (calleTiaForm == null)
                {
                    return;
                }
                 calleTiaForm.CalleTiaControl.CreateNewSubCategory();
            }
            
        }
        /// <summary>
        /// 设置工具箱新建文件夹右键菜单是否可用
        /// </summary>
        private void SetStatus()
        {
            // Unlike the item commands, a null node enables the entry.
            if (this.CalleTiaTreeNodeItem == null)
            {
                this.IsEnabled = true;
                return;
            }
            // Only category nodes in the customized or favorite areas qualify: a category (IsItem
            // false) under MyFavorite gives true && (false || true) = true, a category of any
            // other type gives false, and any item node gives false.
            this.IsEnabled =  !this.CalleTiaTreeNodeItem.IsItem &&
                (this.CalleTiaTreeNodeItem.CategoryType == CategoryTypes.CustomizedItems ||
                 this.CalleTiaTreeNodeItem.CategoryType == CategoryTypes.MyFavorite);
        }
    }
}
