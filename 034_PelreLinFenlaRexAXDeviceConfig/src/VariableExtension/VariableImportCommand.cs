/*
 * Runs the variable import command from the active declaration editor, first parsing its current
 * declarations and stopping on any parse error. When the device is offline it hands off to the
 * import option dialog. When the device is online it asks for an archive file, loads its
 * declarations and writes them to the device through an OnlineVarsImporter on a thread-pool task
 * while a modal progress dialog is shown. The outcome is reported through the message service, and
 * the finally block finishes the lengthy-operation callback on every path that started it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Interop;
using System.Windows.Threading;
using PelreLin.FenlaRex.AXDeviceConfig.DIAProgressDialog;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.ImportExport;
using System.IO;
using PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.Archive;
 
namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
	[TypeGuid("{AFC26E9F-52D7-4AB0-993E-0932AD6C1496}")]
	internal class VariableImportCommand : VarDeclareEditorCommandBase
	{
		/// <summary>
		/// Static, so the last folder chosen is remembered for later runs of this command within
		/// the process; the option dialog keeps its own separate folder.
		/// </summary>
		private static string BrowserFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

		public override Guid Category
		{
			get { return Guid.Empty; }
		}
	 
		public async override void ExecuteBatch(string[] arguments)
		{
			List<VarDeclaration> varList;
			OnlineVarsImporter importer;
			IEditor currentEditor = SystemInstances.Engine.Frame.ActiveView as IEditor;
			if (currentEditor == null)
			{
				return;                
			}

			var varDeclObj = VarDeclareEditorHelper.GetVarDeclObject(currentEditor);
			if (varDeclObj == null)
			{
				return;                
			}

			var parser = new VarDeclareObjectParser(varDeclObj, APEnvironment.LanguageModelMgr);

			// Persistent-variable mode allows an empty declaration list because the persistent
			// variables are appended to varList later, inside the import task.
			bool isPersistentVars = Utilities.IsPersistentVars();

			IProgressCallback importingCallback = null;
			try
			{
				varList = parser.Parse();
				// Check declaration is error
				if (ExistError(parser))
				{
					return;
				}

				// Offline Import
				if (!Utilities.IsDeviceOnline())
				{
					OpenImportDialog(currentEditor);
					return;
				}

				// Check parse variable list
				if (varList.Count == 0 && (!isPersistentVars))
				{
					APEnvironment.Engine.MessageService.Error(Resource.VARIABLE_IMPORT_NO_VAR);
					return;
				}

				IVarArchiveFile archiveFile = null;
				bool isSelected;
				string srcFile = null;
				// If the user cancels, isSelected is false and the command returns before anything
				// is loaded or the lengthy operation is started.
				archiveFile = OpenFile(out isSelected, ref srcFile);
				if (!isSelected)
				{
					return;
				}

				importingCallback = APEnvironment.Engine.StartLengthyOperation();
				importingCallback?.NextTask(Resource.VARIABLE_IMPORT_STATUS_PARSING, -1, "");


				IList<VarDeclaration> declarationList;
				if (!archiveFile.Load(srcFile, VarDeclareEditorHelper.GetOwnerObjType(varDeclObj), out declarationList))
				{
					APEnvironment.Engine.MessageService.Error(archiveFile.ErrorMessage);
					return;
				}

				// Captured here on the calling thread, before any work moves to the thread pool,
				// and handed to the importer together with the current dispatcher.
				var synchronizatonContext = System.Threading.SynchronizationContext.Current;

				importer = new OnlineVarsImporter(declarationList, Dispatcher.CurrentDispatcher, synchronizatonContext);
				importer.Init();

				importingCallback?.NextTask(Resource.VARIABLE_IMPORT_STATUS_WRITING_VALUE, -1, "");

				ProgressDialog dlg = new ProgressDialog(new OnlineVarsProgressDialogVM(importer, true, Resource.VARIABLE_IMPORT_CAPTION));
				new WindowInteropHelper(dlg).Owner = SystemInstances.FrameForm.Handle;

				// Runs on the thread pool so the modal dialog below can pump messages; in
				// persistent mode the persistent variables are fetched from the importer's
				// references first.
				Task<bool> importThread = Task.Run(() =>
				{
					if (isPersistentVars)
					{
						varList.AddRange(OnlineVarsHelper.GetPersistentVarsAndRef(importer.VarRefs));
					}
					return importer.Import();
				});

				// The progress dialog is shown only if the task has not already finished;
				// ShowDialog blocks here until the dialog closes, and the await below then
				// collects the task's result.
				if (!importThread.IsCompleted)
				{
					dlg.ShowDialog();
				}

				// A true result still splits three ways: cancelled by the user, finished with
				// error messages in the importer's result (warning), or clean (information).
				if (await importThread)
				{
					if (importer.IsCanceled)
					{
						importingCallback?.Finish();
						return;
					}

					if (importer.Result.Messages.Count > 0)
					{
						APEnvironment.Engine.MessageService.Warning(Resource.VARIABLE_IMPORT_RESULT_ERROR);
						return;
					}

					APEnvironment.Engine.MessageService.Information(Resource.VARIABLE_IMPORT_RESULT_SUCCESS);
				}
				else
				{
					APEnvironment.Engine.MessageService.Error(Resource.VARIABLE_IMPORT_RESULT_FAILURE);
					importingCallback?.Finish();
				}
			}
			catch (Exception e)
			{
				APEnvironment.Engine.MessageService.Error(
					string.Format(CultureInfo.CurrentCulture, Resource.VARIABLE_ERROR_FAILED_IMPORT_EXCEPTION, e.Message));
			}
			finally
			{
				importingCallback?.Finish();
			}
		}

		/// <summary>
		/// Offline path: the modal option dialog, owned by the main frame window, performs the
		/// import itself into the editor's object.
		/// </summary>
		private void OpenImportDialog(IEditor editor)
		{
			VariableImportOptionDialog dlg = new VariableImportOptionDialog(new VariableImportOptionDialogVM(editor));
			System.Windows.Window window = dlg as System.Windows.Window;
			new WindowInteropHelper(window).Owner = SystemInstances.FrameForm.Handle;
			window.ShowDialog();
		}

		/// <summary>
		/// Picks the reader by extension: ".xls", compared case-insensitively, gets VarExcelFile,
		/// and anything else, including a cancelled dialog with a null name, gets VarArchiveFile. A
		/// confirmed choice also updates the remembered folder.
		/// </summary>
		private IVarArchiveFile OpenFile(out bool isSelected, ref string filename)
		{
			OpenFileDialog dlg = new OpenFileDialog()
			{
				Multiselect = false,
				ShowReadOnly = true,
				InitialDirectory = BrowserFolder,
				Filter = $"{Resource.VARIABLE_ARCHIVE_FILE_FILTER}|*.xls;|{Resource.VARIABLE_ARCHIVE_FILE_FILTER2}|*.xml"
			};

			bool? dlgResult = dlg.ShowDialog();
			string srcFile = null;
			isSelected = false;
			if (dlgResult.HasValue && dlgResult.Value)
			{
				isSelected = true;
				srcFile = dlg.FileName;
				BrowserFolder = System.IO.Path.GetDirectoryName(srcFile);
			}

			IVarArchiveFile archFile;

			if (string.Equals(System.IO.Path.GetExtension(srcFile), ".xls", StringComparison.OrdinalIgnoreCase))
			{
				archFile = new VarExcelFile();
			}
			else
			{
				archFile = new VarArchiveFile();
			}

			filename = srcFile;

			return archFile;
		}

		/// <summary>
		/// Returns true after showing one error: the compile-needed message when Utilities reports
		/// that compiling is required, otherwise the generic declaration-error message.
		/// </summary>
		private bool ExistError(VarDeclareObjectParser parser)
		{
			bool needCompile;
			if (Utilities.ExistParseError(parser, out needCompile))
			{
				if (needCompile)
				{
					APEnvironment.Engine.MessageService.Error(Resource.EXPORT_APP_NEED_COMPILE);
				}
				else
				{
					APEnvironment.Engine.MessageService.Error(Resource.VARIABLE_IMPORT_HAS_ERROR_MESSAGE);
				}

				return true;
			}

			return false;
		}
		public override string Name
		{
			get { return Resource.VARIABLE_IMPORT_CAPTION + "...";  }
		}

		public override string Description
		{
			get { return Resource.VARIABLE_IMPORT_CAPTION ; }
		}

		public override string ToolTipText
		{
			get { return Resource.VARIABLE_IMPORT_CAPTION; }
		}

		public override bool Enabled
		{
			get
			{
				if (!base.Enabled)
				{
					return false;
				}

				return true;
			}
		}

	}
}
