// Written for this build: part of 116's own code that was not shipped: the renderer and editor of the cells that hold an IEC expression.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// Shows the expression (rows that are not active, e.g. the empty row at the end, show nothing) and edits it in a
    /// one-line IEC editor with the input assistant's categories; the editor reports its focus to the view.
    /// </summary>
    public class SingleLineIECTextEditorControlTreeTableViewEditor : ProblemIndicatingTreeTableViewRenderer, ITreeTableViewEditor
    {
        readonly int _iProjectHandle;
        readonly Guid _applObjectGuid;
        readonly IInputAssistantCategory[] _inputAssistantCategories;
        readonly IInputAssistantCategory[] _intelliSenseCategories;
        readonly IsRowActive _isRowActive;
        readonly IAlarmObjectEditorModelListener _listener;
        readonly AbstractTreeTableModel _treeTableModel;

        internal SingleLineIECTextEditorControlTreeTableViewEditor(int iProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] inputAssistantCategories, IInputAssistantCategory[] intelliSenseCategories, int iMinWidth, IsRowActive isRowActive, IAlarmObjectEditorModelListener alarmObjectEditorModelListener, AbstractTreeTableModel treeTableModel)
            : base(iMinWidth, false)
        {
            _iProjectHandle = iProjectHandle;
            _applObjectGuid = applObjectGuid;
            _inputAssistantCategories = inputAssistantCategories;
            _intelliSenseCategories = intelliSenseCategories;
            _isRowActive = isRowActive;
            _listener = alarmObjectEditorModelListener;
            _treeTableModel = treeTableModel;
        }

        bool IsActive(TreeTableViewNode node)
        {
            return _isRowActive == null || node == null || _isRowActive(node);
        }

        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return IsActive(node) ? base.GetStringRepresentation(node, nColumnIndex) : string.Empty;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null || !IsActive(node))
                return null;
            var control = new SingleLineIECTextEditorControl();
            control.InitializeIntellisense(_iProjectHandle, _applObjectGuid, _inputAssistantCategories, _intelliSenseCategories, null);
            control.Text = cImmediate == '\0' ? base.GetStringRepresentation(node, nColumnIndex) : cImmediate.ToString();
            if (node.View != null)
                control.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextAndEditor);
            control.GotFocus += (s, e) => { if (_listener != null) _listener.FocusGot(control, _treeTableModel, 0); };
            control.LostFocus += (s, e) => { if (_listener != null) _listener.FocusLost(control, _treeTableModel); };
            return control;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            SingleLineIECTextEditorControl editor = control as SingleLineIECTextEditorControl;
            return editor == null ? null : editor.Text;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
