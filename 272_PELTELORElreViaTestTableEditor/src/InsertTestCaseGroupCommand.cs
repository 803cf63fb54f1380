using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableEditor
{
	#region InsertTestCaseGroupCommand

	/// <summary>
	/// Command that inserts a new unnamed test case group at a position given in batch arguments,
	/// with undo support.
	/// </summary>
	[TypeGuid("{5D46C6C6-4F61-481C-85BA-3C1AFEF7180E}")]
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_insert_test_case_group.htm")]
	public class InsertTestCaseGroupCommand : InsertTCOGCommand, IStandardCommand
	{
		#region *** Public part of class ***			//=======================

		public static Guid CommandGuid
		{
			get
			{
				// Reads the TypeGuid attribute on this class; the indexing throws if the attribute
				// is removed.
				object[] attributes = typeof(InsertTestCaseGroupCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false);
				return ((TypeGuidAttribute)attributes[0]).Guid;
			}
		}

		/// <summary>
		/// A standard command is batch executable. This property returns the batch command. 
		/// </summary>
		public string[] BatchCommand => BATCH_COMMAND;

		/// <summary>
		/// The description of the command.
		/// </summary>
		public string Description => Strings.InsertATestCaseGroupBeforeATestCaseOrTestCaseGroup;

		/// <summary>
		/// Return an icon for the command with large size.
		/// </summary>
		public Icon LargeIcon => SmallIcon;

		/// <summary>
		/// The name of the command used to display the command in the user interface.
		/// </summary>
		public string Name => Strings.InsertTestCaseGroup;

		/// <summary>
		/// Return an icon for the command with small size.
		/// </summary>
		public Icon SmallIcon => Properties.Resources.TestCaseGroup;

		/// <summary>
		/// The tooltip of the command.
		/// </summary>
		public string ToolTipText => Description;

		/// <summary>
		/// Execute the command in batch mode using the given arguments.
		/// </summary>
		/// <param name="arguments">arguments for the command. If the arguments are incorrect,
		/// the method should throw an exception describing the error, see class <see cref="CommandExecutionException"/>.</param>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments is null || arguments.Length < 1)
				throw new BatchTooFewArgumentsException(arguments, arguments is null ? 0 : arguments.Length, 1);
			// "virtual" as the first argument shifts the position to the second slot and allows
			// two arguments; otherwise exactly one is allowed.
			bool bVirtual = arguments[0] == "virtual";
			if (bVirtual)
			{
				if (arguments.Length > 2)
					throw new BatchTooManyArgumentsException(arguments, arguments.Length, 2);
			}
			else
			{
				if (arguments.Length > 1)
					throw new BatchTooManyArgumentsException(arguments, arguments.Length, 1);
			}

			TestTableEditor tableEditor = UiHelper.Editor;
			if (tableEditor is null)
				return;

			// A parse failure names argument index 0 even when the position came from index 1.
			if (!long.TryParse(arguments[bVirtual ? 1 : 0], out long lPosition))
				throw new BatchWrongArgumentTypeException(arguments, 0, "long");

			TestTableObject.ITestCaseGroup testCaseGroup = APEnvironment.CreateTestCaseGroup();
			((TestTableObject.IGlobalTestPropertyDefiner)testCaseGroup).Name = Strings.UnnamedTestCaseGroup;

			IUndoableAction action;
			// Virtual mode uses AddTestCaseGroupAction; otherwise the group is inserted through
			// InsertTestCaseGroupAction.
			if (bVirtual)
				action = new AddTestCaseGroupAction(tableEditor, lPosition, testCaseGroup);
			else
				action = new InsertTestCaseGroupAction(tableEditor, lPosition, testCaseGroup);

			// Applied before being recorded, so undo only ever sees actions that already ran.
			action.Redo();
			tableEditor.UndoManager.AddAction(action);

		}
		#endregion

		#region *** Difference of standard commands *** ---------------------------------

		private static readonly string[] BATCH_COMMAND = { "TestTable", "InsertTestCaseGroup" };
		#endregion
	}
	#endregion
}
