using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using ALDARIO.Combivis.Base.ParameterSearch.Views;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Combivis.OnlineHelp;
using ALDARIO.Combivis.Utilities;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities; using ALDARIO.Combivis.Utilities;
using ALDARIO.Utilities.Icons;

namespace ALDARIO.Combivis.Base.Commands
{
    [TypeGuid("{162B507C-8537-4D28-9142-783F22969A67}")]
    public class DisplayParameterSearchDialogCommand : IStandardCommand, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// View type id passed to OpenView; the result is cast to ALDARIOParameterFindView.
        /// </summary>
        private static readonly Guid GUID_KEBPARAMETERFINDVIEW = new Guid("{36A7EF2B-D534-43AC-8163-8D59FE51273F}");

        #region Private members
        /// <summary>
        /// An empty array, so batch execution takes no arguments.
        /// </summary>
        private string[] _batchArgs = new string[] { };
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
            get { return Resources.rsDisplayParameterSearchDialogCommandDescription; }
        }

        /// <summary>
        /// Specifies whether the command is enabled or disabled.
        /// </summary>
        public bool Enabled
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject != null; }
        }

        /// <summary>
        /// Executes the command (batch mode).
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {            
            // The direct cast throws if OpenView returns a different view type; a null result
            // passes the cast.
            var view = (ALDARIOParameterFindView)SystemInstances.Engine.Frame.OpenView(GUID_KEBPARAMETERFINDVIEW, null);
            // Brings the search view to the front after it is opened.
            SystemInstances.Engine.Frame.ActiveView = view;
        }

        /// <summary>
        /// Determines whether the command is visible.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Menu and toolbar only, never in a context menu.
            if (!bContextMenu)
            {
                return true;
            }

            return false;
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
            get { return Resources.rsDisplayParameterSearchDialogCommandName; }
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
            get { return IconList.ALDARIO_Parameterlist_search; }
        }

        /// <summary>
        /// Gets the command's tooltip text.
        /// </summary>
        public string ToolTipText
        {
            get { return Description; }
        }

        #endregion

        public string GetOnlineHelpKeyword()
        {
            // Null keyword, so help is resolved only through GetOnlineHelpUrl.
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return OnlineHelpConfig.Singleton.Sections.GetOnlineHelpURL("Add_ALDARIO_Device", ALDARIOUtilities.GetCurrentOnlineHelpLanguageId());
        }
    }
}
