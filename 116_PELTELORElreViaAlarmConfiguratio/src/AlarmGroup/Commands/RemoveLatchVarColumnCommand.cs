/*
 * Context-menu command that removes the latch-variable column under focus in the alarm group
 * editor. It is visible only from a context menu, and only while the editor view in front is the
 * active view and an AlarmGroupObjectEditorView. Enabled and ExecuteBatch both call
 * GetSelectedLatchVarIndex. That method turns the focused table column into a latch-variable index
 * through AlarmColumnLookup. ExecuteBatch passes this index to the controller's
 * RemoveLatchVariable and ignores its arguments.
 */
using System;

using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	[TypeGuid("{B418F669-2194-4F06-A388-A4B262893CD0}")]
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_obj_alarm_group.htm")]
	sealed class RemoveLatchVarColumnCommand : AbstractContextMenuCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] {"AlarmConfig", "RemoveLatchVarColumn"};

		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public override string Description
		{
			get { return Strings.RemoveLatchVarColumnCommandDescription; }
		}

		public override bool IsVisible(bool bContextMenu)
		{
			bool bIsVisible = false;
			if((bContextMenu) &&
			   (APEnvironment.Engine.Frame != null) && (APEnvironment.Engine.Frame.EditorViewInFront != null) && (APEnvironment.Engine.Frame.EditorViewInFront == APEnvironment.Engine.Frame.ActiveView))
			{
				bIsVisible = APEnvironment.Engine.Frame.EditorViewInFront is AlarmGroupObjectEditorView;
			}

			return bIsVisible;
		}

		public override bool Enabled
		{
			get
			{
				// Indexes 0 to 2, and the -1 returned when no alarm group view is in front and
				// active, keep the command disabled.
				return (2 < GetSelectedLatchVarIndex());
			}
		}

		public override void ExecuteBatch(string[] arguments)
		{
			AlarmGroupObjectEditorController controller = Common.Utils.GetAlarmGroupObjectEditorController();
			if(controller != null)
			{
				// The index is read again from the current focus at execution time, not taken from
				// the batch arguments.
				int iAlarmColIndex = GetSelectedLatchVarIndex();
				controller.RemoveLatchVariable(iAlarmColIndex);
			}
		}

		public override String Name
		{
			get { return Strings.RemoveLatchVarColumnCommandName; }
		}

		public override Icon SmallIcon
		{	
			get { return Common.Utils.GetIcon("RemoveLatchVarColumnSmall");}
		}

		#region Private Methods / Functions
		private int GetSelectedLatchVarIndex()
		{
			// Stays -1 unless an alarm group view is both in front and active.
			int iRet = -1;

			if((APEnvironment.Engine.Frame != null) && (APEnvironment.Engine.Frame.EditorViewInFront != null) && (APEnvironment.Engine.Frame.EditorViewInFront == APEnvironment.Engine.Frame.ActiveView))
			{
				AlarmGroupObjectEditorView aggView = APEnvironment.Engine.Frame.EditorViewInFront as AlarmGroupObjectEditorView;
				if(aggView != null)
				{
					int actualTableColumn = aggView.FocussedTableColumnIndex;

					// The lookup writes the latch index into iRet through its out parameter,
					// replacing the -1.
					Common.Utils.AlarmColumnLookup.IsLatchVariable(actualTableColumn, out iRet);
				}
			}
			return iRet;
		}
		#endregion
	}
}
