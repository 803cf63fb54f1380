using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable
{
	/// <summary>
	/// An alarm notification tree table node action consists of a node and a value.
	/// The value can be an <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmNotifiable"/> or
	/// a <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.ICallNotifiable"/> or a 
	/// <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.IVariableNotifiable"/>. This abstract base class
	/// provides the common properties, constructor and inherits from 
	/// <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.AbstractAction"/>. 
	/// </summary>
	internal abstract class AbstractAlarmNotificationTreeTableNodeAction : AbstractAction
	{
		/// <summary>
		/// The associated <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.AlarmNotificationTreeTableNode"/>.
		/// </summary>
		protected AlarmNotificationTreeTableNode _node;
		/// <summary>
		/// The selected row.
		/// </summary>
		protected int _iRow;
		/// <summary>
		/// The selected column.
		/// </summary>
		protected int _iCol;
		/// <summary>
		/// True, when undo and redo are possible.
		/// </summary>
		protected bool _bUndoRedoPossible;
		/// <summary>
		/// The selected position in the Alarm class editor.
		/// </summary>
		protected EditorPosition _editorPosition;

		/// <summary>
		/// Creates an <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable.AbstractAlarmNotificationTreeTableNodeAction"/>.
		/// </summary>
		/// <param name="node">
		/// The associated <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.AlarmNotificationTreeTableNode"/>.
		/// </param>
		/// <param name="iRow">
		/// The selected row.
		/// </param>
		/// <param name="iCol">
		/// The selected column.
		/// </param>
		/// <param name="value">
		/// The value to be inserted in the editor.
		/// </param>
		/// <param name="alarmClassObjectModel">
		/// An data model for an <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass"/>.
		/// </param>
		/// <param name="alarmClassObjectEditorModelListener">
		/// Listens to changes of the model.
		/// </param>
		protected AbstractAlarmNotificationTreeTableNodeAction(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value,
			IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			:
			base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			_node = node;
			_iRow = iRow;
			_iCol = iCol;
			// Off by default; a subclass sets this only when it has built something to apply, and
			// Undo and Redo do nothing until then.
			_bUndoRedoPossible = false;
			// Computed once, at construction from the row and column, so Undo and Redo return the
			// same position even if the rows move later. The column is cast to byte, so it is
			// assumed to be in the range 0 to 255.
			_editorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(
				EmbeddedSubelement.EDITOR_SUB_ALARM_NOTIFICATION_TABLE, iRow, (byte)iCol);
		} // AbstractAlarmNotificationTreeTableNodeAction
	} // AbstractAlarmNotificationTreeTableNodeAction
}
