using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using ALDARIO.Combivis.Utilities;
using System;
using System.Drawing;

namespace ALDARIO.Combivis.Base.Customizing
{
    /// <summary>
    /// Just customizes the print command
    /// </summary>
    [TypeGuid("{EF590FEF-D2BD-4232-8DB4-F2D11B5D3BE7}")]
    public class CustomizedPrintCommand : ICustomizedStandardCommand, ICustomizedCommand
    {
        #region ICustomizedStandardCommand members
        /// <summary>
        /// See <see cref="ICustomizedStandardCommand"/> interface
        /// </summary>
        public Guid OriginalCommandGuid
        {
            // Binds this customization to the platform print command through the injected type
            // information.
            get { return APEnvironment.PrintCommandTypeGuid; }
        }

        /// <summary>
        /// See <see cref="ICustomizedStandardCommand"/> and <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public string[] CreateBatchArguments(
            bool invokedByContextMenu, 
            IStandardCommand originalCommand)
        {
            return originalCommand.CreateBatchArguments();
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public void ExecuteBatch(
            string[] arguments, 
            ICommand originalCommand)
        {
            // The editor in front is checked when the command runs. The maker's printable editors
            // print themselves, and the batch arguments are not used then.
            IEditorView editor = APEnvironment.Frame.EditorViewInFront;
            if (editor is IKEBPrintableEditor currentALDARIOEditor)
            {
                currentALDARIOEditor.Print();
            }
            else
            {
                // Every other editor, or no editor at all, falls back to the standard print.
                originalCommand.ExecuteBatch(arguments);
            }
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public bool GetEnabled(ICommand originalCommand)
        {
            IEditorView editor = APEnvironment.Frame.EditorViewInFront;
            // For the maker's editors, the enabled state comes only from their Printable flag.
            if (editor is IKEBPrintableEditor currentALDARIOEditor)
            {
                return currentALDARIOEditor.Printable;
            }

            // With no editor, mo is null and the standard state applies. The maker's device
            // objects shown in other editors cannot be printed.
            IMetaObject mo = editor?.Editor.GetObjectToRead();
            if (mo != null && ALDARIOUtilities.ObjectAndDeviceTreeHelper.IsAldarioDeviceObject(mo.Object)) return false;

            return originalCommand.Enabled;
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public bool IsVisible(
            bool contextMenu, 
            ICommand originalCommand)
        {
            // The original is expected to be a standard command. The cast throws otherwise.
            return ((IStandardCommand)originalCommand).IsVisible(contextMenu);
        }

        /// <summary>
        /// See <see cref="ICustomizedCommand"/> interface
        /// </summary>
        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }
        #endregion
    }
}
