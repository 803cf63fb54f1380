using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestTableEditor
{
	#region InsertTestCaseCommand

	/// <summary>
	/// Command that inserts a new unnamed test case at a position given in batch arguments, and
	/// records the insertion on the editor's undo stack.
	/// </summary>
	[TypeGuid("{126657F2-98E4-47E5-B8B1-452B2CBDB34D}")]
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_insert_test_case_table_editor.htm")]
	public class InsertTestCaseCommand : InsertTCOGCommand, IStandardCommand
	{
		#region *** Public part of class ***			//=======================

		public static Guid CommandGuid
		{
			get
			{
				// Reads the TypeGuid attribute on this class, so the command's identity follows
				// the attribute; the indexing throws if the attribute is removed.
				object[] attributes = typeof(InsertTestCaseCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false);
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
		public string Description => Strings.InsertATestCaseBeforeAnotherTestCaseOrTestCaseGroup;

		/// <summary>
		/// Return an icon for the command with large size.
		/// </summary>
		public Icon LargeIcon => SmallIcon;

		/// <summary>
		/// The name of the command used to display the command in the user interface.
		/// </summary>
		public string Name => Strings.InsertTestCase;

		/// <summary>
		/// Return an icon for the command with small size.
		/// </summary>
		public Icon SmallIcon => Properties.Resources.TestCase;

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
			// A null or empty array is reported as too few arguments, with a count of 0 for null.
			if (arguments is null || arguments.Length < 1)
				throw new BatchTooFewArgumentsException(arguments, arguments is null ? 0 : arguments.Length, 1);
			// With the leading "virtual" keyword the position moves to the second slot, so up to
			// two arguments are accepted; otherwise only one. In virtual mode a lone "virtual"
			// passes these checks and reaches the parse below.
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

			// A position that is not a long is reported against argument index 0 even in virtual
			// mode, where the position is argument 1.
			if (!long.TryParse(arguments[bVirtual ? 1 : 0], out long lPosition))
				throw new BatchWrongArgumentTypeException(arguments, 0, "long");

			TestTableObject.ITestCase testCase = APEnvironment.CreateTestCase();
			((TestTableObject.IGlobalTestPropertyDefiner)testCase).Name = Strings.UnnamedTestCase;

			IUndoableAction action;
			// Virtual mode adds the test case through AddTestCaseAction; otherwise
			// InsertTestCaseAction inserts it at the position.
			if (bVirtual)
				action = new AddTestCaseAction(tableEditor, lPosition, testCase);
			else
				action = new InsertTestCaseAction(tableEditor, lPosition, testCase);
			
			// The action is applied first and only then recorded, so the undo stack holds only
			// actions that have already run.
			action.Redo();
			tableEditor.UndoManager.AddAction(action);
		}

		#endregion

		#region *** Difference of standard commands *** ---------------------------------

		/// <summary>
		/// Parameter name for this command
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "TestTable", "InsertTestCase" };
		#endregion
	}
	#endregion
}
