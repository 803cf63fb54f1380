/*
 * Asks the front alarm group editor's controller to add a message column, from the context menu or
 * as the batch command AlarmConfig AddMessageColumn.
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
	[TypeGuid("{6676BF55-D697-4F23-98F6-9458CA36E91E}")]
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_obj_alarm_group.htm")]
	internal sealed class AddMessageColumnCommand : Common.Commands.AbstractContextMenuCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "AlarmConfig", "AddMessageColumn" };


		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public override string Description
		{
			get { return Strings.AddMessageColumnCommandDescription; }
		}

		/// <summary>
		/// False outside a context menu; inside one, true only if the frame's front editor view is
		/// the active view and is an alarm group editor view.
		/// </summary>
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
		/// Arguments are ignored, and a missing controller makes the call a no-op.
		/// </summary>
		public override void ExecuteBatch(string[] arguments)
		{
			AlarmGroupObjectEditorController controller = Common.Utils.GetAlarmGroupObjectEditorController();

			if (null != controller)
			{
				controller.AddMessage();
			}
		}

		public override string Name
		{
			get { return Strings.AddMessageColumnCommandName; }
		}

		public override Icon SmallIcon
		{
			get
			{
				return Common.Utils.GetIcon("AddMessageColumnSmall");
			}
		}
	}
}
