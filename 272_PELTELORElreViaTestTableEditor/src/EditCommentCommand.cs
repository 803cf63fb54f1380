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
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableEditor
{
	#region EditCommentCommand

	/// <summary>
	/// Command that edits the comment of a selected test step, test case or test case group, with
	/// undo support.
	/// </summary>
	[TypeGuid("{CD5D9E95-FE6B-4E6F-BC33-CD7A9C554AD9}")]
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_edit_comment.htm")]
	public class EditCommentCommand : IStandardCommand
	{
		#region *** Public part of class ***			//=======================

		public static Guid CommandGuid
		{
			get
			{
				object[] attributes = typeof(EditCommentCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false);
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
			// Null arguments are accepted; only a non-empty array is rejected.
			if (arguments is not null)
			{
				if (arguments.Length > 0)
					throw new BatchTooManyArgumentsException(arguments, arguments.Length, 0);
			}

			TestTableEditor tableEditor = UiHelper.Editor;
			if (tableEditor is null)
				return;
			if (tableEditor.GetInstanceToModify() is not null)
			{
				// -1 marks "no editable node selected"; the check below also skips position 0.
				long lPosition = -1;
				string strComment = null;
				AbstractNode node = UiHelper.SelectedNodeOnTableView;

				if (node is TestCaseGroupNode)
				{
					ITestCaseGroup testCaseGroup = ((TestCaseGroupNode)node).ReadableElement as ITestCaseGroup;
					lPosition = node.Position;
					strComment = testCaseGroup.Comment;
				}
				else if (node is TestCaseNode)
				{
					ITestCase testCase = ((TestCaseNode)node).ReadableElement as ITestCase;
					lPosition = node.Position;
					strComment = testCase.Comment;
				}
				else if (node is TestStepNode)
				{
					ITestStep testStep = ((TestStepNode)node).ReadableElement as ITestStep;
					lPosition = node.Position;
					strComment = testStep.Comment;
				}

				if (lPosition > 0)
				{
					#region Show dialog for comment
					using CommentDialog dlg = new CommentDialog();
					// An element with no comment leaves the dialog at its default text.
					if (strComment is not null)
						dlg.Comment = strComment;

					if (dlg.ShowDialog(APEnvironment.FrameForm) == System.Windows.Forms.DialogResult.OK)
					{
						string strNewComment = dlg.Comment;
						IUndoableAction comab = null;
						// Any non-empty text sets the comment. Empty text clears it only when a
						// comment existed; otherwise no action is created and nothing is recorded.
						if (strNewComment.Length > 0)
						{
							comab = new SetCommentAction(tableEditor, lPosition, strNewComment);
						}
						else if (strComment is not null)
						{
							comab = new SetCommentAction(tableEditor, lPosition, null);
						}
						if (comab is not null)
						{
							// Applied before being recorded, so undo only sees actions that
							// already ran.
							comab.Redo();
							tableEditor.UndoManager.AddAction(comab);
						}
					}
					#endregion
				}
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
		public bool Enabled
		{
			get
			{
				AbstractNode node = UiHelper.SelectedNodeOnTableView;
				// Enabled for test steps as well as test cases and groups, matching the three
				// branches in ExecuteBatch.
				return (node is not null && (node is TestStepNode || node is TestCaseNode || node is TestCaseGroupNode));
			}
		}

		/// <summary>
		/// Gets a Guid unique to the command category. Commands with the same category are grouped.
		/// </summary>
		public Guid Category => TestTableEditorCategory.CategoryGuid;

		/// <summary>
		/// The name of the command used to display the command in the user interface.
		/// </summary>
		public string Name => Strings.EditComment;

		/// <summary>
		/// The description of the command.
		/// </summary>
		public string Description => Strings.EditCommentOfTheTestTableElement;

		/// <summary>
		/// The tooltip of the command.
		/// </summary>
		public string ToolTipText => Description;

		/// <summary>
		/// Return an icon for the command with small size.
		/// </summary>
		public System.Drawing.Icon SmallIcon => null;

		/// <summary>
		/// Return an icon for the command with large size.
		/// </summary>
		public System.Drawing.Icon LargeIcon => null;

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

		private static readonly string[] BATCH_COMMAND = { "TestTable", "EditComment" };

		#endregion
	}

	#endregion
}
