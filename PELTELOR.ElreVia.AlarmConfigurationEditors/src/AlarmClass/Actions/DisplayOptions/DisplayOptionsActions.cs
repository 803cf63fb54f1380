// Written for this build: part of 116's own code that was not shipped: the undoable actions on the display options of an alarm state.
using System;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.DisplayOptions
{
    /// <summary>Gives the state new display options (a copy of its options with the value set); undo gives it the old ones.</summary>
    internal abstract class DisplayOptionsAction : AbstractAction, IUndoableAction
    {
        readonly DisplayOptionsTreeTableNode _node;
        readonly int _iRow;
        readonly int _iCol;
        readonly IDisplayOptions _old;
        readonly IDisplayOptions _new;

        protected DisplayOptionsAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(model, listener)
        {
            _node = node;
            _iRow = iRow;
            _iCol = iCol;
            _old = model.AlarmClassObjectToModify.GetDisplayOptions(node.State);
            _new = _old is ICloneable ? (IDisplayOptions)((ICloneable)_old).Clone() : new AlarmConfigurationObjects.DisplayOptions();
        }

        protected IDisplayOptions NewOptions
        {
            get { return _new; }
        }

        public string Description
        {
            get { return Utils.GetAlarmStateName(_node.State); }
        }

        object Set(IDisplayOptions options)
        {
            _alarmClassObjectModel.AlarmClassObjectToModify.SetDisplayOptions(_node.State, options);
            _node.DisplayOptions = options;
            _alarmClassObjectModel.DisplayOptionsTreeTableModel.RaiseChanged(_node);
            return APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.DisplayOptionsTable, (int)_node.State, (byte)_iCol);
        }

        public object Undo() { return Set(_old); }

        public object Redo() { return Set(_new); }
    }

    internal sealed class ChangeFontTreeTableNodeAction : DisplayOptionsAction
    {
        internal ChangeFontTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, iCol, model, listener)
        {
            ColorFont colorFont = value as ColorFont;
            if (colorFont == null)
                return;
            NewOptions.FontColor = colorFont.Color;
            if (colorFont.Font != null)
            {
                NewOptions.FontName = colorFont.Font.Name;
                NewOptions.FontSize = colorFont.Font.SizeInPoints * 96f / 72f;
                FontStyleFlags style = FontStyleFlags.Regular;
                if (colorFont.Font.Bold) style |= FontStyleFlags.Bold;
                if (colorFont.Font.Italic) style |= FontStyleFlags.Italic;
                if (colorFont.Font.Underline) style |= FontStyleFlags.Underlined;
                if (colorFont.Font.Strikeout) style |= FontStyleFlags.Strikeout;
                NewOptions.Style = style;
            }
        }
    }

    internal sealed class ChangeBackgroundColorTreeTableNodeAction : DisplayOptionsAction
    {
        internal ChangeBackgroundColorTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, iCol, model, listener)
        {
            NewOptions.BackgroundColor = value is Color ? new INullableColor((Color)value) : null;
        }
    }

    internal sealed class ChangeBitmapTreeTableNodeAction : DisplayOptionsAction
    {
        internal ChangeBitmapTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, iCol, model, listener)
        {
            NewOptions.BitmapID = value as string;
        }
    }

    internal sealed class ChangeTransparentTreeTableNodeAction : DisplayOptionsAction
    {
        internal ChangeTransparentTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, iCol, model, listener)
        {
            NewOptions.Transparent = value is bool && (bool)value;
        }
    }

    internal sealed class ChangeTransparentColorTreeTableNodeAction : DisplayOptionsAction
    {
        internal ChangeTransparentColorTreeTableNodeAction(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value, IAlarmClassObjectModel model, IAlarmClassObjectEditorModelListener listener)
            : base(node, iRow, iCol, model, listener)
        {
            NewOptions.TransparentColor = value is Color ? new INullableColor((Color)value) : null;
        }
    }
}
