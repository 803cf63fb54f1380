/*
 * Implements the print menu commands (print the front editor, print a project document, edit page
 * setup, preview the front editor) under one command category, plus a service that documents or
 * previews a given set of objects. The commands that print follow the same order: reject any batch
 * argument, require an interactive frame, read the stored page and printer settings, show a print
 * dialog, and write the chosen printer settings back only on OK. Only then is a print document
 * built from the editor in front or from the selected object GUIDs, and either printed or handed
 * to a preview dialog. The stored settings in OptionsHelper are the state shared by these commands
 * and the service.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PrintEngine
{
	/// <summary>
	/// Prints the editor view in front; it is reached in batch as "print print" and is enabled only
	/// while some editor view is in front.
	/// </summary>
	[TypeGuid("{7D2665C9-3F4A-4df1-A514-899FB70DF440}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_print.htm")]
	[AssociatedOnlineHelpTopic("core.PrintEngine.Print.chm::/Print....htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Print.htm")]
	public class PrintCommand :
		IStandardCommand
	{
		#region Fields

		/// <summary>
		/// Batch path of the command; BatchCommand returns this same array, and the batch
		/// exceptions are given it to name the command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[2] { "print", "print" };

		#endregion

		#region IStandardCommand Members

		/// <summary>
		/// The command takes no batch arguments, so an empty array is the only argument list
		/// ExecuteBatch accepts.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		/// <summary>
		/// No separate large icon exists; the small print icon is reused.
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		#endregion

		#region Commands.ICommand Members

		public string Description
		{
			get { return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintCommandDescription"); }
		}

		public string Name
		{
			get { return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintCommandName"); }
		}

		/// <summary>
		/// This only needs a frame with an editor view in front; whether that view is printable is
		/// checked in ExecuteBatch, which shows an error when it is not.
		/// </summary>
		public bool Enabled 
		{ 
			// there must be an editor open
			get { return APEnvironment.Engine.Frame != null && 
				APEnvironment.Engine.Frame.EditorViewInFront != null; } 
        }

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null) {
				throw new ArgumentNullException("arguments");
			}

			// Any argument is rejected; for example one argument raises the exception with count 1
			// against the expected 0.
			if (arguments.Length > 0) {
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}

			// Without a frame there is no window to own the print dialog, so the command refuses
			// to run non-interactively.
			if (APEnvironment.Engine.Frame == null) {
				throw new BatchInteractiveException(BatchCommand);
			}

			System.Drawing.Printing.PageSettings pageSettings;
			System.Drawing.Printing.PrinterSettings printerSettings;
			// The stored settings seed the dialog so it opens on the last printer used;
			// pageSettings is only passed back unchanged after OK.
			OptionsHelper.GetPageAndPrinterSettings(out pageSettings, out printerSettings);

			PrintDialog printDialog = new PrintDialog();
			printDialog.AllowPrintToFile = true;
			// Selection is offered here because a PrintRange of Selection becomes the selection
			// flag of the print document below.
			printDialog.AllowSelection = true;
			printDialog.AllowSomePages = false;
			printDialog.PrinterSettings = printerSettings;

			if (printDialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK) {
				// Settings are stored only on OK; on cancel the options stay as they were and
				// nothing is printed.
				OptionsHelper.SetPageAndPrinterSettings(pageSettings, printDialog.PrinterSettings);

				// The view must implement either printing interface; any other view gets the
				// CannotPrintThisEditorView message instead of output.
				if (APEnvironment.Engine.Frame.EditorViewInFront is IPrintable
					|| APEnvironment.Engine.Frame.EditorViewInFront is IPrintableEx) {
					SingleEditorPrintDocument printDocument = new SingleEditorPrintDocument(APEnvironment.Engine.Frame.EditorViewInFront, 
																							printDialog.PrinterSettings.PrintRange == PrintRange.Selection,
																							PrintType.Print,
																							false);
					printDocument.Print();
					printDocument.Dispose();
				}
				else {
					string stError = (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotPrintThisEditorView");
					APEnvironment.MessageService.Error(stError, "CannotPrintThisEditorView");
				}
			}
		}

		public void AddedToUI()
		{
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.PrintEngine.Resources.PrintSmall.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return PrintCommandsCategory.TypeGuid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Each print command is hidden in context menus and visible everywhere else.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}
		#endregion
	}

	/// <summary>
	/// Prints a document made of project objects the user picks, with optional title page and table
	/// of contents; reached in batch as "print document".
	/// </summary>
	[TypeGuid("{06AF8574-32BA-4ef2-A9FA-DA024E0A9311}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_document_project.htm")]
	[AssociatedOnlineHelpTopic("core.PrintEngine.Print.chm::/Document....htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Document.htm")]
    public class DocumentCommand :
		IStandardCommand
	{
		#region Fields

		private static readonly string[] BATCH_COMMAND = new string[2] { "print", "document" };

		#endregion

		#region IStandardCommand Members

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		#endregion

		#region Commands.ICommand Members

		public string Description
		{
			get { return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DocumentCommandDescription"); }
		}

		public string Name
		{
			get { return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DocumentCommandName"); }
		}

		public bool Enabled
		{
			// Documenting works on the primary project, so the command is enabled only while one
			// is open.
			get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null) {
				throw new ArgumentNullException("arguments");
			}

			if (arguments.Length > 0) {
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}

			if (APEnvironment.Engine.Frame == null) {
				throw new BatchInteractiveException(BatchCommand);
			}

			// first show the short dialog for the document selection
			DocumentProjectDialog documentProjectDialog = new DocumentProjectDialog();
			// Cancelling the object selection ends the command before the stored printer settings
			// are read or changed.
			if (documentProjectDialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
				return;


			// then let the user set the PageSettings
			System.Drawing.Printing.PageSettings pageSettings;
			System.Drawing.Printing.PrinterSettings printerSettings;
			OptionsHelper.GetPageAndPrinterSettings(out pageSettings, out printerSettings);

			PrintDialog printDialog = new PrintDialog();
			printDialog.AllowPrintToFile = true;
			// Selection is not offered because the set of objects to print was already chosen in
			// the first dialog.
			printDialog.AllowSelection = false;
			printDialog.AllowSomePages = false;
			printDialog.PrinterSettings = printerSettings;

			if (printDialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
				return;

			// Reached only after OK, so the printer chosen here becomes the stored default for
			// later print commands.
			OptionsHelper.SetPageAndPrinterSettings(pageSettings, printDialog.PrinterSettings);


			// and finally start the printing
			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			// The progress callback is started after both dialogs so no lengthy-operation state is
			// shown while the user is still choosing.
			try {
				DocumentProjectPrintDocument printDocument = new DocumentProjectPrintDocument(documentProjectDialog.SelectedObjects,
																							  documentProjectDialog.TitlePage,
																							  documentProjectDialog.Toc,
																							  PrintType.Document,
																							  progressCallback,
																							  false);
				printDocument.Print();
				printDocument.Dispose();
			}
			catch (Exception ex) {
				// Any failure while building or printing the document is reported as a message
				// rather than passed to the caller.
				APEnvironment.MessageService.Error(ex.Message, "DocumentError", ex);
			}
			finally {
				// Finish runs in finally so the lengthy operation ends even after an error; it is
				// skipped only when no callback was returned.
				if (progressCallback != null) {
					progressCallback.Finish();
				}
			}
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.PrintEngine.Resources.PrintSmall.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return PrintCommandsCategory.TypeGuid; }
		}

		public string[] BatchCommand
		{
            get { return BATCH_COMMAND; }
        }

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}
		#endregion
	}

	/// <summary>
	/// Edits the page setup of the primary project in a modal workspace editor dialog; reached in
	/// batch as "print pagesetup".
	/// </summary>
	[TypeGuid("{85E0C017-3844-4550-9668-09CC4BAF5611}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_page_setup.htm")]
	[AssociatedOnlineHelpTopic("core.PrintEngine.Print.chm::/Page_Setup....htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Page_Setup.htm")]
	public class PageSetupCommand :
            IStandardCommand
	{
        #region Fields

		private static readonly string[] BATCH_COMMAND = new string[2] { "print", "pagesetup" };

		/// <summary>
		/// Fixed ids: the first is passed to SetObject as the type of object to edit, the second to
		/// InitializeSelection as the editor view to show.
		/// </summary>
		private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
		private static readonly Guid GUID_PAGESETUPEDITOR = new Guid("{0C30F12B-D458-4d81-9934-FF6943CC8F14}");

		#endregion

        #region IStandardCommand Members

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		#endregion

		#region ICommand Members

		public string Description
		{
			get { return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PageSetupCommandDescription"); }
		}

		public string Name
		{
			get { return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PageSetupCommandName"); }
		}

		public bool Enabled
		{
			get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
        }

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null) {
				throw new ArgumentNullException("arguments");
			}

			if (arguments.Length > 0) {
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}

			if (APEnvironment.Engine.Frame == null) {
				throw new BatchInteractiveException(BatchCommand);
			}

			// get the PageSetup of the project
			Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
			// The project handle selects which project's object the workspace editor loads;
			// Enabled has already required a primary project.
			int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			// let's use a dialog for editing this. You could of course write a new EditorView and open
			// it like any other EditorView
			PELTELOR.ElreVia.WorkspaceEditor.IWorkspaceEditor dialog = APEnvironment.CreateWorkspaceEditor();
			// the object to edit is the MetaObject of the project identified by its handle
			dialog.Editor.SetObject(iProjectHandle, GUID_WORKSPACEOBJECT);
			// read the WorkspaceObject
			dialog.Editor.Reload();
			// set the EditorView GUID to edit the PageSetup excplicitly
			dialog.InitializeSelection(GUID_PAGESETUPEDITOR);

			// The editor is registered with the editor manager before the dialog opens, so
			// SaveEditor and CloseEditor below can act on it.
			APEnvironment.Engine.EditorManager.AddEditor(dialog);

			System.Windows.Forms.DialogResult dr = dialog.Form.ShowDialog( APEnvironment.FrameForm );

			// close the editor. Save of the changes is made if the user pressed OK
			APEnvironment.Engine.EditorManager.SaveEditor(dialog, dr == System.Windows.Forms.DialogResult.OK);
			// SaveEditor has just been told whether the dialog ended with OK, so changes are kept
			// only on OK; the editor is closed either way.
			APEnvironment.Engine.EditorManager.CloseEditor(dialog);

		}

		public void AddedToUI()
		{
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.PrintEngine.Resources.PageSetupSmall.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return PrintCommandsCategory.TypeGuid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}
		#endregion
	}

	/// <summary>
	/// Shows a print preview of the editor view in front; reached in batch as "print printpreview"
	/// and enabled under the same condition as PrintCommand.
	/// </summary>
	[TypeGuid("{4DAE020B-79A4-4CDE-AF3D-0FD1D276E887}")]
    public class PrintPreviewCommand :
		IStandardCommand
	{
		#region Fields

		private static readonly string[] BATCH_COMMAND = new string[2] { "print", "printpreview" };

		#endregion

		#region IStandardCommand Members

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		#endregion

		#region Commands.ICommand Members

		public string Description
		{
			get { return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintPreviewCommandDescription"); }
		}

		public string Name
		{
			get { return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintPreviewCommandName"); }
		}

		public bool Enabled
		{
			get { return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null; }
        }

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null) {
				throw new ArgumentNullException("arguments");
			}

			if (arguments.Length > 0) {
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}

			if (APEnvironment.Engine.Frame == null) {
				throw new BatchInteractiveException(BatchCommand);
			}

			if (APEnvironment.Engine.Frame.EditorViewInFront is IPrintable
				|| APEnvironment.Engine.Frame.EditorViewInFront is IPrintableEx) {
				// No print dialog is shown and the stored printer settings are neither read nor
				// written for a preview.
				OurPrintPreviewDialog printPreviewDialog = new OurPrintPreviewDialog();
				// Progress comes from the preview dialog rather than from the engine, so rendering
				// the preview reports into that dialog.
				IProgressCallback progressCallback = printPreviewDialog.StartLengthyOperation();
				try {
					// The selection flag is always false here, so the preview covers the whole
					// editor view and never only its selection.
					SingleEditorPrintDocument printDocument = new SingleEditorPrintDocument(APEnvironment.Engine.Frame.EditorViewInFront, false, PrintType.Print, false);
					printPreviewDialog.Document = printDocument;
					// ShowDialog blocks until the preview closes; only then is the print document
					// disposed.
					printPreviewDialog.ShowDialog(APEnvironment.FrameForm);
					printDocument.Dispose();
				}
				catch (Exception ex) {
					APEnvironment.MessageService.Error(ex.Message, "PrintPreviewError", ex);
				}
				finally {
					if (progressCallback != null) {
						progressCallback.Finish();
					}
				}
			}
			else {
				string stError = (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotPrintThisEditorView");
				APEnvironment.MessageService.Error(stError, "CannotPrintThisEditorView");
			}
		}

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				// This command has no icon, so LargeIcon, which returns SmallIcon, is null as
				// well.
				return null;
			}
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return PrintCommandsCategory.TypeGuid; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public bool IsVisible( bool bContextMenu )
		{
			return !bContextMenu;
		}
		#endregion
	}

	/// <summary>
	/// Groups the print commands; each of them returns TypeGuid as its Category.
	/// </summary>
	[TypeGuid("{21ED0FEE-175D-48ac-AFB4-18A6B1FD884F}")]
    public class PrintCommandsCategory : ICommandCategory
    {
		#region ICommandCategory Members

		public string Description
		{
			get { return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintCommandsCategoryDescription"); }
		}

		public string Text
		{
			get { return (string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintCommandsCategoryText"); }
		}

		#endregion

		public static Guid TypeGuid
		{
			get
			{
				// Reads the guid from this class's own TypeGuid attribute; indexing [0] relies on
				// the attribute being present on the class, as it is here.
				return ((TypeGuidAttribute)(typeof(PrintCommandsCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
			}
		}
    }

	/// <summary>
	/// Lets other code print or preview a document of given objects, skipping the object selection
	/// dialog that DocumentCommand shows.
	/// </summary>
	[TypeGuid("{688BAB36-A415-4322-9734-AC580C921B73}")]
	public class DocumentService : IDocumentService2
	{
		#region IDocumentService2 Members

		/// <summary>
		/// Follows the same steps as DocumentCommand after its selection dialog: print dialog,
		/// store settings on OK, then print with progress.
		/// </summary>
		public void Document(Guid[] guidObjectsToDocument, bool bTitlePage, bool bTableOfContents)
		{
			// first let the user set the PageSettings
			System.Drawing.Printing.PageSettings pageSettings;
			System.Drawing.Printing.PrinterSettings printerSettings;
			OptionsHelper.GetPageAndPrinterSettings(out pageSettings, out printerSettings);

			PrintDialog printDialog = new PrintDialog();
			printDialog.AllowPrintToFile = true;
			printDialog.AllowSelection = false;
			printDialog.AllowSomePages = false;
			printDialog.PrinterSettings = printerSettings;

			// Cancelling leaves the stored settings untouched and prints nothing.
			if (printDialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
				return;

			OptionsHelper.SetPageAndPrinterSettings(pageSettings, printDialog.PrinterSettings);


			// and finally start the printing
			IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			try {
				DocumentProjectPrintDocument printDocument = new DocumentProjectPrintDocument(guidObjectsToDocument,
																							  bTitlePage,
																							  bTableOfContents,
																							  PrintType.Document,
																							  progressCallback,
																							  false);
				printDocument.Print();
				printDocument.Dispose();
			}
			catch (Exception ex) {
				APEnvironment.MessageService.Error(ex.Message, "DocumentError", ex);
			}
			finally {
				if (progressCallback != null) {
					progressCallback.Finish();
				}
			}
		}

		/// <summary>
		/// Preview needs no printer choice, so no print dialog is shown and the stored settings are
		/// not written.
		/// </summary>
		public void PreviewDocument(IWin32Window parentWindow, Guid[] guidObjectsToDocument, bool bTitlePage, bool bTableOfContents)
		{
			OurPrintPreviewDialog printPreviewDialog = new OurPrintPreviewDialog();
			IProgressCallback progressCallback = printPreviewDialog.StartLengthyOperation();
			try {
				DocumentProjectPrintDocument printDocument = new DocumentProjectPrintDocument(guidObjectsToDocument, 
																							  bTitlePage,
																							  bTableOfContents,
																							  PrintType.Document,
																							  progressCallback,
																							  false);
				printPreviewDialog.Document = printDocument;
				// The caller's window owns the preview, unlike the commands, which always use the
				// frame form.
				printPreviewDialog.ShowDialog(parentWindow);
				printDocument.Dispose();
			}
			catch (Exception ex) {
				APEnvironment.MessageService.Error(ex.Message, "PreviewDocumentError", ex);
			}
			finally {
				// As in Document, Finish ends the lengthy operation whether the preview succeeded
				// or raised an error.
				if (progressCallback != null) {
					progressCallback.Finish();
				}
			}
		}

		#endregion
	}
}
