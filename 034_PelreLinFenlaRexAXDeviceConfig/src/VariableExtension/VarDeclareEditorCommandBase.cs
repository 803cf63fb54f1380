/*
 * Base for declaration-editor context-menu commands, with no icons and no batch arguments.
 * Subclasses supply the identity and ExecuteBatch. Visibility and the default Enabled state both
 * depend on the active frame view passing VarDeclareEditorHelper.IsVarDeclareEditor.
 */
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Views;
    using System.Drawing;

    internal abstract class VarDeclareEditorCommandBase : IStandardCommand
    {
        #region Abstract members implimentation

        public abstract Guid Category
        {
            get;
        }

        public abstract string Name
        {
            get;
        }

        public abstract string Description
        {
            get;
        }

        public abstract string ToolTipText
        {
            get;
        }

        public abstract void ExecuteBatch(string[] arguments);
        #endregion

        #region Virtual members implimentation

        public virtual Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public virtual Icon LargeIcon
        {
            get
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// No setup or teardown is needed when the command is added to or removed from the UI.
        /// </summary>
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string[] BatchCommand
        {
            // The batch command name is the Description of the subclass.
            get { return new string[] { this.Description }; }
        }

        public virtual bool Enabled
        {
            get
            {
                // Virtual, so a subclass can add conditions beyond the editor check.
                return VarDeclareEditorHelper.IsVarDeclareEditor(SystemInstances.Engine.Frame.ActiveView);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Never shown in menus or toolbars, only in context menus.
            if (!bContextMenu)
            {
                return false;
            }

            return VarDeclareEditorHelper.IsVarDeclareEditor(SystemInstances.Engine.Frame.ActiveView);
        }
    }
}
