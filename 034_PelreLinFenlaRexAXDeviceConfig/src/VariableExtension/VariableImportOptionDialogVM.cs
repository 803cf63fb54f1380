/*
 * View model for the offline import dialog, where the user picks an .xls or .xml archive, chooses
 * how name clashes are handled and which properties to keep, then runs the import into the
 * editor's object. DoImport loads the archive, hands the declarations to VariableImporter on a
 * thread-pool task and reports progress back through Progress<int>, then commits the modified
 * object. The chosen flags, clash option and browse folder live in static fields, so they carry
 * over to later dialogs in the same process. IsImporting gates both CanImport and closing the
 * window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using System.Linq;
using System.Threading.Tasks;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PELTELOR.ElreVia.Core.Objects;
using Microsoft.Win32;
using PELTELOR.ElreVia.Core;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.Archive;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
	public class VariableImportOptionDialogVM : ViewModelBase
	{
		#region 찾아보기
		private static string BrowserFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

		/// <summary>
		/// Only a confirmed choice changes the path and folder; NotifyUIUpdate is needed because
		/// CanImport depends on ImportFilePath but is not raised by its setter.
		/// </summary>
		private void BrowserPath()
		{
			OpenFileDialog dlg = new OpenFileDialog()
			{
				Multiselect = false,
				ShowReadOnly = true,
				InitialDirectory = BrowserFolder,
				Filter = $"{Resource.VARIABLE_ARCHIVE_FILE_FILTER}|*.xls;|{Resource.VARIABLE_ARCHIVE_FILE_FILTER2}|*.xml"
			};

			bool? dlgresult = dlg.ShowDialog();

			if (dlgresult.HasValue && dlgresult.Value)
			{
				ImportFilePath = dlg.FileName;
				BrowserFolder = Path.GetDirectoryName(ImportFilePath);
				NotifyUIUpdate();
			}
		}
		#endregion


		#region import flags
		private const ImportPropertyFlags defaultFlags = ImportPropertyFlags.ImportAddress | ImportPropertyFlags.ImportInitValue | ImportPropertyFlags.ImportComment
									 | ImportPropertyFlags.ImportPragmas | ImportPropertyFlags.ImportFlags;

		/// <summary>
		/// Starts as defaultFlags, all five property flags, and is overwritten by the dialog on
		/// close via SetInitialImportFlags.
		/// </summary>
		private static ImportPropertyFlags InitialImportFlags = defaultFlags; // importwindow flags

		public static void SetInitialImportFlags(ImportPropertyFlags importFlags)
		{
			InitialImportFlags = importFlags;
		}

		public PelreLin.FenlaRex.ControlLib.Utility.EnumFlags<ImportPropertyFlags> ImportFlags { get; private set; }

		#endregion

		/// <summary>
		/// The selected import file path
		/// </summary>
		private string _importFilePath = null;
		public string ImportFilePath
		{
			get => _importFilePath;
			set => base.Set(ref _importFilePath, value, false, nameof(ImportFilePath));
		}

		/// <summary>
		/// skip / replace / rename
		/// </summary>
		private static ImportOptions _importOption = ImportOptions.Skip;
		/// <summary>
		/// Backed by a static field, so the last chosen option, Skip at first, is the starting
		/// value for every new dialog.
		/// </summary>
		public ImportOptions ImportOption
		{
			get => _importOption;
			set => base.Set(ref _importOption, value, false, nameof(ImportOption));
		}


		public RelayCommand FileOpenCommand
		{
			get => new RelayCommand(BrowserPath, false);
		}

		public RelayCommand ImportCommand => new RelayCommand(async () => await DoImport(), false);

		public bool CanImport => !string.IsNullOrWhiteSpace(ImportFilePath) && !IsImporting;







		private readonly IEditor _currentEditor;

		public VariableImportOptionDialogVM(IEditor editor)
		{
			_currentEditor = editor;
			ImportFlags = new PelreLin.FenlaRex.ControlLib.Utility.EnumFlags<ImportPropertyFlags>(InitialImportFlags);
			_mainDispatcher = Dispatcher.CurrentDispatcher;
		}



		private readonly Dispatcher _mainDispatcher;

		/// <summary>
		/// Import 실행여부
		/// </summary>
		private bool _isImporting = false;
		public bool IsImporting
		{
			get => _isImporting;
			set
			{
				if (_isImporting == value)
				{
					return;
				}
				
				base.Set<bool>(ref _isImporting, value);
				NotifyUIUpdate();
			}
		}

		private string _importStatus = null;
		public string ImportStatus
		{
			get => _importStatus;
			set => base.Set<string>(ref _importStatus, value);
		}

		private int _importedVariablesCount = 0;
		public int ImportedVariablesCount
		{
			get => _importedVariablesCount;
			set => base.Set<int>(ref _importedVariablesCount, value);
		}

		private int _currentImportProgress = 0;
		public int CurrentImportProgress
		{
			get => _currentImportProgress;
			set => base.Set<int>(ref _currentImportProgress, value);
		}


		private static Action EmptyDelegate = delegate () { };

		private async Task DoImport()
		{
			IMetaObject metaObj = null;
			int errorCount = 0;

			try
			{
				IsImporting = true;
				metaObj = _currentEditor.GetObjectToModify();
				if (metaObj == null)
				{
					return;
				}

				var varDeclObj = VarDeclareEditorHelper.GetVarDeclObject(metaObj.Object);
				if (varDeclObj == null)
				{
					return;
				}

				IVarArchiveFile archFile;
				if (string.Equals(System.IO.Path.GetExtension(ImportFilePath), ".xls", StringComparison.OrdinalIgnoreCase))
				{
					archFile = new VarExcelFile();
				}
				else
				{
					archFile = new VarArchiveFile();
				}

				IList<VarDeclaration> varList;
				if (!archFile.Load(ImportFilePath, VarDeclareEditorHelper.GetOwnerObjType(varDeclObj), out varList))
				{
					APEnvironment.Engine.MessageService.Error(archFile.ErrorMessage);
					return;
				}
				ImportedVariablesCount = varList.Count();

				// Progress and Status update during import
				var progress = new Progress<int>(progressValue =>
				{
					// update progress
					CurrentImportProgress = progressValue;
					// Reports arrive on the UI thread because Progress<int> posts to the context
					// captured at construction; with ten declarations the third report shows 3/10.
					ImportStatus = $"{CurrentImportProgress}/{ImportedVariablesCount}";
				});

				// The dispatcher captured in the constructor lets the importer's message-storage
				// calls reach the UI thread from the worker task.
				VariableImporter importer = new VariableImporter(varDeclObj, varList, progress, _mainDispatcher);

				// The await hands control back to the dispatcher so the dialog stays responsive
				// while declarations are added.
				await Task.Run(() =>
				{
					importer.ImportVariables(ImportOption, ImportFlags.Value);
				});

				// update number of errors
				errorCount = importer.GetErrorCount();
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				// Runs on every exit, including the early returns; for example ten loaded
				// declarations with two errors give 8 and 2 as the format arguments.
				ImportStatus = string.Format(Resource.VARIABLE_IMPORT_COMPLETE_RESULT, ImportedVariablesCount - errorCount, errorCount);
				// Progress bar update delay issue
				_mainDispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);

				// Device 박스에 add and update
				if (metaObj != null && metaObj.IsToModify)
				{
					// Committed only when an object was obtained and it is marked for
					// modification; the wait cursor covers the synchronous SetObject call.
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
					APEnvironment.ObjectMgr.SetObject(metaObj, true, null);
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				}

				// Cleared last, which re-enables Import and lets the window close again.
				IsImporting = false;
			}
		}
		private void NotifyUIUpdate()
		{
			RaisePropertyChanged(nameof(CanImport));
		}
	}
}
