/*
 * Provides the toolbox context menu entry that starts a rename. Assigning a tree node passes it to
 * any child entries and recomputes IsEnabled from the node's IsEnableRename flag. Invoking the
 * command finds the toolbox view through the engine's frame and calls Rename on its tree control;
 * the assigned node itself is not passed to Rename.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.ToolBox;
using GalaSoft.MvvmLight;
using System.Windows.Input;
using PelreLin.FenlaRex.Core.Interface;
using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.Extension.Interface;
using PelreLin.FenlaRex.EvvoLia.Addon.Resources;

namespace PelreLin.FenlaRex.EvvoLia.Addon.ContextMenuCommand
{
    public class RenameCommand : ViewModelBase, IContextMenuCommand
    {
        private ICalleTiaTreeNodeItem mCalleTiaTreeNodeItem;
        private bool isEnable;

        public ICalleTiaTreeNodeItem CalleTiaTreeNodeItem
        {
            get { return mCalleTiaTreeNodeItem; }
            set
            {
                mCalleTiaTreeNodeItem = value;
                // Commands is null unless a caller assigns it, and child entries get the node
                // before SetStatus runs.
                if (Commands !=null)
                {
                    foreach (var item in Commands)
                    {
                        item.CalleTiaTreeNodeItem = value;
                    }
                }
               
                // IsEnabled raises its own change notification inside SetStatus, before the one
                // for this property.
                SetStatus();
                RaisePropertyChanged("CalleTiaTreeNodeItem");
            }
        }

        public string Header { get; set; } = Resources.Resources.RENAME_COMMAND_TEXT;
        public string InputGestureText { get; set; } = Resources.Resources.RENAME_COMMAND_INPUT_GESTURE_TEXT;
        public bool IsCheckable { get; set; } = false;

        /// <summary>
        /// A new RelayCommand is built on every read with no can-execute check, so whether the
        /// entry can be clicked rests on the IsEnabled binding.
        /// </summary>
        public ICommand Command
        {
            get
            {
                return new RelayCommand(new Action(OnRenameBtnClicked), false);
            }
        }
        public object CommandParameter { get; }
        public IList<IContextMenuCommand> Commands { get; set; }
        /// <summary>
        /// The setter notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnable; }
            set
            {
                isEnable = value;
                RaisePropertyChanged("IsEnabled");
            }
        }
        public bool IsVisible { get; set; } = true;
        public bool IsSeparator { get; set; } = false;
        public bool IsSubItem { get; set; } = false;
        public KeyGesture KeyGesture { get; set; } = null;
        public string AutomationID { get; set; } = Resources.Resources.RENAME_COMMAND_AUTOMATIONID;
        public static readonly RoutedUICommand RUCommand = new RoutedUICommand();
        public RenameCommand()
        {

        }
        /// <summary>
        /// A frame that does not implement IFrame17 makes the click do nothing.
        /// </summary>
        private void OnRenameBtnClicked()
        {
            PELTELOR.ElreVia.Core.Views.IFrame17 iFrame = APEnvironment.Engine.Frame as PELTELOR.ElreVia.Core.Views.IFrame17;
            if (iFrame == null) return;
            IView[] views = iFrame.GetViews(TypeGuidConstants.GUID_CALLETIAFACTORY);
            CalleTiaForm toolboxView = null;

            // An empty view list, or a first view that is not a CalleTiaForm, makes the click do
            // nothing. Only views[0] is used.
            if (!(System.Linq.Enumerable.Any<PELTELOR.ElreVia.Core.Views.IView>((System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Views.IView>)views)
                && (toolboxView = views[0] as CalleTiaForm) != null))
                return;
            toolboxView.CalleTiaControl.Rename();

        }
        /// <summary>
        /// A null node disables the entry. Otherwise the entry copies IsEnableRename when the node
        /// is assigned; later changes to that flag take effect only after the node is set again.
        /// </summary>
        private void SetStatus()
        {
            if (CalleTiaTreeNodeItem == null)
            {
                IsEnabled = false;
                return;
            }
            IsEnabled = CalleTiaTreeNodeItem.IsEnableRename;
        }
    }
}
