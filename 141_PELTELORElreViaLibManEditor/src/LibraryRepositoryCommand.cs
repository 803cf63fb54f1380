/*
 * Standard command that either opens the library repository dialog or installs library files
 * straight into the user repository. Common.EnableRepositoryDialog picks the mode, and the name
 * and description switch with it. It appears only in menus that are not context menus, and it
 * takes no batch arguments.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuid("{C748310A-0784-46c2-8475-0439C495869B}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_library_repository.htm")]
	[AssociatedOnlineHelpTopic("core.LibManObject.Installation.chm::/library_repository.htm")]
	public class LibraryRepositoryCommand : AbstractLibraryCategoryCommand, IStandardCommand, ICommand
	{
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Never shown in context menus, and shown everywhere else.
			return !bContextMenu;
		}

		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(base.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorLarge.ico");
			}
		}

		public string Description
		{
			get
			{
				// The text follows the same switch as ExecuteBatch, so the label matches what the
				// command does.
				bool enableRepositoryDialog = Common.EnableRepositoryDialog;
				string result;
				if (enableRepositoryDialog)
				{
					result = Strings.LibraryRepositoryCommand_Description;
				}
				else
				{
					result = Strings.InstallLibraryCommand_Description;
				}
				return result;
			}
		}

		public string Name
		{
			get
			{
				bool enableRepositoryDialog = Common.EnableRepositoryDialog;
				string result;
				if (enableRepositoryDialog)
				{
					result = Strings.LibraryRepositoryCommand_Name;
				}
				else
				{
					result = Strings.InstallLibraryCommand_Name;
				}
				return result;
			}
		}

		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		public void ExecuteBatch(string[] arguments)
		{
			bool flag = arguments == null;
			if (flag)
			{
				throw new ArgumentNullException("arguments");
			}
			// Any argument is rejected. A missing frame then means no dialog can be shown.
			bool flag2 = arguments.Length != 0;
			if (flag2)
			{
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
			}
			bool flag3 = APEnvironment.Engine.Frame == null;
			if (flag3)
			{
				throw new BatchInteractiveException(this.BatchCommand);
			}
			bool enableRepositoryDialog = Common.EnableRepositoryDialog;
			if (enableRepositoryDialog)
			{
				LibraryRepositoryDialog libraryRepositoryDialog = new LibraryRepositoryDialog();
				Guid layoutKey = new Guid("{3A03D852-8E71-4D6B-BC3C-05487C184679}");
				// The dialog's layout is restored before showing and stored after it closes, both
				// under the same fixed key.
				DialogHelper.RestoreStateWithPosition(libraryRepositoryDialog, layoutKey);
				libraryRepositoryDialog.ShowDialog(APEnvironment.FrameForm);
				DialogHelper.StoreState(libraryRepositoryDialog, layoutKey);
			}
			else
			{
				Guid converterGuid;
				// The helper also returns a converter guid, and an empty guid means the files are
				// installed without conversion.
				string[] libraryFiles = SelectLibraryFileHelper.SelectLibrariesToInstall(APEnvironment.FrameForm, out converterGuid);
				for (int i = 0; i < libraryFiles.Length; i++)
				{
					string libraryFile = libraryFiles[i];
					// Each file is installed in its own try block, so a failing file is reported
					// and the loop goes on with the next one.
					try
					{
						IManagedLibrary managedLibrary;
						if (converterGuid == Guid.Empty)
						{
							managedLibrary = APEnvironment.ManagedLibraryMgr.InstallLibrary(APEnvironment.ManagedLibraryMgr.GetRepository(EnumLibraryRepository.UserRepository), libraryFile, true);
						}
						else
						{
							managedLibrary = LibraryUIServices.Singleton.ConvertAndInstallLibrary(APEnvironment.FrameForm, APEnvironment.ManagedLibraryMgr.GetRepository(EnumLibraryRepository.UserRepository), libraryFile, converterGuid);
						}
						// A null library shows no success message.
						bool flag4 = managedLibrary != null;
						if (flag4)
						{
							APEnvironment.MessageService.Information(string.Format(Strings.LibraryInstalledSuccessfully, managedLibrary.DisplayName), "LibraryInstalledSuccessfully", new object[0]);
						}
					}
					catch (Exception e)
					{
						// Errors with an empty message are passed over without any message.
						bool flag5 = !string.IsNullOrEmpty(e.Message);
						if (flag5)
						{
							APEnvironment.MessageService.Error(e.Message, "LibraryInstallationError", new object[]
							{
								e
							});
						}
					}
				}
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(base.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorSmall.ico");
			}
		}

		public string[] BatchCommand
		{
			get
			{
				return LibraryRepositoryCommand.BATCH_COMMAND;
			}
		}

		public LibraryRepositoryCommand()
		{
		}

		private static readonly Guid GUID_INSTALLATIONCOMMANDCATEGORY = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");

		private static readonly string[] BATCH_COMMAND = new string[]
		{
			"installation",
			"libraryrepository"
		};
	}
}
