using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using _SD = System.Diagnostics;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// "Project Compare" command, also available as batch command "project compare".
	/// </summary>
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/project_compare.htm")]
	[TypeGuid("{2ACA1CFD-C5B0-420f-904E-96EE3754D8F4}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_project_compare.htm")]
	public class ProjectCompareCommand : IStandardCommand, ICommand
	{
		#region Private constants
		/// <summary>Id of the file commands category</summary>
		static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}");

		/// <summary>Id of the diff view factory</summary>
		static readonly Guid GUID_DIFFVIEWFACTORY = new Guid("{D88D5B21-A5A3-44be-9A00-A0C03DAB7E84}");

		/// <summary>Batch command definition</summary>
		static readonly string[] BATCH_COMMAND = new string[] { "project", "compare" };
		#endregion

		#region IBatchableCommand members
		/// <summary>Shows an interactive dialog for selection of the project to be compared with the primary project.
		/// The arguments, which are returned by this method and passed to <see cref="ProjectCompareCommand.ExecuteBatch"/> are:
		///  1. "FILE" 
		///  2. file location
		///  3. "True" if white space is to be ignored, otherwise "False"
		///  4. "True" if comments are to be ignored, otherwise "False"
		///  5. "True" if properties are to be ignored, otherwise "False"
		/// or:
		///  1. "SC"
		///  2. server name
		///  3. port number
		///  4. project location in source code repository
		///  5. "True" if white space is to be ignored, otherwise "False"
		///  6. "True" if comments are to be ignored, otherwise "False"
		///  7. "True" if properties are to be ignored, otherwise "False"
		/// Returns null if the dialog is cancelled.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			string[] result;

			// The dialog id ties restored and stored size, position and settings to this dialog
			// across sessions; state is only stored when the user confirms with OK.
			ProjectCompareDialog dlg = new ProjectCompareDialog();
			Guid dialogId = new Guid("{5055CFF0-F1E5-4159-A65F-FE7C702C540C}");
			DialogHelper.RestoreStateWithPosition(dlg, dialogId);
			if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				DialogHelper.StoreState(dlg, dialogId);
				if (dlg.ProjectOnDisk)
				{
					// The order of these entries is the argument contract read back by
					// ExecuteBatch; changing it here requires changing the indices there.
					result = new string[5];
					result[0] = "FILE";
					result[1] = dlg.FileLocation;
					result[2] = dlg.IgnoreWhitespace.ToString();
					result[3] = dlg.IgnoreComments.ToString();
					result[4] = dlg.IgnoreProperties.ToString();
				}
				else
				{
					result = new string[7];
					result[0] = "SC";
					result[1] = dlg.SCHost;
					// The port travels as text and is parsed back with int.TryParse in
					// ExecuteBatch.
					result[2] = dlg.SCPort.ToString();
					result[3] = dlg.SCLocation;
					result[4] = dlg.IgnoreWhitespace.ToString();
					result[5] = dlg.IgnoreComments.ToString();
					result[6] = dlg.IgnoreProperties.ToString();
				}
				return result;
			}
			return null;	
		}

		/// <summary>
		/// Executes the command using the given arguments. The arguments are the array that is returned by <see cref="CreateBatchArguments"/>.
		/// </summary>
		/// <param name="arguments">Command arguments. Returned by <see cref="CreateBatchArguments"/>.</param>
		public void ExecuteBatch(string[] arguments)
		{
			// check arguments
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			// The comparison result is shown in a view, so without a frame the command cannot run
			// at all.
			if (APEnvironment.Engine.Frame == null) // interactive command support is not available -> batch mode is not supported
				throw new BatchInteractiveException(BatchCommand);

			// first project
			int nProjectHandle0;
			// display name of first project
			string stProjectDisplayName0;
			// WriteProtected flag of first project
			bool bIsWriteProtected0;
			// IsOpenedInSourceControl flag of first project
			bool bIsOpenedInSourceControl0;
			// second project
			int nProjectHandle1;
			// display name of second project
			string stProjectDisplayName1;
			// WriteProtected flag of second project
			bool bIsWriteProtected1;
			// IsOpenedInSourceControl flag of second project
			bool bIsOpenedInSourceControl1;
			// The keyword is compared case-sensitively, so "file" or "sc" are rejected as a wrong
			// first argument.
			if (arguments[0] == "FILE")
			{
				// The count must match exactly: too few or too many both raise an exception,
				// before any project is opened.
				if (arguments.Length < 5)
					throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 5);
				else if (arguments.Length > 5)
					throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 5);
				string stFileLocation = arguments[1];
				bool bIgnoreWhitespace;
				if (!bool.TryParse(arguments[2], out bIgnoreWhitespace))
					throw new BatchWrongArgumentTypeException(BatchCommand, 2, "bool");
				bool bIgnoreComments;
				if (!bool.TryParse(arguments[3], out bIgnoreComments))
					throw new BatchWrongArgumentTypeException(BatchCommand, 3, "bool");
				bool bIgnoreProperties;
				if (!bool.TryParse(arguments[4], out bIgnoreProperties))
					throw new BatchWrongArgumentTypeException(BatchCommand, 4, "bool");
				
				//  *** create first project ***
				// first project
				nProjectHandle0 = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				// display name of first project
				stProjectDisplayName0 = Properties.Resources.CurrentProject;
				// WriteProtected flag of first project
				bIsWriteProtected0 = false;
				// IsOpenedInSourceControl flag of first project
				bIsOpenedInSourceControl0 = false;

				//  *** create second project ***
				// the project to be opened
				IProject projectToBeOpened;

				// The second project is opened read-only, so the diff view marks it
				// write-protected and only the primary project can be edited.
				projectToBeOpened = APEnvironment.Engine.Projects.OpenProject(stFileLocation, ProjectAttributes.ReadOnly);
				nProjectHandle1 = projectToBeOpened.Handle;
				// Example: "C:\Work\Plant.project" is shown as "Plant.project (C:\Work)".
				stProjectDisplayName1 = string.Format("{0} ({1})", Path.GetFileName(stFileLocation), Path.GetDirectoryName(stFileLocation));
				bIsWriteProtected1 = true;
				bIsOpenedInSourceControl1 = false;

				// finish loading project on demand
				APEnvironment.ObjectMgr.FinishLoadProject(nProjectHandle0);
				// Both projects have to be fully loaded before the diff view compares them, or
				// objects that are loaded on demand would be missing from the comparison.
				APEnvironment.ObjectMgr.FinishLoadProject(nProjectHandle1);

				// open file compare view
				IDiffView diffView = (IDiffView) APEnvironment.Engine.Frame.OpenView(GUID_DIFFVIEWFACTORY, null);
				// If the view cannot be opened, the command ends without a message, though the
				// second project has already been opened.
				if (diffView != null)
				{
					ICompareProject project0 = diffView.CreateCompareProject(nProjectHandle0, stProjectDisplayName0, bIsWriteProtected0, bIsOpenedInSourceControl0);
					ICompareProject project1 = diffView.CreateCompareProject(nProjectHandle1, stProjectDisplayName1, bIsWriteProtected1, bIsOpenedInSourceControl1);
					diffView.DisplayTwoProjects(project0, project1, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
					diffView.Control.Focus();
				}
			}
			else if (arguments[0] == "SC")
			{
				if (arguments.Length < 7)
					throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 7);
				else if (arguments.Length > 7)
					throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 7);
				// Source control is checked only after the argument count, so a wrong count is
				// reported even where source control is missing.
				if (APEnvironment.SourceControlOrNull == null)
					throw new BatchExecutionException(BatchCommand, "Source control is not available in the current version profile.");
				string stHostName = arguments[1];
				string stProjectLocation = arguments[3];
				int nPort;
				// The port is at index 2 but parsed after the host and location are taken; the
				// index reported on error follows the array position.
				if (!int.TryParse(arguments[2], out nPort))
					throw new BatchWrongArgumentTypeException(BatchCommand, 2, "int");
				bool bIgnoreWhitespace;
				if (!bool.TryParse(arguments[4], out bIgnoreWhitespace))
					throw new BatchWrongArgumentTypeException(BatchCommand, 4, "bool");
				bool bIgnoreComments;
				if (!bool.TryParse(arguments[5], out bIgnoreComments))
					throw new BatchWrongArgumentTypeException(BatchCommand, 5, "bool");
				bool bIgnoreProperties;
				if (!bool.TryParse(arguments[6], out bIgnoreProperties))
					throw new BatchWrongArgumentTypeException(BatchCommand, 6, "bool");

				//  *** create first project ***
				// first project
				nProjectHandle0 = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				// display name of first project
				stProjectDisplayName0 = Properties.Resources.CurrentProject;
				// WriteProtected flag of first project
				bIsWriteProtected0 = false;
				// IsOpenedInSourceControl flag of first project
				bIsOpenedInSourceControl0 = false;

				//  *** create second project ***
				// temporary folder for the source code repository project
				string stScratchDirectory = Path.GetTempPath();
				// the project to be opened
				nProjectHandle1 = APEnvironment.SourceControlOrNull.CreateNewProjectFromSourceControl(stHostName, nPort, stProjectLocation, stScratchDirectory, Path.ChangeExtension(Path.GetRandomFileName(), ".project"));
				// A source control project file has a random name in the temp folder, so no
				// display name is derived from its path.
				stProjectDisplayName1 = "";
				bIsWriteProtected1 = true;
				bIsOpenedInSourceControl1 = true;
				// A negative handle means the fetch did not produce a project; the command then
				// ends quietly, without error and without opening a view.
				if (nProjectHandle1 < 0)
					return;

				// finish loading project on demand
				APEnvironment.ObjectMgr.FinishLoadProject(nProjectHandle0);
				APEnvironment.ObjectMgr.FinishLoadProject(nProjectHandle1);

				// open source code repository compare view
				IDiffView diffView = (IDiffView)APEnvironment.Engine.Frame.OpenView(GUID_DIFFVIEWFACTORY, null);
				if (diffView != null)
				{
					ICompareProject project0 = diffView.CreateCompareProject(nProjectHandle0, stProjectDisplayName0, bIsWriteProtected0, bIsOpenedInSourceControl0);
					ICompareProject project1 = diffView.CreateCompareProject(nProjectHandle1, stProjectDisplayName1, bIsWriteProtected1, bIsOpenedInSourceControl1);
					diffView.DisplayTwoProjects(project0, project1, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
					diffView.Control.Focus();
				}
			}
			else
				throw new BatchWrongArgumentTypeException(BatchCommand, 0, "FILE/SC");
		}
		#endregion

		#region IPluginObject Members

		/// <summary>Is called after registering this command in the UI control hierarchy.</summary>
		public void AddedToUI()
		{
		}

		/// <summary>Is called before removing this command from the UI control hierarchy.</summary>
		public void RemovedFromUI()
		{
		}

		#endregion

		#region IUICommand Members

		/// <summary>Category of this command: the file commands category.</summary>
		public Guid Category
		{
			get { return GUID_FILECOMMANDCATEGORY; }
		}

		/// <summary>Name of this command.</summary>
		public string Name
		{
			get { return Properties.Resources.ProjectCompareCommandName; }
		}

		/// <summary>Detailed description of this command.</summary>
		public string Description
		{
			get { return Properties.Resources.ProjectCompareCommandDescription; }
		}

		/// <summary>Text used as tool tip of toolbar buttons. Equals to <see cref="Name"/>.</summary>
		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>Icon shown in toolbars.</summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return Properties.Resources.DiffViewSmallIcon; }
		}

		/// <summary>Same as <see cref="SmallIcon"/>.</summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>Returns true if there exists a primary project where this command can be applied.</summary>
		public bool Enabled
		{
			// Both branches of ExecuteBatch read PrimaryProject.Handle, so the command is only
			// enabled while a primary project exists.
			get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
		}

		/// <summary>The command is shown in menus, but not in context menus.</summary>
		/// <param name="bContextMenu">true in context menu invocation, false in menu invocation.</param>
		/// <returns>true if this command is to be shown, else false</returns>
		public bool IsVisible(bool bContextMenu)
		{
			// The command compares whole projects, so it is hidden from context menus, which act
			// on a selection.
			return !bContextMenu;
		}

		#endregion

		#region IBatchableCommand Members

		/// <summary>
		/// The batch command definition for this command.
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		#endregion
	}
}
