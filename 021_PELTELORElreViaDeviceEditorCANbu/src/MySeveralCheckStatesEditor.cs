using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  /// <summary>
  /// TreeTableView editor toggling the check state of a cell
  /// </summary>
  public class MySeveralCheckStatesEditor : ITreeTableViewEditor
  {
    /// <summary>
    /// Default checkbox editor
    /// </summary>
    public static readonly MySeveralCheckStatesEditor Checkbox = new MySeveralCheckStatesEditor();

    #region ITreeTableViewEditor Members

    /// <summary>
    /// Called to finish the edit. Should return the value to be displayed in the cell
    /// </summary>
    /// <param name="node">the edited node</param>
    /// <param name="control">the (dynamically) created edit controll to be disposed</param>
    /// <returns>object to be displayed i nthe cell</returns>
    public object AcceptEdit(TreeTableViewNode node, Control control)
    {
      // The is check also fails on null, so the null test only short-circuits; a cell value of
      // another type gives null.
      if(control.Tag != null && control.Tag is SeveralCheckedStates)
      {
        // The tag holds the cell value captured in BeginEdit, so the toggle is computed from the
        // state before the click, not from anything typed into the textbox.
        SeveralCheckedStates oldCheckstate = (SeveralCheckedStates) control.Tag;
        // Only Checked and Unchecked swap; any other state yields null, so a third state cannot be
        // entered by clicking.
        if(oldCheckstate == SeveralCheckedStates.Checked)
          return SeveralCheckedStates.Unchecked;
        else if(oldCheckstate == SeveralCheckedStates.Unchecked)
          return SeveralCheckedStates.Checked;
        else
          return null;
      }
      return null;
    }

    /// <summary>
    /// Called before the cell in edit mode is displayed. Creates and returns the edit control
    /// </summary>
    /// <param name="node">the node to edit</param>
    /// <param name="nColumnIndex">the edited cell</param>
    /// <param name="cImmediate">the key stroke that invoked the editor</param>
    /// <param name="bEditComplete">if the key stroke completed the edit.</param>
    /// <returns>the edit control</returns>
    public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
    {
      // The control only carries the current cell value, so just create an invisible textbox
      TextBox tb = new TextBox();
      // Empty bounds keep the textbox from showing; it exists only to carry the value in its Tag.
      tb.Bounds = Rectangle.Empty;
      tb.Tag = node.CellValues[nColumnIndex];
      // Setting this makes the edit finish at once, so AcceptEdit follows without further input.
      bEditComplete = true;      // Let the TreeTableView do the edit completion.
      return tb;
    }

    /// <summary>
    /// Indicates, if current editor allows editing with one click
    /// </summary>
    public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
    {
      // Returning true for every cell toggles the value on the first click, even when the row was
      // not yet selected.
      return true;        // Checkbox toggling by clicking, regardless of selection
    }

    #endregion
  }
}
