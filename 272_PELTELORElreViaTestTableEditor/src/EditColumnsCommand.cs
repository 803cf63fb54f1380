using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
	#region EditColumnsCommand

	/// <summary>
	/// Command that edits the table columns through a dialog, stores them in the options and
	/// rebuilds the view model.
	/// </summary>
	[TypeGuid("{3862AE30-DCB0-49F0-A208-E880D8502381}")]
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_edit_columns.htm")]
	public class EditColumnsCommand : IStandardCommand
	{
		#region *** Public part of class ***			//=======================

		public static Guid CommandGuid
		{
			get
			{
				object[] attributes = typeof(EditColumnsCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false);
				return ((TypeGuidAttribute)attributes[0]).Guid;
			}
		}

		/// <summary>
		/// A standard command is batch executable. This property returns the batch command. 
		/// </summary>
		public string[] BatchCommand => BATCH_COMMAND;

		/// <summary>
		/// Create batch arguments from the UI.
		/// This method should show a dialog with the default dialog to get the batch command's arguments in string format. 
		/// If that dialog is canceled, the method must return null.
		/// </summary>
		/// <returns>arguments for the batch command. Is null if the dialog is canceled.</returns>
		public string[] CreateBatchArguments()
		{
			// Takes no arguments; all input comes from the dialog.
			return new string[0];
		}

		/// <summary>
		/// Execute the command in batch mode using the given arguments.
		/// </summary>
		/// <param name="arguments">arguments for the command. If the arguments are incorrect,
		/// the method should throw an exception describing the error, see class <see cref="CommandExecutionException"/>.</param>
		public void ExecuteBatch(string[] arguments)
		{
			// Null is reported as too few arguments; any non-empty array is too many.
			if (arguments is null)
				throw new BatchTooFewArgumentsException(arguments, 0, 0);
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(arguments, arguments.Length, 0);

			TestTableEditor tableEditor = UiHelper.Editor;
			if (tableEditor is null)
				return;
			ITestTableObject testTableObject = tableEditor.GetInstanceToModify();
			if (testTableObject is not null)
			{
				#region Show column dialog
				TestTableTableView tableView = tableEditor.TableView;
				TableColumns tableColumns = tableView.Model.Columns;
				using ColumnsEditDialog dlg = new ColumnsEditDialog(tableEditor, tableColumns);

				if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					// The dialog writes into the same columns object that the view model uses,
					// together with the table's variable type mapping.
					dlg.Save(tableColumns, testTableObject.VariableTypeMapping);
					//Save columns into options
					tableColumns.SaveToOptions(tableEditor.ObjectGuid);
					// A fresh TableModel is assigned so that the view picks up the changed
					// columns.
					tableView.Model = new TableModel(tableEditor, tableColumns);
				}
				#endregion
			}
		}

		/// <summary>
		/// The command should be visible in the user interface.
		/// </summary>
		/// <param name="bContextMenu">true if the command is visible in the context menu of a control.</param>
		/// <returns>return true (visible) or false (not visible)</returns>
		public bool IsVisible(bool bContextMenu) => UiHelper.Editor is not null;

		/// <summary>
		/// Gets a value indicating whether this command is enabled.
		/// </summary>
		public bool Enabled => UiHelper.Editor is not null;

		/// <summary>
		/// Gets a Guid unique to the command category.
		/// Commands with the same category are grouped.
		/// </summary>
		public Guid Category => TestTableEditorCategory.CategoryGuid;

		/// <summary>
		/// The name of the command used to display the command in the user interface.
		/// </summary>
		public string Name => Strings.EditColumns;

		/// <summary>
		/// The description of the command.
		/// </summary>
		public string Description => Strings.AddEditAndRemoveColumns;


		/// <summary>
		/// The tooltip of the command.
		/// </summary>
		public string ToolTipText => Description;

		/// <summary>
		/// Return an icon for the command with small size.
		/// </summary>
		public Icon SmallIcon => Properties.Resources.TableColumns;

		/// <summary>
		/// Return an icon for the command with large size.
		/// </summary>
		public Icon LargeIcon => SmallIcon;

		/// <summary>
		/// This method is called by ElreVia when this command has been added to the UI.
		/// </summary>
		public void AddedToUI() { }

		/// <summary>
		/// This method is called by ElreVia when this command has been removed from the UI.
		/// </summary>
		public void RemovedFromUI() { }

		#endregion

		#region *** Difference of standard commands *** ----------

		/// <summary>
		/// Parameter name for this command
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "TestTable", "EditColumns" };

		#endregion
	}
	#endregion
}
