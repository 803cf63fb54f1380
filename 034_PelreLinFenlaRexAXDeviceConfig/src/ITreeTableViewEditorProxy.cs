using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;

// This proxy class is used to invoke the "members" of PELTELOR.ElreVia.Controls.Controls.ComboBoxEditor.
// The object type This proxy class invoked is PELTELOR.ElreVia.Controls.Controls.ComboBoxEditor.
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface ITreeTableViewEditorProxy : IReflectionProxy
    {
        /// <summary>
        /// Each member takes the raw ComboBoxEditor instance to act on.
        /// </summary>
        ITreeTableViewEditor GetEditor(ITreeTableViewEditor rawEditor, TreeTableViewNode viewNode);

        bool IsAllowEmptyValue(ITreeTableViewEditor rawEditor);

        /// <summary>
        /// Returns the combo box items as an untyped ArrayList.
        /// </summary>
        ArrayList GetItems(ITreeTableViewEditor rawEditor);
    }
}
