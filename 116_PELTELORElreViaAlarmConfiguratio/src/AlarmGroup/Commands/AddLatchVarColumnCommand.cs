/*
 * Asks the front alarm group editor's controller to add a latch variable column, from the context
 * menu or as the batch command AlarmConfig AddLatchVarColumn.
 */
using System.Drawing;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.CommandService;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	[TypeGuid("{D883C5F7-2E05-4B16-B0C9-CA36F1DA2B80}")]
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_obj_alarm_group.htm")]
	internal sealed class AddLatchVarColumnCommand : Common.Commands.AbstractContextMenuCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "AlarmConfig", "AddLatchVarColumn" };


		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public override string Description
		{
			get { return Strings.AddLatchVarColumnCommandDescription; }
		}

		/// <summary>
		/// Shown only in a context menu, and only when a frame exists and its front editor view is
		/// also the active view and is an alarm group editor view; every other case yields false.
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
		/// Arguments are ignored; when no alarm group editor controller can be found the command
		/// does nothing.
		/// </summary>
		public override void ExecuteBatch(string[] arguments)
		{
			AlarmGroupObjectEditorController controller = Common.Utils.GetAlarmGroupObjectEditorController();

			if (null != controller)
			{
				controller.AddLatchVariable();
			}
		}

		public override string Name
		{
			get { return Strings.AddLatchVarColumnCommandName; }
		}

		public override Icon SmallIcon
		{
			get
			{
				return Common.Utils.GetIcon("AddLatchVarColumnSmall");
			}
		}

		/// <summary>
		/// Returns the front view's controller when that view is an alarm group editor view,
		/// without the active-view check IsVisible applies; otherwise null.
		/// </summary>
		private AlarmGroupObjectEditorController GetController()
		{
			AlarmGroupObjectEditorController controller = null;

			if (APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && APEnvironment.Engine.Frame.EditorViewInFront is AlarmGroupObjectEditorView)
			{
				controller = ((AlarmGroupObjectEditorView)APEnvironment.Engine.Frame.EditorViewInFront).GetController();
			}

			return controller;
		}
	}
}
