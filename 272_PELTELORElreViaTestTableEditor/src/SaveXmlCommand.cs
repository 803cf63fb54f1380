using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.TestTableEditor;
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
	#region SaveXmlCommand

	/// <summary>
	/// implementation of <see cref="IStandardCommand"/> interface to save XML file
	/// </summary>
	[TypeGuid("{7889603E-DF13-4CF5-A7B1-485898458660}")]
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_save_xml.htm")]
	public class SaveXmlCommand : AbstractXmlCommand, IStandardCommand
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
				object[] attributes = typeof(SaveXmlCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false);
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
			// Command that writes the edited test table to an XML file.
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Title = Strings.SaveXMLTestTableFile;
			dialog.DefaultExt = "xml";
			dialog.Filter = "XML Files|*.xml|All files|*.*";
			dialog.RestoreDirectory = true;
			dialog.SupportMultiDottedExtensions = true;

			if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				// The second argument carries the dialog's OverwritePrompt setting as "True" or
				// "False" and becomes the overwrite flag below.
				return new string[] { dialog.FileName, dialog.OverwritePrompt.ToString() };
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
			// Exactly two arguments are required: the path and the overwrite flag.
			if (arguments.Length < 2)
				throw new BatchTooFewArgumentsException(arguments, arguments.Length, 2);
			if (arguments.Length > 2)
				throw new BatchTooManyArgumentsException(arguments, arguments.Length, 2);

			TestTableEditor tableEditor = UiHelper.Editor;
			if (tableEditor is null)
				return;
			#endregion

			ITestTableObject testTableObject = tableEditor.GetInstanceToModify();
			if (testTableObject is not null)
			{
				string strFileName = arguments[0];
				// bool.Parse throws on anything other than "true" or "false", ignoring case, and
				// does so before any file check.
				bool bOverwrite = bool.Parse(arguments[1]);

				// An existing file is only overwritten when the flag is true.
				if (File.Exists(strFileName) && !bOverwrite)
				{
					throw new BatchExecutionException(BATCH_COMMAND, string.Format(Strings.File0AlreadyExists, strFileName));
				}

				// Write errors are not caught here and propagate to the caller.
				using (XmlWriter xmlWriter = XmlWriter.Create(strFileName, APEnvironment.TestTableHelper.GetDefaultWriterSettings(false)))
				{
					APEnvironment.TestTableHelper.WriteXml(testTableObject, xmlWriter);
				}
				tableEditor.Reload();
			}
		}

		/// <summary>
		/// Gets a value indicating whether this command is enabled.
		/// </summary>
		public bool Enabled => UiHelper.Editor is not null;

		/// <summary>
		/// The name of the command used to display the command in the user interface.
		/// </summary>
		public string Name => Strings.SaveXML;

		/// <summary>
		/// The description of the command.
		/// </summary>
		public string Description => Strings.SaveContentOfTestTableToXMLFile;

		/// <summary>
		/// Return an icon for the command with large size.
		/// </summary>
		public System.Drawing.Icon LargeIcon => null;

		/// <summary>
		/// Return an icon for the command with small size.
		/// </summary>
		public System.Drawing.Icon SmallIcon => null;

		/// <summary>
		/// The tooltip of the command.
		/// </summary>
		public string ToolTipText => Description;

		#endregion

		#region *** Difference of standard commands *** ---------------------------------

		/// <summary>
		/// Parameter name for command
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "TestTable", "SaveXml" };
		#endregion
	}
	#endregion
}
