/*
 * Context-menu entry for the toolbox tree that adds the selected entry to the favorites category.
 * Assigning CalleTiaTreeNodeItem pushes the same node to every sub-command, recomputes IsEnabled
 * from that node and then raises the change notification, so the menu state follows the selection.
 * Running the command does not use the stored node: it finds the first open toolbox view through
 * the host frame and asks that view's control to add to favorites.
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
    /// 添加到常用助手库命令
    /// </summary>
    public class AddToFavoriteCommand : ViewModelBase, IContextMenuCommand
    {
        /// <summary>
        /// 右键菜单添加到常用助手库命令构造函数
        /// </summary>  
        public AddToFavoriteCommand()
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

            // Order matters here: the field is written first because SetStatus reads it back
            // through the getter, and sub-commands get the same node so nested entries stay in
            // step.
            set
            {
                mCalleTiaTreeNodeItem = value;
                // Sub-commands are optional; a null list only skips the forwarding.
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
        /// 右键菜单快捷键显示文本
        /// </summary>
        public string InputGestureText { get; set; } =
            Resources.Resources.ADD_TO_FAVORITE_COMMAND_INPUT_GESTURE_TEXT;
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
                // A new RelayCommand is created on each read and has no CanExecute predicate, so
                // the command itself stays executable and availability is expressed through
                // IsEnabled instead.
                return new RelayCommand(OnAddSubBtnClicked, false);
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
            Resources.Resources.ADDTOFAVORITE_COMMAND_TEXT;
        /// <summary>
        /// CalleTiaTreeVIew右键菜单快捷键
        /// </summary>
        public KeyGesture KeyGesture { get; set; } =
            new KeyGesture(Key.I, ModifierKeys.Control);
        /// <summary>
        /// CalleTiaTreeVIew右键菜单自动化标识
        /// </summary>
        public string AutomationID { get; set; } =
            Resources.Resources.ADDTOFAVORITE_COMMAND_AUTOMATIONID;
        /// <summary>
        /// 响应点击添加到常用助手库命令
        /// </summary>
        private static void OnAddSubBtnClicked()
        {
            // When the host frame does not implement IFrame17 the handler returns quietly and the
            // click has no effect.
            var frame = APEnvironment.Engine.Frame as PELTELOR.ElreVia.Core.Views.IFrame17;
            if (frame == null)
            {
                return;
            }

             var views = frame.GetViews(TypeGuidConstants.GUID_CALLETIAFACTORY);
             // Only the first view registered under the toolbox factory GUID is used; with no
             // views, or when that view is not a CalleTiaForm, nothing happens.
             if (views.Any())
            {
                var calleTiaForm = views[0] as CalleTiaForm;
                if (calleTiaForm == null)
                {
                    return;
                }
                 calleTiaForm.CalleTiaControl.AddToFavorite();
            }   
        }
        /// <summary>
        /// 设置工具箱添加到常用助手库命令右键菜单是否可用
        /// </summary>
        private void SetStatus()
        {
            // With no selected node the entry is disabled.
            if (this.CalleTiaTreeNodeItem == null)
            {
                this.IsEnabled = false;
                return;
            }
            // Enabled only for an item that is not already a favorite: an item under
            // CustomizedItems gives true && !false = true, the same item under MyFavorite gives
            // true && !true = false, and a category node (IsItem false) is disabled whatever its
            // type.
            this.IsEnabled =  this.CalleTiaTreeNodeItem.IsItem &&
                !(this.CalleTiaTreeNodeItem.CategoryType == CategoryTypes.MyFavorite);
        }
        /// <summary>
        /// create route command
        /// </summary>
        public static readonly RoutedUICommand RUCommand = new RoutedUICommand();
    }
}
