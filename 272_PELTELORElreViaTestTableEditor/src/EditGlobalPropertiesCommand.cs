using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestTableEditor;
using PELTELOR.ElreVia.TestTableEditor.TableView;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestTableEditor
{
	#region EditGlobalPropertiesCommand

	/// <summary>
	/// implementation of <see cref="IStandardCommand"/> interface to edit global properties of a selected node in the test table editor
	/// </summary>
	[TypeGuid("{A208C8BC-7F56-41E5-96C2-02D3647B63D3}")]
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_edit_properties.htm")]
	public class EditGlobalPropertiesCommand : IStandardCommand
	{
		#region *** Public part of class ***			//=======================

		/// <summary>
		/// Reads the TypeGuid attribute on this class; the indexing throws if the attribute is
		/// removed.
		/// </summary>
		public static Guid CommandGuid
		{
			get
			{
				object[] attributes = typeof(EditGlobalPropertiesCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false);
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
			return new string[0];
		}

		/// <summary>
		/// Execute the command in batch mode using the given arguments.
		/// </summary>
		/// <param name="arguments">arguments for the command. If the arguments are incorrect,
		/// the method should throw an exception describing the error, see class <see cref="CommandExecutionException"/>.</param>
		public void ExecuteBatch(string[] arguments)
		{
			// Null arguments are accepted here; only a non-empty array is rejected.
			if (arguments is not null)
			{
				if (arguments.Length > 0)
					throw new BatchTooManyArgumentsException(arguments, arguments.Length, 0);
			}

			TestTableEditor tableEditor = UiHelper.Editor;
			if (tableEditor is null)
				return;
			ITestTableObject testTableObject = tableEditor.GetInstanceToModify();
			if (testTableObject is not null)
			{
				ITestCaseOrGroup testCaseOrGroup = null;
				AbstractNode node = UiHelper.SelectedNodeOnTableView;
				// Only test case and test case group nodes are edited; any other selection, or
				// none, does nothing.
				if (node is TestCaseGroupNode)
				{
					testCaseOrGroup = (((TestCaseGroupNode)node).ReadableElement as ITestCaseGroup);
				}
				else if (node is TestCaseNode)
				{
					testCaseOrGroup = (((TestCaseNode)node).ReadableElement as ITestCase);
				}

				if (testCaseOrGroup is not null)
				{
					GlobalTestPropertyDialog dlg = new GlobalTestPropertyDialog(testCaseOrGroup);
					dlg.Initialize(tableEditor);

					if (dlg.ShowDialog(APEnvironment.FrameForm) == System.Windows.Forms.DialogResult.OK)
					{
						// The dialog is seeded from the readable element, but its result is saved
						// into the element fetched by position from the modifiable instance.
						ITestCaseOrGroup tcoG = testTableObject.GetElement(testCaseOrGroup.Position) as ITestCaseOrGroup;
						dlg.Save(tcoG);
						// The node reloads its data so that the view shows the saved properties.
						node.ReloadData();
					}
				}
			}
		}

		/// <summary>
		/// The command should be visible in the user interface.
		/// </summary>
		/// <param name="bContextMenu">true if the command is visible in the context menu of a control.</param>
		/// <returns>return true (visible) or false (not visible)</returns>
		public bool IsVisible(bool bContextMenu) => UiHelper.TableView is not null;

		/// <summary>
		/// Gets a value indicating whether this command is enabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				AbstractNode node = UiHelper.SelectedNodeOnTableView;
				// Enabled only when the selection is a test case or a test case group.
				return (node is not null && (node is TestCaseNode || node is TestCaseGroupNode));
			}
		}

		/// <summary>
		/// Gets a Guid unique to the command category.
		/// Commands with the same category are grouped.
		/// </summary>
		public Guid Category => TestTableEditorCategory.CategoryGuid;

		/// <summary>
		/// The description of the command.
		/// </summary>
		public string Description => Strings.EditTheGlobalPropertiesOfATestCaseOfTestCaseGroup;

		/// <summary>
		/// The name of the command used to display the command in the user interface.
		/// </summary>
		public string Name => Strings.EditProperties;

		/// <summary>
		/// The tooltip of the command.
		/// </summary>
		public string ToolTipText => Description;

		/// <summary>
		/// Return an icon for the command with small size.
		/// </summary>
		public System.Drawing.Icon SmallIcon => Properties.Resources.PropertiesSmall;

		/// <summary>
		/// Return an icon for the command with large size.
		/// </summary>
		public System.Drawing.Icon LargeIcon => SmallIcon;

		/// <summary>
		/// This method is called by ElreVia when this command has been added to the UI.
		/// </summary>
		public void AddedToUI()
		{
			// nothing to do
		}

		/// <summary>
		/// This method is called by ElreVia when this command has been removed from the UI.
		/// </summary>
		public void RemovedFromUI()
		{
			// nothing to do
		}
		#endregion

		#region *** Difference of standard commands *** ---------------------------------

		private static readonly string[] BATCH_COMMAND = { "TestTable", "EditGlobalProperties" };

		#endregion
	}
	#endregion
}
