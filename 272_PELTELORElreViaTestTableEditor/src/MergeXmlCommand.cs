using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.TestTableEditor;
using PELTELOR.ElreVia.TestTableEditor.TableView;
using PELTELOR.ElreVia.Core.UndoManager;

namespace PELTELOR.ElreVia.TestTableEditor
{
	#region MergeXmlCommand

	/// <summary>
	/// Command that merges the content of an XML file into the edited test table.
	/// </summary>
	[TypeGuid("{ED086115-60B4-451F-9D04-F388EFDD4C1A}")]
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_merge_xml.htm")]
	public class MergeXmlCommand : AbstractXmlCommand, IStandardCommand
	{
		#region *** Public part of class ***			//=======================

		public static Guid CommandGuid
		{
			get
			{
				object[] attributes = typeof(MergeXmlCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false);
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
			// The dialog only chooses the file; the chosen path becomes the single batch argument.
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Title = Strings.OpenXMLTestTableFile;
			dialog.DefaultExt = "xml";
			dialog.Filter = "XML Files|*.xml|All files|*.*";
			dialog.RestoreDirectory = true;
			dialog.SupportMultiDottedExtensions = true;

			if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				return new string[] { dialog.FileName };
			}

			return null; // cancel
		}

		/// <summary>
		/// Execute the command in batch mode using the given arguments.
		/// </summary>
		/// <param name="arguments">arguments for the command. If the arguments are incorrect,
		/// the method should throw an exception describing the error, see class <see cref="CommandExecutionException"/>.</param>
		public void ExecuteBatch(string[] arguments)
		{
			#region Check arguments and tableEditor
			if (arguments is null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(arguments, arguments.Length, 1);
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(arguments, arguments.Length, 1);

			TestTableEditor tableEditor = UiHelper.Editor;
			if (tableEditor is null)
				return;
			#endregion

			ITestTableObject testTableObject = tableEditor.GetInstanceToModify();
			if (testTableObject is not null)
			{
				string strFileName = arguments[0];
				// A missing file raises a batch error outside the try block, unlike read errors.
				if (!File.Exists(strFileName))
				{
					throw new BatchExecutionException(BATCH_COMMAND, string.Format(Strings.File0DoesNotExist, strFileName));
				}
				try
				{
					using (XmlReader xmlReader = XmlReader.Create(strFileName, APEnvironment.TestTableHelper.GetDefaultReaderSettings()))
					{
						// The true flag merges into the existing content rather than replacing it
						// as loading does.
						APEnvironment.TestTableHelper.ReadXml(testTableObject, xmlReader, true);
					}
					// Reload runs only after a successful read.
					tableEditor.Reload();
				}
				catch (Exception ex)
				{
					// Merge errors reuse the load error text and message key. The merge is not
					// recorded for undo.
					APEnvironment.MessageService.Error(Strings.ErrorWhileLoadingTheContentFromXML + ex.Message, "TM_TestTableEditor_LoadXML");
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this command is enabled.
		/// </summary>
		public bool Enabled => UiHelper.Editor is not null;

		/// <summary>
		/// The name of the command used to display the command in the user interface.
		/// </summary>
		public string Name => Strings.MergeXML;

		/// <summary>
		/// The description of the command.
		/// </summary>
		public string Description => Strings.MergeContentOfTestTableWithXMLFile;

		/// <summary>
		/// Return an icon for the command with large size.
		/// </summary>
		public Icon LargeIcon => null;

		/// <summary>
		/// Return an icon for the command with small size.
		/// </summary>
		public Icon SmallIcon => null;

		/// <summary>
		/// The tooltip of the command.
		/// </summary>
		public string ToolTipText => Description;

		#endregion

		#region *** Difference of standard commands *** ---------------------------------

		/// <summary>
		/// Parameter name for command
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "TestTable", "MergeXml" };
		#endregion
	}
	#endregion
}
