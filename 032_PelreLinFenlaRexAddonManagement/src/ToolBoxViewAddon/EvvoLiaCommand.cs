/*
 * Defines a toolbox command that can run as the batch words "view calletia". It asks the engine
 * frame to open the view whose factory id is GUID_EVVOLIAFACTORY, and CalleTiaFactory answers by
 * returning the view from the toolbox manager add-on. With no arguments the opened view is made
 * active, and with any arguments it is closed instead. The command shows in menus but not in
 * context menus, and its name, description and tooltip all come from one resource string.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PelreLin.FenlaRex.AddonManagement.Resources;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.AddonManagement.ToolBoxViewAddon
{
    [TypeGuid("{E72F3D4A-C2D2-43D4-96E5-63FE3D855B70}")]
    class EvvoLiaCommand : IStandardCommand
    {
        #region lookups
        /// <summary>
        /// Returned by Category to place this command in a command category.
        /// </summary>
        private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
        /// <summary>
        /// Must match the TypeGuid of CalleTiaFactory, or OpenView finds no factory.
        /// </summary>
        private static readonly Guid GUID_EVVOLIAFACTORY = new Guid("{0E27A15A-B16A-44B6-B1DC-A26165DECA7D}");
        /// <summary>
        /// Batch words under which this command can be invoked as "view calletia".
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new[] { "view", "calletia" };
        #endregion

        #region Command interface
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
        
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // A null Frame means no UI frame exists, so the command throws
            // BatchInteractiveException carrying its own batch words instead of opening a view.
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(this.BatchCommand);

            var toolboxView = APEnvironment.Engine.Frame.OpenView(
                GUID_EVVOLIAFACTORY, null);     // 需要调用接口实体打开窗体

            // CalleTiaFactory.Create returns null when no toolbox manager add-on was imported; if
            // OpenView then gives no view, the command stops here.
            if (toolboxView == null)
                return;

            // Example: arguments {} activates the view, while arguments {"x"} closes it, so any
            // argument at all acts as close.
            if (arguments.Length == 0)
                APEnvironment.Engine.Frame.ActiveView = toolboxView;
            else
                APEnvironment.Engine.Frame.CloseView(toolboxView);
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        } 
        #endregion

        #region IStandardCommand members
        public string[] BatchCommand => BATCH_COMMAND;

        public Guid Category => GUID_VIEWCOMMANDCATEGORY;

        public string Name => Resource.DIA_TOOLBOX_NAME;

        public string Description => Resource.DIA_TOOLBOX_NAME;

        public string ToolTipText => Resource.DIA_TOOLBOX_NAME;

        public bool Enabled => true;

        public Icon LargeIcon => SmallIcon;

        private Icon _smallIcon = null;
        public Icon SmallIcon
        {
            get
            {
                // The icon is loaded from resources on the first get and cached in _smallIcon;
                // LargeIcon reuses it.
                _smallIcon = _smallIcon ?? Resource.toolbox;

                return _smallIcon;
            }
        } 
        #endregion
    }
}
