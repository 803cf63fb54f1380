/*
 * Removes the message column that holds the keyboard focus in the front alarm group editor, via
 * its controller, from the context menu or as batch command AlarmConfig RemoveMessageColumn.
 */
using System.Drawing;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.CommandService;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	[TypeGuid("{55FF7EF1-F578-4A3B-AEBE-769818F63C3F}")]
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_obj_alarm_group.htm")]
	internal sealed class RemoveMessageColumnCommand : Common.Commands.AbstractContextMenuCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "AlarmConfig", "RemoveMessageColumn" };


		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public override string Description
		{
			get { return Strings.RemoveMessageColumnCommandDescription; }
		}

		public override bool IsVisible(bool bContextMenu)
		{
			bool bVisible = false;

			if (bContextMenu)
			{
				if (APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && APEnvironment.Engine.Frame.EditorViewInFront == APEnvironment.Engine.Frame.ActiveView)
				{
					bVisible = (APEnvironment.Engine.Frame.EditorViewInFront is AlarmGroupObjectEditorView);
				}
			}

			return bVisible;
		}

		/// <summary>
		/// Enabled only when the focused column maps to a message index of 2 or more, so indexes 0
		/// and 1, and the -1 returned when no suitable view is active, never enable it.
		/// </summary>
		public override bool Enabled
		{
			get { return (GetSelectedMessageColumnIndex() >= 2); }
		}

		/// <summary>
		/// The index is read again at execution time and passed on as is; arguments are ignored and
		/// nothing happens without a controller.
		/// </summary>
		public override void ExecuteBatch(string[] arguments)
		{
			AlarmGroupObjectEditorController controller = Common.Utils.GetAlarmGroupObjectEditorController();

			if (null != controller)
			{
				int iWhichMessage = GetSelectedMessageColumnIndex();
				controller.RemoveMessage(iWhichMessage);
			}
		}

		public override string Name
		{
			get { return Strings.RemoveMessageColumnCommandName; }
		}

		public override Icon SmallIcon
		{
			get
			{
				return Common.Utils.GetIcon("RemoveMessageColumnSmall");
			}
		}

		/// <summary>
		/// Stays -1 unless the front view is the active view and an alarm group editor view; then
		/// the result is what the column lookup writes to its out parameter for the focused column.
		/// </summary>
		private int GetSelectedMessageColumnIndex()
		{
			int iWhichMessage = -1;

			if (APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && APEnvironment.Engine.Frame.EditorViewInFront == APEnvironment.Engine.Frame.ActiveView)
			{
				AlarmGroupObjectEditorView agoev = APEnvironment.Engine.Frame.EditorViewInFront as AlarmGroupObjectEditorView;
				if (agoev != null)
				{
					int iFocusedTableColumnIndex = agoev.FocussedTableColumnIndex;
					Common.Utils.AlarmColumnLookup.IsMessageColumn(iFocusedTableColumnIndex, out iWhichMessage);
				}
			}

			return iWhichMessage;
		}
	}
}
