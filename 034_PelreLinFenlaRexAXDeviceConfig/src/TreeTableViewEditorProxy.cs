/*
 * Reads private state of a tree table view editor by reflection: whether empty values are allowed,
 * its item list, and the per-node editor from its non-public GetEditor method.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections;
using System.Reflection;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class TreeTableViewEditorProxy : ITreeTableViewEditorProxy, IReflectionProxy
    {
        /// <summary>
        /// Cached after a successful read for the editor it was read from; another editor passed
        /// in is read anew.
        /// </summary>
        private bool? _bAllowEmptyValue;
        private ITreeTableViewEditor _allowEmptyValueEditor;

        public bool IsAllowEmptyValue(ITreeTableViewEditor rawEditor)
        {
            // The cache holds one editor at a time. Asking about a different editor rereads the
            // field and replaces the cached pair, so alternating between two editors reads the
            // field on every call.
            if (!_bAllowEmptyValue.HasValue || _allowEmptyValueEditor != rawEditor)
            {
                var val = ReflectionUtility.GetField(
                "_bAllowEmptyValue", 
                rawEditor, 
                BindingFlags.NonPublic | BindingFlags.Instance);
                if (val != null)
                {
                    _bAllowEmptyValue = (bool)val;
                    _allowEmptyValueEditor = rawEditor;
                }
                else 
                {
                    // A failed read returns false and leaves any earlier cached pair in place.
                    return false;
                }
            }

            return _bAllowEmptyValue.Value;
        }

        public ArrayList GetItems(ITreeTableViewEditor rawEditor)
        {
            return ReflectionUtility.GetField("_items", rawEditor, BindingFlags.NonPublic | BindingFlags.Instance) as ArrayList;
        }

        public ITreeTableViewEditor GetEditor(ITreeTableViewEditor rawEditor, TreeTableViewNode viewNode)
        {
            return ReflectionUtility.InvokeMethod("GetEditor", rawEditor, rawEditor.GetType(), BindingFlags.NonPublic | BindingFlags.Instance, new object[] { viewNode }) as ITreeTableViewEditor;
        }
    }
}
