/*
 * Command that adds libraries without placeholders. Its arguments come from a dialog shown for the
 * library manager editor in front, and those arguments then go through the shared batch path of
 * AbstractAddLibraryCommand. It is offered only when an option allows it.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuid("{2271EA68-3562-4F41-BD93-557FD37592D8}")]
	[AssociatedOnlineHelpTopic("ZUTUN")]
	public class AddLibraryWithoutPlaceholdersCommand : AbstractAddLibraryCommand, IStandardCommand, ICommand
	{
		/// <summary>
		/// With no library manager editor in front, the dialog receives project handle -1 and an
		/// empty object guid. Whatever the dialog returns becomes the argument list for
		/// ExecuteBatch.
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
			return AddLibraryWithoutPlaceholderDialog.CreateAndShowDialog(APEnvironment.FrameForm, null, true, projectHandle, objectGuid);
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
				return Strings.AddManagedLibraryWithoutPlaceholder_Description;
			}
		}

		public string Name
		{
			get
			{
				return Strings.AddManagedLibraryWithoutPlaceholder_Name;
			}
		}

		public override string[] BatchCommand
		{
			get
			{
				return AddLibraryWithoutPlaceholdersCommand.BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Availability follows the options setting, so the command can be hidden without code
		/// changes.
		/// </summary>
		protected override bool IsCommandAvailable
		{
			get
			{
				return OptionsHelper.ShowAddLibrariesWithoutPlaceholdersCommand;
			}
		}

		public AddLibraryWithoutPlaceholdersCommand()
		{
		}

		/// <summary>
		/// The words under which the command runs as a batch command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[]
		{
			"libman",
			"addwithoutplaceholder"
		};
	}
}
