using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.CNCEditor;
using PELTELOR.ElreVia.CNCEditor.dxf;

using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Overlays;

using System.Windows.Forms;

namespace PELTELOR.ElreVia.CNCEditor
{
	#region [CNCToggleCommands]

	/// <summary>
	/// ShowIpoCommand. Command for show or hide interpoations points.
	/// </summary>
	[ElreVia.Core.Components.TypeGuid("{52E36646-A188-4c4b-A831-9B291ACF3B3F}")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_show_interpolation_points.htm")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_show_interpolation_points.htm")]
	public class ShowIpoCommand : CNCToggleCommand, PELTELOR.ElreVia.Core.Commands.IToggleCommand {
		/// <summary>
		/// Constructor that constructs the ShowIpoCommand.
		/// </summary>
		public ShowIpoCommand () : 
				base ( Strings.Cmd_ShowIpo_Name, Strings.Cmd_ShowIpo_Desc, 0,
						MiscHelpers.LoadIcon("ShowIpo.ico") ) {	}
		/// <summary>
		/// Is the command enabled.
		/// </summary>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is enabled.</returns>
		protected override bool DoIsEnabled(ICNCEditorI activeEditor) {
			return activeEditor != null;
		}
		/// <summary>
		/// Is the command visible.
		/// </summary>
		/// <param name="bContextMenu">Flag that indicates if the command is called from a context menu.</param>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is visible.</returns>
		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor) {
			return !bContextMenu && activeEditor != null;
		}
		/// <summary>
		/// Invert the "show ipo" state in the active editor.
		/// </summary>
		/// <param name="arguments">Parameters of the command.</param>
		/// <param name="ce">Active editor.</param>
		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI ce) {
			Trace.Assert(ce != null);
			// Toggling reads the current state at execution time, so replaying the batch flips the
			// state again instead of setting a fixed value.
			ce.ShowIpo = !ce.ShowIpo;
		}
		/// <summary>
		/// Create the parameters for executing of the command.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command parameters</returns>
		protected override string[] DoCreateBatchArguments(ICNCEditorI ce) {
			// No arguments are needed, because the new state is derived from the current one.
			return new string[0];
		}
		/// <summary>
		/// Could be used to mark the command as check at the context- and
		/// toolmenu.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command is checked?</returns>
		protected override bool DoIsChecked(ICNCEditorI ce) {
			return ce != null && ce.ShowIpo;
		}
	}

	/// <summary>
	/// StepSuppressionCommand. Command for switching the step suppression on or off.
	/// </summary>
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_step_suppression.htm")]
	[ElreVia.Core.Components.TypeGuid("{EE5BFA75-59EA-4437-8DBC-DAEACDD6B908}")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_step_suppression.htm")]
	public class StepSuppressionCommand : CNCToggleCommand, PELTELOR.ElreVia.Core.Commands.IToggleCommand {
		/// <summary>
		/// Constructor that constructs the StepSuppressionCommand.
		/// </summary>
		public StepSuppressionCommand () : 
				base ( Strings.Cmd_ToggleStepSuppression_Name, Strings.Cmd_ToggleStepSuppression_Desc, 0,
						MiscHelpers.LoadIcon("StepSuppression.ico") ) {	}
		/// <summary>
		/// Is the command enabled.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Boolean value indicates if the command is enabled.</returns>
		protected override bool DoIsEnabled(ICNCEditorI ce) {
			return ce != null;
		}
		/// <summary>
		/// Is the command visible.
		/// </summary>
		/// <param name="bContextMenu">Flag that indicates if the command is called from a context menu.</param>
		/// <param name="ce">Active editor.</param>
		/// <returns>Boolean value indicates if the command is visible.</returns>
		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI ce) {
			// Visibility also depends on the program's source type, so the toggle is shown only
			// where step suppression is supported.
			return !bContextMenu && ce != null && ce.GetCNCProgram(false).SourceObject.SourceType.SupportsStepSuppression;
		}
		/// <summary>
		/// Invert the "step suppression" state in the active editor.
		/// </summary>
		/// <param name="arguments">Parameters of the command.</param>
		/// <param name="ce">Active editor.</param>
		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI ce) {
			Trace.Assert(ce != null);
			ce.StepSuppression = !ce.StepSuppression;
		}
		/// <summary>
		/// Create the parameters for executing of the command.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command parameters</returns>
		protected override string[] DoCreateBatchArguments(ICNCEditorI ce) {
			return new string[0];
		}
		/// <summary>
		/// Could be used to mark the command as check at the context- and
		/// toolmenu.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command is checked?</returns>
		protected override bool DoIsChecked(ICNCEditorI ce) {
			return ce != null && ce.StepSuppression;
		}
	}

	/// <summary>
	/// PaintGridCommand. Command for show or hide programming grid.
	/// </summary>
	[ElreVia.Core.Components.TypeGuid("{66E7A180-84C6-410c-B892-5F2CF54D731E}")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_show_grid.htm")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_show_grid.htm")]
	public class PaintGridCommand : CNCToggleCommand, PELTELOR.ElreVia.Core.Commands.IToggleCommand {
		/// <summary>
		/// Constructor that constructs the PaintGridCommand.
		/// </summary>
		public PaintGridCommand () : 
				base ( Strings.Cmd_PaintGrid_Name, Strings.Cmd_PaintGrid_Desc, 0,
						MiscHelpers.LoadIcon("PaintGrid.ico") ) {	}
		/// <summary>
		/// Is the command enabled.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Boolean value indicates if the command is enabled.</returns>
		protected override bool DoIsEnabled(ICNCEditorI ce) {
			return ce != null;
		}
		/// <summary>
		/// Is the command visible.
		/// </summary>
		/// <param name="bContextMenu">Flag that indicates if the command is called from a context menu.</param>
		/// <param name="ce">Active editor.</param>
		/// <returns>Boolean value indicates if the command is visible.</returns>
		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI ce) {
			return !bContextMenu && ce != null;
		}
		/// <summary>
		/// Invert the "paint grid" state in the active editor.
		/// </summary>
		/// <param name="arguments">Parameters of the command.</param>
		/// <param name="ce">Active editor.</param>
		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI ce) {
			Trace.Assert(ce != null);
			ce.PaintGrid = !ce.PaintGrid;
		}
		/// <summary>
		/// Create the parameters for executing of the command.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command parameters</returns>
		protected override string[] DoCreateBatchArguments(ICNCEditorI ce) {
			return new string[0];
		}
		/// <summary>
		/// Could be used to mark the command as check at the context- and
		/// toolmenu.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command is checked?</returns>
		protected override bool DoIsChecked(ICNCEditorI ce) {
			return ce != null && ce.PaintGrid;
		}
	}

#endregion
	#region [CNCBaseCommands]

	/// <summary>
	/// ShowInfoPageCommand. Command for show a info dialog about the CNC object.
	/// </summary>
	[ElreVia.Core.Components.TypeGuid("{969CD8BD-C5C5-44b8-BA03-F41C52608966}")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_info.htm")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.CNCEditor.Editor.chm::/cnc_info.htm")]
	public class ShowInfoPageCommand : CNCBaseCommand, PELTELOR.ElreVia.Core.Commands.IStandardCommand {
		/// <summary>
		/// Constructor that constructs the ShowInfoPageCommand.
		/// </summary>
		public ShowInfoPageCommand () : 
				base ( Strings.Cmd_ShowInfoPage_Name, Strings.Cmd_ShowInfoPage_Desc, 0, null ) {	}
		/// <summary>
		/// Is the command enabled.
		/// </summary>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is enabled.</returns>
		protected override bool DoIsEnabled(ICNCEditorI activeEditor) {
			// The command can run either on the open editor or on a CNC object selected elsewhere,
			// so either one is enough to enable it.
			return	activeEditor != null ||
					CmdHelpers.GetSelectedCNCObject() != null;
		}
		/// <summary>
		/// Is the command visible.
		/// </summary>
		/// <param name="bContextMenu">Flag that indicates if the command is called from a context menu.</param>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is visible.</returns>
		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor) {
			// In a context menu the selected object decides visibility. Everywhere else the active
			// editor decides.
			return bContextMenu
				? CmdHelpers.GetSelectedCNCObject() != null
				: activeEditor != null;
		}
		/// <summary>
		/// Show the info page.
		/// </summary>
		/// <param name="arguments">Parameters of the command.</param>
		/// <param name="activeEditor">Active editor.</param>
		protected override void DoExecuteBatch(string [] arguments, ICNCEditorI activeEditor) {
			// The active editor takes precedence over the selection when both are present.
			var isrc =	activeEditor != null
						? activeEditor.GetCNCProgram(false)
						: CmdHelpers.GetSelectedCNCObject();
			Trace.Assert(isrc != null);
			// Pending edits are synced first, so the dialog shows the current state of the
			// program.
			if (activeEditor != null)
				activeEditor.SubEditor.Sync();
			var dlg = new InfoPage(isrc.SourceObject);
			dlg.ShowDialog();
		}
		/// <summary>
		/// Create the parameters for executing of the command.
		/// </summary>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Command parameters</returns>
		protected override string[] DoCreateBatchArguments(ICNCEditorI activeEditor) {
			return new string[0];
		}
	}

	/// <summary>
	/// LoadCNCProgramFromFileCommand. Command for load the programm from a file.
	/// </summary>
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_load_program_from_ascii_file.htm")]
	[ElreVia.Core.Components.TypeGuid("{A5915B1B-303E-4fdf-A2E1-B359A0E1CD96}")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_load_program_from_ascii_file.htm")]
	public class LoadCNCProgramFromFileCommand : CNCBaseCommand, PELTELOR.ElreVia.Core.Commands.IStandardCommand {
		/// <summary>
		/// Constructor that constructs the LoadCNCProgramFromFileCommand.
		/// </summary>
		public LoadCNCProgramFromFileCommand () : 
				base ( Strings.Cmd_LoadCNCProgramFromFile_Name, Strings.Cmd_LoadCNCProgramFromFile_Desc, 1, null ) {	}
		/// <summary>
		/// Is the command enabled.
		/// </summary>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is enabled.</returns>
		protected override bool DoIsEnabled(ICNCEditorI activeEditor) {
			return activeEditor!=null && activeEditor.SubEditor.HasASCIIRepresentation();
		}
		/// <summary>
		/// Is the command visible.
		/// </summary>
		/// <param name="bContextMenu">Flag that indicates if the command is called from a context menu.</param>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is visible.</returns>
		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor) {
			// The menu item stays hidden whenever it would be disabled.
			return !bContextMenu && DoIsEnabled(activeEditor);
		}
		/// <summary>
		/// Create the parameters for executing of the command.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command parameters</returns>
		protected override string[] DoCreateBatchArguments(ICNCEditorI ce) {
			string path = "";
			IWinFormWrapper frm = APEnvironment.FrameForm;
			if (frm != null && ce!=null) {
				var subEditor = ce.SubEditor;
				using (OpenFileDialog ofd = new OpenFileDialog() ) {
					ofd.CheckFileExists = true;
					ofd.AddExtension = true;
					ofd.DefaultExt = subEditor.ASCIINameExtension;
					ofd.Filter = CmdHelpers.GetFileDialogFilter(subEditor);	
					FileDialogHelper.RestoreState(ofd, CmdHelpers.DIALOG_STATE_GUID);
					if ( ofd.ShowDialog(frm)==System.Windows.Forms.DialogResult.OK) {
						path = ofd.FileName;
						FileDialogHelper.StoreState(ofd, CmdHelpers.DIALOG_STATE_GUID);
					} else
						path = "";
				}	
			}
			return new string [] { path };
		}
		private static string ReadText(string stPath) {
			// The file is decoded as ASCII. Bytes above 127 do not survive and become replacement
			// characters.
			using (System.IO.StreamReader sr = new System.IO.StreamReader(stPath, Encoding.ASCII)) {
				return sr.ReadToEnd();
			}
		}
		/// <summary>
		/// Load the program form the passed file.
		/// </summary>
		/// <param name="arguments">Parameters of the command.</param>
		/// <param name="activeEditor">Active editor.</param>
		protected override void DoExecuteBatch(string [] arguments, ICNCEditorI activeEditor) {
			// This line dereferences activeEditor before the null check below, so a null editor
			// throws here instead of being skipped. The isrc value is not used later in this
			// method.
			var isrc = activeEditor.GetCNCProgram(false).SourceObject;
			string path = arguments[0];
			// An empty path means the dialog was cancelled or no form was available, and then
			// nothing is loaded.
			if ( path != "" && activeEditor != null ) {
				IMessageServiceWithKeys messageServiceWk = APEnvironment.MessageService;
				string stText = "";
				// The file is read completely before the user is asked to replace the content. An
				// unreadable file is therefore reported and leaves the editor unchanged.
				try {
					stText = ReadText(path);
				} catch (System.Exception ex) {
					messageServiceWk.Error ( string.Format(Strings.Cmd_LoadCNCProgramFromFile_Error, path, ex.Message), "Strings.Cmd_LoadCNCProgramFromFile_Error");
					return;
				}
				// Replacing a non-empty program needs an explicit Yes. The prompt defaults to No,
				// and any other answer keeps the current content.
				if (!activeEditor.SubEditor.Empty ) {
					string prompt = string.Format(Strings.Cmd_LoadCNCProgramFromFile_Prompt, path);
					PromptResult res = messageServiceWk.Prompt(prompt, PromptChoice.YesNo, PromptResult.No, "Strings.Cmd_LoadCNCProgramFromFile_Prompt");
					if ( res != PromptResult.Yes)
						return;
				}
				Vector3 startDir = new Vector3(1, 0, 0);
				Vector3 startRight = new Vector3(0, 1, 0);

				// The text is set first and the view is reset afterwards, so the view fits the
				// newly loaded program. The view looks along +X with +Y to the right.
				activeEditor.SubEditor.ASCIIRepresentation = stText;
				activeEditor.ResetView(startDir, startRight);
			}
		}
	}

	/// <summary>
	/// WriteCNCProgramToFileCommand. Command for writing the programm to a file.
	/// </summary>
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_write_program_to_ascii_file.htm")]
	[ElreVia.Core.Components.TypeGuid("{665ECF38-7A22-473c-990B-8A9BA0831504}")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_write_program_to_ascii_file.htm")]
	public class WriteCNCProgramToFileCommand : CNCBaseCommand, PELTELOR.ElreVia.Core.Commands.IStandardCommand {
		/// <summary>
		/// Constructor that constructs the WriteCNCProgramToFileCommand.
		/// </summary>
		public WriteCNCProgramToFileCommand () : 
				base ( Strings.Cmd_WriteGCodeToFile_Name, Strings.Cmd_WriteGCodeToFile_Desc, 1, null ) {	}
		/// <summary>
		/// Is the command enabled.
		/// </summary>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is enabled.</returns>
		protected override bool DoIsEnabled(ICNCEditorI activeEditor) {
			return activeEditor!=null && activeEditor.SubEditor.HasASCIIRepresentation();
		}
		/// <summary>
		/// Is the command visible.
		/// </summary>
		/// <param name="bContextMenu">Flag that indicates if the command is called from a context menu.</param>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is visible.</returns>
		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor) {
			return !bContextMenu && DoIsEnabled(activeEditor);
		}
		/// <summary>
		/// Create the parameters for executing of the command.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command parameters</returns>
		protected override string[] DoCreateBatchArguments(ICNCEditorI ce) {
			string path = "";
			IWinFormWrapper frm = APEnvironment.FrameForm;
			if (frm != null && ce!=null) {
				var subEditor = ce.SubEditor;
				using (System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog()) {
					sfd.CheckFileExists = false;
					sfd.CreatePrompt = false;
					sfd.OverwritePrompt = true;
					sfd.AddExtension = true;
					sfd.DefaultExt = subEditor.ASCIINameExtension;
					sfd.Filter = CmdHelpers.GetFileDialogFilter(subEditor);
					// The suggested file name is built from the object name plus the default
					// extension. RestoreState runs after this line and may change what the dialog
					// shows.
					sfd.FileName = ce.GetObjectToRead().Name + "." + sfd.DefaultExt;
					FileDialogHelper.RestoreState(sfd, CmdHelpers.DIALOG_STATE_GUID);
					if ( sfd.ShowDialog(frm)==System.Windows.Forms.DialogResult.OK) {
						path = sfd.FileName;
						FileDialogHelper.StoreState(sfd, CmdHelpers.DIALOG_STATE_GUID);
					} else
						path = "";
				}	
			}
			return new string [] { path };
		}
		private static void WriteText(string stPath, string stContent) {
			// The second argument, false, overwrites an existing file instead of appending to it.
			// The content is written as ASCII, so characters outside that range are not kept.
			using (System.IO.StreamWriter sw = new System.IO.StreamWriter(stPath, false, Encoding.ASCII)) {
				sw.Write(stContent);
			}
		}
		/// <summary>
		/// Writes the program to the passed file.
		/// </summary>
		/// <param name="arguments">Parameters of the command.</param>
		/// <param name="activeEditor">Active editor.</param>
		protected override void DoExecuteBatch(string [] arguments, ICNCEditorI activeEditor) {
			string path = arguments[0];
			if ( path != "" && activeEditor != null ) {
				IMessageServiceWithKeys messageServiceWk = APEnvironment.MessageService;
				// Write errors are shown as a message and not rethrown, so the command ends
				// normally when a write fails.
				try {
					WriteText(path, activeEditor.SubEditor.ASCIIRepresentation);
				} catch (System.Exception ex) {
					messageServiceWk.Error ( string.Format(Strings.Cmd_WriteCNCProgramToFile_Error, path, ex.Message) , "Strings.Cmd_WriteCNCProgramToFile_Error");
				}
			}
		}
	}

	/// <summary>
	/// DXFImportCommand. Command for import a DXF file.
	/// </summary>
	[ElreVia.Core.Components.TypeGuid("{574EFE02-1219-4694-B70D-E51BD8BAB92D}")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_dxfimport.htm")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_dxfimport.htm")]
	public class ImportDXFCommand : CNCBaseCommand, ElreVia.Core.Commands.IStandardCommand {
		/// <summary>
		/// Constructor that constructs the ImportDXFCommand.
		/// </summary>
		public ImportDXFCommand () : base ( Strings.Cmd_ImportDXF_Name, Strings.Cmd_ImportDXF_Desc, 1, null ) { }
		/// <summary>
		/// Is the command enabled.
		/// </summary>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is enabled.</returns>
		protected override bool DoIsEnabled(ICNCEditorI activeEditor) {
			return activeEditor != null;
		}
		/// <summary>
		/// Is the command visible.
		/// </summary>
		/// <param name="bContextMenu">Flag that indicates if the command is called from a context menu.</param>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is visible.</returns>
		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor) {
			return !bContextMenu && DoIsEnabled(activeEditor);
		}
		/// <summary>
		/// Create the parameters for executing of the command.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command parameters</returns>
		protected override string[] DoCreateBatchArguments(ICNCEditorI ce) {
			IWinFormWrapper frm = APEnvironment.FrameForm;
			string path = "";
			if (frm != null && ce != null) {
				using (OpenFileDialog ofd = new OpenFileDialog()) {
					ofd.CheckFileExists = true;
					ofd.AddExtension = true;
					ofd.DefaultExt = "dxf";
					ofd.Filter = "DXF files (*.dxf)|*.dxf|All files (*.*)|*.*";
					FileDialogHelper.RestoreState(ofd, CmdHelpers.DXF_DIALOG_STATE_GUID);
					if (ofd.ShowDialog(frm) == DialogResult.OK) {
						path = ofd.FileName;
						FileDialogHelper.StoreState(ofd, CmdHelpers.DXF_DIALOG_STATE_GUID);
					}
				}
			}
			return new string[] { path };
		}
		/// <summary>
		/// imports the DXF file.
		/// </summary>
		/// <param name="arguments">Parameters of the command.</param>
		/// <param name="activeEditor">Active editor.</param>
		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI activeEditor) {
			string path = arguments[0];
			if (activeEditor != null && path != "") {
				// Holding Shift while the command runs sends the parser, translator and sorter log
				// into the DXF message category. Without Shift, the log goes to an empty delegate
				// that discards every entry.
				bool bShowDebugLog = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

				var meta = activeEditor.GetObjectToRead();
				var elems = ImportFile(path, bShowDebugLog, meta.ObjectGuid, meta.ProjectHandle);
				// A null result means the import was aborted, failed, or the selection dialog was
				// cancelled. In all of these cases the editor stays untouched and the user is not
				// asked anything.
				if (elems != null) {
					IMessageServiceWithKeys messageServiceWk = APEnvironment.MessageService;
					// The user is asked about replacing the content only after a successful
					// import. A failed import therefore never asks the question.
					if (!activeEditor.SubEditor.Empty) {
						var prompt = Strings.Cmd_ImportDXF_Prompt;
						var res = messageServiceWk.Prompt(prompt, PromptChoice.YesNo, PromptResult.No, "Strings.Cmd_ImportDXF_Prompt");
						if (res != PromptResult.Yes)
							return;
					}
					Vector3 startDir = new Vector3(1, 0, 0);
					Vector3 startRight = new Vector3(0, 1, 0);
					// The imported elements are renumbered after they are inserted, and only then
					// is the view reset to the same start orientation as a text load.
					activeEditor.SubEditor.UpdateFromQueue(elems);
					activeEditor.SubEditor.Renumber();
					activeEditor.ResetView(startDir, startRight);
				}
			}
		}

		private static List<IGeoInfo> ImportFile(string stPath, bool bShowDebugLog, Guid guid, int iProject) {
			// The finally block below always closes this progress operation, on success, cancel,
			// abort and exception alike.
			IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation();
			cb.Abortable = true;
			// Messages from an earlier import are cleared first, so the category only shows
			// entries from this run.
			Logging.ClearMessages(MessageCatDXF.Inst);
			Logger ew2 = null;
			if (bShowDebugLog) {
				// writes the log entries to the messages of the DXF import
				ew2 = (LogEntry type, int iPos, string stMsg) => {
					string str;
					// A position of -1 means the entry has no file position, and then only the
					// message text is written.
					if (iPos != -1) {
						var fm = "{0} at position {1}";
						str = string.Format(fm, stMsg, iPos);
					}
					else {
						var fm = "{0}";
						str = string.Format(fm, stMsg);
					}

					Logging.Write(str, guid, iProject, -1, 0,
							Translate(type), MessageCatDXF.Inst);
				};
			}
			else {
				ew2 = (LogEntry type, int iPos, string stMsg) => { };
			}

			// The outer try is there only to finish the progress operation. The inner catch turns
			// parse and translation exceptions into logged errors, and then the method returns
			// null.
			try {
				try {
					List<GElement> elems;
					elems = TranslateFile(stPath, cb, ew2);
					// TranslateFile returns null when the user aborts, and that null is still
					// passed on to the dialog here.
					DXFImportForm dxfDlg = new DXFImportForm(elems);
					try {
						var frm = APEnvironment.FrameForm;
						if (dxfDlg.ShowDialog(frm) == DialogResult.OK) {
							List<GElement> selElems = new List<GElement>(dxfDlg.SelectedElems);
							// Only the elements the user selected are sorted, using the tolerance
							// the user chose in the dialog.
							return SortElems(selElems, dxfDlg.Epsilon, cb, ew2);
						}
					} finally {
						dxfDlg.Dispose();
					}
				} catch (System.Exception ex) {
					string str = string.Format(Strings.Cmd_ImportDXF_Error, stPath, ex.Message);
					Logging.Error(str, guid, iProject, -1, 0, MessageCatDXF.Inst);
				}
			} finally {
				// The task text is reset before the operation is finished, so no stale step name
				// stays behind.
				cb.NextTask("", -1, "");
				cb.Finish();
			}
			return null;
		}
		private static List<GElement> TranslateFile(string stPath, IProgressCallback cb, Logger log) {
			DXFDocument doc = null;

			// create ascii file
			FileStream fStream = new FileStream(stPath, FileMode.Open, FileAccess.Read);
			System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
			using (DXFASCIIFile ascii = new DXFASCIIFile(fStream)) {
				watch.Start();
				// parse
				doc = DXFParser.Parse(ascii, log, cb);
				watch.Stop();
			}
			// An abort is checked before the null document, so a cancelled parse is logged as an
			// abort and not thrown as a parse failure.
			if (cb.Aborting) {
				log(LogEntry.INFO, -1, "Aborted by user");
				return null;
			}
			// A null result that is not caused by an abort counts as a failure, and the exception
			// is caught and logged in ImportFile.
			if (doc == null)
				throw new System.Exception(Strings.CMD_ImportDXF_ParsingFailed);
			log(LogEntry.INFO, -1, string.Format("<*Time*> parsing: {0}", watch.Elapsed));

			// translate
			watch = new System.Diagnostics.Stopwatch();
			watch.Start();
			List<GElement> elems = DXFTranslator.Translate(doc, log, cb);
			watch.Stop();
			if (cb.Aborting) {
				log(LogEntry.INFO, -1, "Aborted by user");
				return null;
			}
			if (elems == null)
				throw new System.Exception(Strings.CMD_ImportDXF_TranslationFailed);
			log(LogEntry.INFO, -1, string.Format("<*Time*> translating: {0}", watch.Elapsed));
			return elems;
		}
		private static List<IGeoInfo> SortElems(List<GElement> elems, double dEpsilon, IProgressCallback cb, Logger log) {
			List<IGeoInfo> iGeos = null;

			// sort
			Vector3 startPos = new Vector3(0, 0, 0);
			var watch = new System.Diagnostics.Stopwatch();
			watch.Start();
			iGeos = DXFSorter.Sort(elems, startPos, dEpsilon, log, cb);
			watch.Stop();
			if (cb.Aborting) {
				log(LogEntry.INFO, -1, "Aborted by user");
				return null;
			}
			// The sorter is expected to return a list whenever the user has not aborted.
			System.Diagnostics.Trace.Assert(iGeos != null);
			log(LogEntry.INFO, -1, string.Format("<*Time*> sorting: {0}", watch.Elapsed));

			log(LogEntry.INFO, -1, "Finished loading.");
			return iGeos;
		}
		/// <summary>
		/// Translate a LogEntry to a message severity.
		/// </summary>
		/// <param name="le">Log entry.</param>
		/// <returns>Message severity.</returns>
		private static Severity Translate(LogEntry le) 
		{
			switch (le)
			{
			case LogEntry.INFO:
				return Severity.Info;

			case LogEntry.WARNING:
				return Severity.Warning;

			case LogEntry.ERROR:          
				return Severity.Error;
			}
			// Any log entry type not covered by the switch cases is reported as a trace failure
			// and then mapped to Severity.Undefined.
			System.Diagnostics.Trace.Fail("Invalid log entry type");
			return Severity.Undefined;
		}
		static Logger m_ew = null;
	}

	/// <summary>
	/// PaintDestPointCommand. Command for show or hide destination points.
	/// </summary>
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_show_end_points.htm")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_show_end_points.htm")]
	[ElreVia.Core.Components.TypeGuid("{4D870F0D-007C-4d0d-9BDF-DEB22596FB2A}")]
	public class PaintDestPointCommand : CNCToggleCommand, PELTELOR.ElreVia.Core.Commands.IToggleCommand {
		/// <summary>
		/// Constructor that constructs the PaintDestPointCommand.
		/// </summary>
		public PaintDestPointCommand () : 
				base ( Strings.Cmd_PaintDestPoint_Name, Strings.Cmd_PaintDestPoint_Desc, 0, null ) {	}
		/// <summary>
		/// Is the command enabled.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Boolean value indicates if the command is enabled.</returns>
		protected override bool DoIsEnabled(ICNCEditorI ce) {
			return ce != null;
		}
		/// <summary>
		/// Is the command visible.
		/// </summary>
		/// <param name="bContextMenu">Flag that indicates if the command is called from a context menu.</param>
		/// <param name="ce">Active editor.</param>
		/// <returns>Boolean value indicates if the command is visible.</returns>
		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI ce) {
			return !bContextMenu && ce != null;
		}
		/// <summary>
		/// Invert the "paint points" state in the active editor.
		/// </summary>
		/// <param name="arguments">Parameters of the command.</param>
		/// <param name="ce">Active editor.</param>
		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI ce) {
			Trace.Assert(ce != null);
			ce.PaintPoints = !ce.PaintPoints;
		}
		/// <summary>
		/// Create the parameters for executing of the command.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command parameters</returns>
		protected override string[] DoCreateBatchArguments(ICNCEditorI ce) {
			return new string[0];
		}
		/// <summary>
		/// Could be used to mark the command as check at the context- and
		/// toolmenu.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command is checked?</returns>
		protected override bool DoIsChecked(ICNCEditorI ce) {
			return ce != null && ce.PaintPoints;
		}
	}

	/// <summary>
	/// MoveProgramCommand. Command for move the Program in machine space.
	/// </summary>
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_move_program.htm")]
	[ElreVia.Core.Components.TypeGuid("{33EC10EA-3503-4f83-B0A2-608AC01AE4C9}")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_move_program.htm")]
	public class MoveProgramCommand : CNCBaseCommand, PELTELOR.ElreVia.Core.Commands.IStandardCommand {
		/// <summary>
		/// Constructor that constructs the MoveProgramCommand.
		/// </summary>
		public MoveProgramCommand() :
				base ( Strings.Cmd_MoveProgram_Name, Strings.Cmd_MoveProgram_Desc, 11, null ) {	}
		/// <summary>
		/// Is the command enabled.
		/// </summary>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is enabled.</returns>
		protected override bool DoIsEnabled(ICNCEditorI activeEditor) {
			return activeEditor != null && !activeEditor.SubEditor.Empty;
		}
		/// <summary>
		/// Is the command visible.
		/// </summary>
		/// <param name="bContextMenu">Flag that indicates if the command is called from a context menu.</param>
		/// <param name="activeEditor">Active editor.</param>
		/// <returns>Boolean value indicates if the command is visible.</returns>
		protected override bool DoIsVisible(bool bContextMenu, ICNCEditorI activeEditor) {
			return !bContextMenu && activeEditor != null;
		}
		private static string ToS(double d) {
			// "R" round-trip formatting together with the invariant culture lets FromS rebuild the
			// same double on any machine locale. For example, 0.1 is written as "0.1" and never as
			// "0,1", so double.Parse with InvariantInfo reads back the identical value.
			return d.ToString("R", NumberFormatInfo.InvariantInfo);
		}
		private static string [] ToS(PosInfo pos) {
			return new [] { ToS(pos.X), ToS(pos.Y), ToS(pos.Z), 
							ToS(pos.AA), ToS(pos.BB), ToS(pos.CC),
							ToS(pos.A1), ToS(pos.A2), ToS(pos.A3), ToS(pos.A4), ToS(pos.A5) 
								};
		}
		private static double FromS(string s) {
			// This parse must use the same culture as ToS. A string that is not a number throws
			// here, before any change is made to the program.
			return double.Parse(s, NumberFormatInfo.InvariantInfo);
		}
		private static PosInfo FromS(string [] args) {
			// The batch arguments must hold exactly the eleven strings that ToS(PosInfo) produces,
			// in the order X, Y, Z, AA, BB, CC, A1 to A5. If a value is missing or added, every
			// later axis is shifted onto the wrong position.
			Trace.Assert(args.Length == 11);
			// The last two arguments are fixed values that are never taken from the batch
			// arguments. Only the eleven axis values travel through the batch string array, so
			// only those can be changed by a caller.
			return new PosInfo (FromS(args[0]), FromS(args[1]), FromS(args[2]), FromS(args[3]), FromS(args[4]), FromS(args[5]), FromS(args[6]), FromS(args[7]), FromS(args[8]), FromS(args[9]), FromS(args[10]),
								0, 7);
		}
		/// <summary>
		/// Create the parameters for executing of the command.
		/// </summary>
		/// <param name="ce">Active editor.</param>
		/// <returns>Command parameters</returns>
		protected override string[] DoCreateBatchArguments(ICNCEditorI ce) {
			var offset = new PosInfo();
			IWinFormWrapper frm = APEnvironment.FrameForm;
			if( frm != null && ce != null) {
				var messageServiceWk = APEnvironment.MessageService;
				// The sub editor is synced before CanBeMoved is asked, so the check looks at the
				// current edit state and not at stale content.
				ce.SubEditor.Sync();
				string stCannotMove;
				if( !ce.SubEditor.CanBeMoved(out stCannotMove)) {
					messageServiceWk.Error( stCannotMove, "CNC_TRAFO_ERR_CANNOT_BE_MOVED");
				} else {
					using (MoveProgramDialog dlg = new MoveProgramDialog() ) {
						if ( dlg.ShowDialog(frm) == System.Windows.Forms.DialogResult.OK )
							offset = dlg.Translation;
						else
							offset = new PosInfo();
					}
				}
			}
			// Every path returns eleven strings, all zeros when there is no form, no editor, a
			// refusal or a cancel. This way DoExecuteBatch always gets a full argument set.
			return ToS(offset);
		}
		/// <summary>
		/// Moves the program in the active editor.
		/// </summary>
		/// <param name="arguments">Parameters of the command.</param>
		/// <param name="activeEditor">Active editor.</param>
		protected override void DoExecuteBatch(string[] arguments, ICNCEditorI activeEditor) {
			var transFromDlg = FromS(arguments);
			// A zero offset, which is what a cancelled dialog or a refusal from CanBeMoved
			// produces, is skipped here, so the program is not touched. Any offset whose norm is
			// at or below 1E-10 is treated as no move at all.
			if ( activeEditor != null && PosInfo.Norm(transFromDlg) > 1E-10 ) {
				IWinFormWrapper frm = APEnvironment.FrameForm;
				using( new CursorChanger( frm, Cursors.WaitCursor) ) {
					try {
						// Any failure during the move is reported through the message service
						// instead of being passed on. The wait cursor is still restored by the
						// using block.
						activeEditor.SubEditor.MoveProgram( transFromDlg );
					} catch(System.Exception ex) {
						var messageServiceWk = APEnvironment.MessageService;
						messageServiceWk.Error(ex.Message, "CNC_TRAFO_MOVE_FAILED");
					}
				}
			}
		}
	}

#endregion
}
