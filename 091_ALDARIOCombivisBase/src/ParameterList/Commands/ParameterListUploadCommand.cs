using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using ALDARIO.Combivis.Base.ParameterList.Editor;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Combivis.Utilities;
using ALDARIO.Utilities.Icons;

namespace ALDARIO.Combivis.Base.ParameterList.Commands
{
    [TypeGuid("{008408B9-A212-4731-B88B-E52D49BBECC3}")]
    internal class ParameterListUploadCommand : IStandardCommand
    {
        //------ Members ---------------------//
        #region Private members

        private string[] _batchArgs = new string[] { "upload" };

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
            get { return Resources.rsCommandUploadList; }
        }

        /// <summary>
        /// Specifies whether the command is enabled or disabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                var editor = SystemInstances.Engine.Frame.EditorViewInFront as Editor.ALDARIOParameterListEditor;
                // Disabled while the editor is uploading or downloading, so transfers cannot
                // overlap.
                return editor != null && editor.ParameterListState == ParameterListState.Standard;
            }
        }

        /// <summary>
        /// Executes the command (batch mode).
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // Enabled is not checked again here; the editor in front is used as it is found.
            var editor = SystemInstances.Engine.Frame.EditorViewInFront as Editor.ALDARIOParameterListEditor;
            if (editor != null)
            {
                editor.ExecuteUploadCommand();
            }
        }

        /// <summary>
        /// Determines whether the command is visible.
        /// </summary>
        public bool IsVisible(bool contextMenu)
        {
            // Toolbar and menu only, and only while a parameter list editor is in front.
            return !contextMenu && SystemInstances.Engine.Frame.EditorViewInFront is Editor.ALDARIOParameterListEditor;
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
            get { return "Upload"; }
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
            get { return IconList.ALDARIO_Upload; }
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
