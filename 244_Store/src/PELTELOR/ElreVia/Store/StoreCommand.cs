using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Drawing;
using PELTELOR.ELREVIA.WebBrowserIntegration;


namespace PELTELOR.ElreVia.Store
{
    /// <summary>
    /// Command class to open the ELREVIA Store
    /// </summary>
	[TypeGuid("{A4FFF062-C69E-4619-8C1E-F36C0C2B22B0}")]
    [AssociatedOnlineHelpTopic("core_Store.chm::/_sto_cmd_store.htm")]
	public class StoreCommand : IStandardCommand
    {
        #region general command support
        /// <summary>
        /// The category the command is listed under; returned unchanged by Category.
        /// </summary>
        private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
        /// <summary>
        /// Id of the view that ExecuteBatch asks the frame to open; no view object is passed with
        /// it.
        /// </summary>
        private static readonly Guid GUID_STOREVIEW = new Guid("{AAECD93A-58FE-42E2-A645-87334610EA34}");

        /// <summary>
        /// Do initial actions on adding to UI
        /// </summary>
        public void AddedToUI()
		{
        }

        /// <summary>
        /// Do initial invocations on removing from UI
        /// </summary>
        public void RemovedFromUI()
		{
        }
        #endregion general command support

        /// <summary>
        /// Returns an empty array, which matches ExecuteBatch: it accepts zero arguments only.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }
        #region ICommand Members
        /// <summary>
        /// Gets the command category
        /// </summary>
        /// <value></value>
        public Guid Category
        {
            get { return GUID_VIEWCOMMANDCATEGORY; }
        }

        /// <summary>
        /// Gets the name of the command
        /// </summary>
        /// <value></value>
        public string Name
        {
			get
			{
                return Strings.Store;
			}
        }

        /// <summary>
        /// Gets the description for the command (status bar text)
        /// </summary>
        /// <value></value>
        public string Description
        {
			get
			{
                return Strings.ElreViaOnlineStore;
			}
        }

        /// <summary>
        /// Gets the Tooltip text for the command
        /// </summary>
        /// <value></value>
        public string ToolTipText
        {
			get
			{
                return Strings.ElreViaOnlineStore;
            }
        }

        /// <summary>
        /// Gets the smal icon for the command
        /// </summary>
        /// <value></value>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Store.Resources.StoreSmall.ico");
            }
        }
        
        /// <summary>
        /// Gets the large icon for the command.
        /// </summary>
        /// <value></value>
        public Icon LargeIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Store.Resources.StoreSmall.ico");
            }
        }

        /// <summary>
        /// Gets if the command is enabled
        /// </summary>
        /// <value>Always true</value>
        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Determine if the command is visible.
        /// </summary>
        /// <param name="bContextMenu">TRUE if for context menu</param>
        /// <returns>True if not for the context menu.</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // The command appears in menus and toolbars but never in context menus.
            return (!bContextMenu);
        }

        /// <summary>
        /// Gets the batch command
        /// </summary>
        /// <value> null</value>
        public string[] BatchCommand
        {
            get
            {
                return null; 
            }
        }
        /// <summary>
        /// Execute a batch command.Opens the Store View
        /// </summary>
        /// <param name="arguments">no arguments needed</param>
        public void ExecuteBatch(string[] arguments)
        {
            // A null array is refused before Length is read, so callers must pass an empty array
            // rather than null.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }

            // Batch use takes no arguments. A null array is rejected, and any non-empty array
            // raises BatchTooManyArgumentsException with an expected count of 0.
            if (arguments.Length > 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }
            //Open the store view
            APEnvironment.Engine.Frame.OpenView(GUID_STOREVIEW, null);
        }

        #endregion ICommand Members


    }
}
