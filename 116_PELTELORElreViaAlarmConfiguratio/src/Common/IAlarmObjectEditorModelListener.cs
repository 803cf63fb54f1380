/*
 * Callbacks shared by the alarm class, alarm group and database file storage editor model
 * listeners, which all extend this interface. They cover enabling, focus loss and gain on a
 * control with its tree table model, and setting a text selection.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    using PELTELOR.ElreVia.Controls.Controls;
    using System.Windows.Forms;

    interface IAlarmObjectEditorModelListener
    {
        void SetEnabled(bool bEnabled);

        void FocusLost(Control control, AbstractTreeTableModel treeTableModel);
        void FocusGot(Control control, AbstractTreeTableModel treeTableModel, int iCaretPosition);

        void SetSelection(long nPosition, int nLength);
    }
}
