/*
 * Replaces a tree table column's private _editor field by reflection and returns the editor it
 * held before, or null when the column is null.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Reflection;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class TreeTableViewColumnProxy : ITreeTableViewColumnProxy, IReflectionProxy
    {
        public ITreeTableViewEditor SetEditor(TreeTableViewColumn column, ITreeTableViewEditor editor)
        {
            return ReflectionUtility.SetField("_editor", column, BindingFlags.NonPublic | BindingFlags.Instance, new object[] { editor }) as ITreeTableViewEditor;
        }
    }
}
