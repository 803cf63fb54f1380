/*
 * Standard command that adds managed libraries. It builds its batch arguments from an add-library
 * dialog tied to the front library manager editor and always reports itself available. Execution
 * goes through the shared batch path of the base class.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuid("{4F2952DF-747F-4c91-9F8D-46F87680FAA2}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_add_library.htm")]
	[AssociatedOnlineHelpTopic("core.LibManEditor.LibraryManager.chm::/Add_Library.htm")]
	public class AddManagedLibraryCommand : AbstractAddLibraryCommand, IStandardCommand, ICommand
	{
		/// <summary>
		/// Falls back to project handle -1 and an empty object guid when no library manager editor
		/// is in front. The dialog's result is returned as the batch arguments.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			int projectHandle = -1;
			Guid objectGuid = Guid.Empty;
			LibManControl libManControl = APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
			bool flag = libManControl != null;
			if (flag)
			{
				projectHandle = libManControl.Editor.ProjectHandle;
				objectGuid = libManControl.Editor.ObjectGuid;
			}
			return AddManagedLibraryDialog2.CreateAndShowDialog(APEnvironment.FrameForm, projectHandle, objectGuid);
		}

		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}

		public string Description
		{
			get
			{
				return Strings.AddManagedLibrary_Description;
			}
		}

		public string Name
		{
			get
			{
				return Strings.AddManagedLibrary_Name;
			}
		}

		public override string[] BatchCommand
		{
			get
			{
				return AddManagedLibraryCommand.BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Unlike the variant without placeholders, this command has no option switch.
		/// </summary>
		protected override bool IsCommandAvailable
		{
			get
			{
				return true;
			}
		}

		public AddManagedLibraryCommand()
		{
		}

		private static readonly string[] BATCH_COMMAND = new string[]
		{
			"libman",
			"add"
		};
	}
}
