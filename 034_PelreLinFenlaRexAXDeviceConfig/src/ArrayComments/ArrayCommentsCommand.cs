/*
 * Exposes an editor command that opens a dialog for setting comments on array variables, and it is
 * offered only from a context menu. Enabled and ExecuteBatch both rely on GetVariable, which
 * yields the active editor view and the comment parameters. Execution passes both to
 * SetCommentsDialogService and records the outcome in Result and ArrayCommentsParam. The two proxy
 * properties are virtual, so a subclass can return other proxy instances in place of the fields.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    [TypeGuid("{68DA5D3E-8C87-4A97-A630-6034E4E29F7D}")]
    internal partial class ArrayCommentsCommand : IStandardCommand
    {
        private const string DESCRIPTION = "Set array variable comments";
        /// <summary>
        /// Created once per command instance and handed out through the virtual
        /// TabularDecEditorProxy property; an override of that property bypasses this field.
        /// </summary>
        private readonly ITabularDecEditorProxy _tabularDecEditorProxy = new TabularDecEditorProxy();
        private readonly IVariableNodeProxy _variableNodeProxy = new VariableNodeProxy();

        #region ICommand接口
        public string[] BatchCommand
        {
            get
            {
                // A single empty name, and this same array is passed to
                // BatchTooManyArgumentsException and BatchInteractiveException to identify the
                // command.
                return new[] { "" };
            }
        }

        public Guid Category
        {
            get
            {
                return Guid.Empty;
            }
        }

        public string Description
        {
            get
            {
                return DESCRIPTION;
            }
        }

        public bool Enabled
        {
            get
            {
                IEditorView view;
                IArrayCommentsParam param;
                // Evaluated on every query; the view and parameters that GetVariable produces are
                // discarded, and only whether it succeeds matters.
                return GetVariable(out view, out param);
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        public string Name
        {
            get
            {
                return Resource.ARRAY_COMMENTS_COMMAND_NAME;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Resource.ARRAY_COMMENTS_COMMAND_NAME;
            }
        }

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            // 方法不带任何参数, 无需实现
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Reset first so that a rejected, failed or cancelled run never leaves the outcome of
            // an earlier run visible to callers.
            Result = false;
            ArrayCommentsParam = null;

            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            if (arguments.Length > 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            // Without a main frame there is nothing to host the dialog, so the command refuses to
            // run rather than silently doing nothing.
            if (APEnvironment.Engine.Frame == null)
            {
                //批处理下无法弹出窗口, 直接抛出交互异常
                throw new BatchInteractiveException(BatchCommand);
            }

            // 检查变量数据
            IEditorView view;
            IArrayCommentsParam param;
            if (!GetVariable(out view, out param))
            {
                // Leaves Result false and ArrayCommentsParam null, as set at the start.
                return;
            }

            SetCommentsDialogService service = new SetCommentsDialogService();
            // The dialog is parented to the editor view's control, and a false result leaves
            // ArrayCommentsParam null.
            Result = service.Invoke(view.Control, param);
            if (Result)
            {
                ArrayCommentsParam = param;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // The command shows only when bContextMenu is true and the same check behind Enabled
            // succeeds, so any query with bContextMenu false hides it.
            return bContextMenu && Enabled;
        }

        public void RemovedFromUI()
        {
        }
        #endregion

        #region 接口
        protected virtual ITabularDecEditorProxy TabularDecEditorProxy
        {
            get
            {
                return _tabularDecEditorProxy;
            }
        }
        
        protected virtual IVariableNodeProxy VariableNodeProxy
        {
            get
            {
                return _variableNodeProxy;
            }
        }
        #endregion

        #region 内部属性
        public bool Result { get; private set; }

        public IArrayCommentsParam ArrayCommentsParam { get; private set; }
        #endregion
    }
}
