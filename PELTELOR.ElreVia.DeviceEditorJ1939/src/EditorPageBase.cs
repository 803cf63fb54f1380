// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (the base of its editor pages).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// A page of the J1939 editor: a control with a name, the identifier the editor selects it by, a position within it
    /// (to show a message's place), and the standard edit commands (delete and select all through <see cref="ICommands"/>).
    /// </summary>
    public class EditorPageBase : UserControl, IEditorPage
    {
        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public virtual string PageName
        {
            get { return Name; }
        }

        public virtual byte EditorPageSelectionIdentifier
        {
            get { return 0; }
        }

        public virtual uint EditorPagePosition { get; set; }

        public virtual bool CanExecuteStandardCommand(Guid commandGuid)
        {
            var commands = this as ICommands;
            if (commands == null)
                return false;
            if (commandGuid == CommandGuids.GUID_EDITDELETE)
                return commands.CanDelete;
            if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
                return commands.CanSelectAll;
            return false;
        }

        public virtual void ExecuteStandardCommand(Guid commandGuid)
        {
            var commands = this as ICommands;
            if (commands == null)
                return;
            if (commandGuid == CommandGuids.GUID_EDITDELETE)
                commands.DeleteSelectedItems();
            else if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
                commands.SelectAll();
        }
    }
}
