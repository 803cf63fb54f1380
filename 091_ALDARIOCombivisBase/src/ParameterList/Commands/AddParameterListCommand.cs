using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core; using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.NavigatorControl;
using ALDARIO.Combivis.Base.ParameterList.Model;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Combivis.Utilities;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.Combivis.Utilities.ObjectFactoryDialog;
using ALDARIO.Utilities.Icons;

namespace ALDARIO.Combivis.Base.ParameterList.Commands
{
    /// <summary>
    /// Adds a parameter list object either to project root or as child of selected node. Hence, if parameter lists are children of device objects, 
    /// this command should only be displayed when a device is selected or no objet is selected
    /// </summary>
    [TypeGuid("{AF6FDCFB-91CB-4EBE-AC97-0EC7CC305EB0}")]
    internal class AddParameterListCommand : IStandardCommand
    {
        //------ Members ---------------------//
        #region Private members

        private string[] _batchArgs = new string[] { "add parameterlist" };

        #endregion Private members
        
        //------ IBatchExecutable ------------//

        #region IBatchExecutable Members

        /// <summary>
        /// Creates the arguments to execute the command with the IUI-interface's
        /// "Execute"-method.
        /// </summary>
        /// <returns>
        /// Returns the arguments to execute the command by
        /// <see cref="PELTELOR.ElreVia.Core.Commands.BaseCommand.ExecuteBatch"/> in
        /// command line mode.
        /// </returns>
        public string[] CreateBatchArguments()
        {
            // The same array as BatchCommand is returned, so a caller that changes it changes
            // both.
            return _batchArgs;
        }

        #endregion //IBatchExecutable members

        //------ IBaseCommand ----------------//
        #region IBaseCommand Members

        /// <summary>
        /// Called when the command will be added to the IDE.
        /// </summary>
        public void AddedToUI()
        { 
        }

        /// <summary>
        /// Command that must be called for batch execution
        /// </summary>
        public string[] BatchCommand
        {
            get { return _batchArgs; }
        }

        /// <summary>
        /// Unique Guid, which identifies the Command-Category.
        /// </summary>
        public Guid Category
        {
            get { return ALDARIOCommonConstants.GUID_ALDARIOCommandCategory; }
        }

        /// <summary>
        /// Command description as shown in the Options dialog
        /// </summary>
        public string Description
        {
            get { return Resources.rsAppendParameterListDescription; }
        }

        /// <summary>
        /// Specifies whether the command is enabled or disabled.
        /// </summary>
        public bool Enabled
        {
            // Also gates IsVisible, so the command is hidden while no primary project is open.
            get { return PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject != null; }
        }

        /// <summary>
        /// Executes the command (batch mode).
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // Guid.Empty is the default parent and means no node is preselected in the dialog.
            var selectedObjectGuid = Guid.Empty;

            INavigatorControl navigator = PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.GetViews().OfType<INavigatorControl>().FirstOrDefault();
            // A multiple or empty selection keeps the default of no preselected node.
            if (navigator != null && navigator.SelectedSVNodes.Length == 1)
            {
                // Only a device or a folder can be given to the dialog as the parent.
                if (navigator.SelectedSVNodes[0].GetObjectToRead().Object.IsAldarioDeviceObject() || navigator.SelectedSVNodes[0].IsFolder)
                {
                    selectedObjectGuid = navigator.SelectedSVNodes[0].ObjectGuid;
                }
            }

            var dlg = ComponentManager.Singleton.CreateInstance<IKEBObjectFactoryDialog>(ALDARIOCommonConstants.GUID_ALDARIOObjectFactoryDialog);
            var parameterListObjectFactory = new PelteViaFactory();
            dlg.Init(parameterListObjectFactory, parameterListObjectFactory.ObjectBaseName, selectedObjectGuid, true, true);

            dlg.ShowDialog(SystemInstances.FrameForm);
        }

        /// <summary>
        /// Determines whether the command is visible.
        /// </summary>
        public bool IsVisible(bool contextMenu)
        {
            if (!Enabled)
            {
                return false;
            }
            
            if (contextMenu)
            {
                // In the context menu, shown only in the navigator with nothing selected, or with
                // the first selected node being a device or a folder.
                return PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.ActiveView is INavigatorControl 
                       && (((INavigatorControl)PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.ActiveView).SelectedSVNodes.Length == 0
                           || ((INavigatorControl)PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.ActiveView).SelectedSVNodes[0].GetMetaObjectStub().IsAldarioDeviceObject()
                           || ((INavigatorControl)PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.ActiveView).SelectedSVNodes[0].IsFolder);
            }

            // also = toolbar
            return Enabled;
        }
        
        /// <summary>
        /// Gets the command's large icon.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Gets the command's name.
        /// </summary>
        public string Name
        {
            get { return Resources.rsAddNewParameterList; }
        }

        /// <summary>
        /// Called when the command will be removed from the IDE.
        /// </summary>
        public void RemovedFromUI()
        { 
        }

        /// <summary>
        /// Gets the command's small icon.
        /// </summary>
        public Icon SmallIcon
        {
            get { return IconList.ALDARIO_Parameterlist_Add; }
        }

        /// <summary>
        /// Gets the command's tooltip text.
        /// </summary>
        public string ToolTipText
        {
            get { return Description; }
        }

        #endregion
    }
}
