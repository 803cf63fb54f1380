/*
 * Exports the variables of the declaration editor's object to an .xls or .xml archive chosen in a
 * save dialog. When a device is online, the declarations are parsed first, and the variables are
 * watched on a background task while a modal progress dialog runs. Then the declarations are
 * parsed again with the watched values and persistent-GVL variables merged in, and the file is
 * saved. When offline, only the parsed declarations are saved. The Enabled property builds a fresh
 * parser on each query to see if any declaration exists. The last folder chosen is kept in a
 * static field for later runs.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.UndoManager;
using System.Threading.Tasks;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.AXDeviceConfig.DIAProgressDialog;
using PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.Archive;
using System.Globalization;
using PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.ImportExport;
using Microsoft.Win32;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Threading;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
	/// <summary>
	/// Equality compares rootName and isArray by value but children by reference, so two instances
	/// holding equal but separate dictionaries are not equal.
	/// </summary>
	struct ComplexVar : IEquatable<ComplexVar>
	{
		public string rootName;
		public bool isArray;
		public Dictionary<string, IIdentifierInfo> children;

		public bool Equals(ComplexVar other)
		{
			return (rootName == other.rootName && isArray == other.isArray && children == other.children);
		}
	}

	[TypeGuid("{48503BE6-8506-4829-B7B5-A2B2EB84697C}")]
	class VariableExportCommand : VarDeclareEditorCommandBase
	{
		public override Guid Category => Guid.Empty;

		private static string BrowserFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
		/// <summary>
		/// When the variable count is above this value, only the XML filter is offered, and any
		/// chosen name is forced to end in .xml.
		/// </summary>
		private const int maxXLSVars = 65535;

		private PELTELOR.ElreVia.Core.IProgressCallback _exportingCallback;

		/// <summary>
		/// Online path order: parse and check for errors, set up the exporter, collect
		/// persistent-GVL variables, check the XLS limit, ask for a file, watch values, build the
		/// export list, then save. Each early return calls Finish on the progress callback, and the
		/// finally block calls it again. Any exception is reported as an export failure message.
		/// </summary>
		public override async void ExecuteBatch(string[] arguments)
		{
			IVarDeclObject2 varDeclObj = VarDeclareEditorHelper.GetVarDeclObject(SystemInstances.Engine.Frame.ActiveView as PELTELOR.ElreVia.Core.Objects.IEditor);
			if (varDeclObj is null)
			{
				return;
			}
			VarDeclareObjectParser parser = new(varDeclObj, APEnvironment.LanguageModelMgr);
			try
			{
				IVarArchiveFile varFile = null;
				string fileName = null;
				if (Utilities.IsDeviceOnline())
				{
					_exportingCallback = APEnvironment.Engine.StartLengthyOperation();
					_exportingCallback?.NextTask(Resource.VARIABLE_EXPORT_STATUS_PARSING, -1, "");
					parser.Parse();
					if (ExistError(parser))
					{
						_exportingCallback?.Finish();
						return;
					}
					OnlineVarsExporter exporter = new(Dispatcher.CurrentDispatcher);
					exporter.Init();
					List<VarDeclaration> persistentGVLVars = new();
					GetPersistentGVLVars(exporter, persistentGVLVars);
					CheckXMLSupported(exporter, out bool unsupportedXLS);
					varFile = CreateSaveFile(varDeclObj, ref fileName, out bool isSelected, unsupportedXLS);
					if (!isSelected)
					{
						exporter.Cancel();
						_exportingCallback?.Finish();
						return;
					}
					_exportingCallback?.NextTask(Resource.VARIABLE_EXPORT_STATUS_GETTING_VALUE, -1, "");
					OnlineVarsProgressDialogVM watchingVM = new(exporter, false, Resource.VARIABLE_EXPORT_CAPTION);
					ProgressDialog watchingProgressDlg = new(watchingVM);
					new WindowInteropHelper(watchingProgressDlg).Owner = SystemInstances.FrameForm.Handle;
					// The watch runs off the UI thread. The modal dialog is shown only if the
					// watch has not already finished. If it had finished and the view model shows
					// negative progress, the export is reported as failed.
					Task<bool> taskWatch = Task.Run(() => exporter.WatchVars());
					if (!taskWatch.IsCompleted)
					{
						watchingProgressDlg.ShowDialog();
					}
					else if (watchingVM.CurrentProgress < 0)
					{
						APEnvironment.Engine.MessageService.Error(Resource.VARIABLE_EXPORT_RESULT_FAILURE);
						_exportingCallback?.Finish();
						return;
					}
					var variables = await GetVariablesAsync(taskWatch, parser, exporter, persistentGVLVars);
					if (variables is null)
					{
						_exportingCallback?.Finish();
						return;
					}
					// After a save, any messages collected by the exporter turn the success notice
					// into a warning.
					if (SaveExportFile(varFile, varDeclObj, fileName, variables))
					{
						if (exporter.Result.Messages.Count != 0)
						{
							APEnvironment.Engine.MessageService.Warning(Resource.VARIABLE_EXPORT_RESULT_ERROR);
						}
						else
						{
							APEnvironment.Engine.MessageService.Information(Resource.VARIABLE_EXPORT_RESULT_SUCCESS);
						}
					}
					_exportingCallback?.Finish();
				}
				else
				{
					// A true result means stop: a parse error, no variables, or a cancelled save
					// dialog.
					if (ExportOfflineVars(parser, varDeclObj, ref fileName, out List<VarDeclaration> variables, out varFile))
					{
						return;
					}
					if (SaveExportFile(varFile, varDeclObj, fileName, variables))
					{
						APEnvironment.Engine.MessageService.Information(Resource.VARIABLE_EXPORT_RESULT_SUCCESS);
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(string.Format(CultureInfo.CurrentCulture, Resource.VARIABLE_ERROR_FAILED_EXPORT_EXCEPTION, ex.Message));
			}
			finally
			{
				_exportingCallback?.Finish();
			}
		}

		private void GetPersistentGVLVars(OnlineVarsExporter exporter, List<VarDeclaration> persistentGVLVars)
		{
			if (Utilities.IsPersistentVars())
			{
				var plVars = OnlineVarsHelper.GetPersistentVarsAndRef(exporter.VarRefs);
				persistentGVLVars.AddRange(plVars);
			}
		}

		private bool SaveExportFile(IVarArchiveFile varFile, IVarDeclObject2 varDeclObj, string fileName, List<VarDeclaration> variables)
		{
			string ownerObjType = VarDeclareEditorHelper.GetOwnerObjType(varDeclObj);
			if (varFile.Save(fileName, variables, ownerObjType))
			{
				return true;
			}
		   
			// The invalid-character error is matched by substring in two localized forms of the
			// message, so it gets the XML-unsupported message instead of the raw error.
			if (varFile.ErrorMessage.Contains("is an invalid character") || varFile.ErrorMessage.Contains("是无效的字符"))
			{
				APEnvironment.Engine.MessageService.Error(Resource.VARIABLE_EXPORT_XML_UNSUPPORTED);
			}
			else
			{
				APEnvironment.Engine.MessageService.Error(string.Format(CultureInfo.CurrentCulture, Resource.VARIABLE_ERROR_FAILED_EXPORT_EXCEPTION, varFile.ErrorMessage));
			}
			return false;
		}

		private async Task<List<VarDeclaration>> GetVariablesAsync(Task<bool> taskWatch, VarDeclareObjectParser parser, OnlineVarsExporter exporter, List<VarDeclaration> persistentGVLVars = null)
		{
			// A false watch result is reported as a failure, and a cancelled exporter returns null
			// with no message. Callers treat null as "stop without saving".
			if (await taskWatch)
			{
				if (exporter.IsCanceled)
				{
					return null;
				}

				_exportingCallback?.NextTask(Resource.VARIABLE_EXPORT_STATUS_SAVING, -1, "");
				// Waits for the watch to end before the second parse, so the values merged into
				// the declarations are the finished watch results.
				exporter.WaitUntillVarWatchEnd(30);
				return parser.Parse(exporter, persistentGVLVars);
			}
			else
			{
				APEnvironment.Engine.MessageService.Error(Resource.VARIABLE_EXPORT_RESULT_FAILURE);
				return null;
			}
		}

		/// <summary>
		/// Besides the size check, this sets exporter.ComplexVars from the variable references. The
		/// check counts VarRefs, not the complex variables.
		/// </summary>
		private void CheckXMLSupported(OnlineVarsExporter exporter, out bool unsupportedXLS)
		{
			unsupportedXLS = false;
			exporter.ComplexVars = OnlineVarsHelper.GetVarListAndRef(exporter.VarRefs);
			if (exporter.VarRefs.Count > maxXLSVars)
			{
				APEnvironment.Engine.MessageService.Warning(Resource.VARIABLE_EXPORT_XLS_UNSUPPORTED);
				unsupportedXLS = true;
			}
		}

		private bool ExportOfflineVars(VarDeclareObjectParser parser, IVarDeclObject2 varDeclObj, ref string fileName, out List<VarDeclaration> variables, out IVarArchiveFile varFile)
		{
			variables = parser.Parse();
			bool ret = false;
			varFile = null;
			if (ExistError(parser))
			{
				ret = true;
				return ret;
			}
			bool unsupportedXLS = false;
			if (variables.Count == 0)
			{
				ret = true;
				APEnvironment.Engine.MessageService.Warning(Resource.VARIABLE_EXPORT_NO_VAR);
				return ret;
			}
			else if (variables.Count > maxXLSVars)
			{
				APEnvironment.Engine.MessageService.Warning(Resource.VARIABLE_EXPORT_XLS_UNSUPPORTED);
				unsupportedXLS = true;
			}
			varFile = CreateSaveFile(varDeclObj, ref fileName, out bool isSelected, unsupportedXLS);
			if (!isSelected)
			{
				ret = true;
			}
			return ret;
		}

		private bool ExistError(VarDeclareObjectParser parser)
		{
			if (Utilities.ExistParseError(parser, out bool needCompile))
			{
				if (needCompile)
				{
					APEnvironment.Engine.MessageService.Error(Resource.EXPORT_APP_NEED_COMPILE);
				}
				else
				{
					APEnvironment.Engine.MessageService.Error(Resource.VARIABLE_EXPORT_HAS_ERROR_MESSAGE);
				}
				return true;
			}
			return false;
		}

		private static IVarArchiveFile CreateSaveFile(IEmbeddedObject varDeclObj, ref string fileName, out bool isSelected, bool unsupportedXLS = false)
		{
			// The filter puts XLS first and XML second. With unsupportedXLS, only the XML filter
			// is offered.
			string exportFilter = unsupportedXLS ? Resource.VARIABLE_ARCHIVE_FILE_FILTER2 + "|*.xml" : Resource.VARIABLE_ARCHIVE_FILE_FILTER + "|*.xls;|" + Resource.VARIABLE_ARCHIVE_FILE_FILTER2 + "|*.xml";
			SaveFileDialog saveFileDlg = new()
			{
				InitialDirectory = BrowserFolder,
				FileName = varDeclObj.OwnerObject.MetaObject.Name + "_Variables",
				Filter = exportFilter
			};

			bool? ret = saveFileDlg.ShowDialog();
			IVarArchiveFile varFile = null;
			isSelected = false;
			if (ret.HasValue && ret.Value)
			{
				isSelected = true;
				BrowserFolder = System.IO.Path.GetDirectoryName(saveFileDlg.FileName);
				// With unsupportedXLS, "a.xls" becomes "a.xls.xml", so the XML archive writer is
				// chosen below.
				if (!String.Equals(System.IO.Path.GetExtension(saveFileDlg.FileName), ".xml", StringComparison.OrdinalIgnoreCase) && unsupportedXLS)
				{
					saveFileDlg.FileName += ".xml";
				}
				if (String.Equals(System.IO.Path.GetExtension(saveFileDlg.FileName), ".xls", StringComparison.OrdinalIgnoreCase))
				{
					varFile = new VarExcelFile();
				}
				else
				{
					varFile = new VarArchiveFile();
				}
			}
			// fileName is set even when the dialog is cancelled. In that case varFile is null and
			// isSelected is false, so callers must check isSelected first.
			fileName = saveFileDlg.FileName;
			return varFile;
		}

		#region Command Properties
		public override string Name
		{
			get
			{
				return Resource.VARIABLE_EXPORT_CAPTION + "...";
			}
		}

		public override string Description
		{
			get
			{
				return Resource.VARIABLE_EXPORT_CAPTION;
			}
		}

		public override string ToolTipText
		{
			get
			{
				return Resource.VARIABLE_EXPORT_CAPTION;
			}
		}

		/// <summary>
		/// Enabled only when the active view has a var-declaration object whose parser reports at
		/// least one declaration. A new parser is built each time the state is queried.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				IVarDeclObject2 varDeclObj = VarDeclareEditorHelper.GetVarDeclObject(SystemInstances.Engine.Frame.ActiveView as PELTELOR.ElreVia.Core.Objects.IEditor);
				if (varDeclObj is null)
				{
					return false;
				}
				VarDeclareObjectParser parser = new(varDeclObj, APEnvironment.LanguageModelMgr);
				return parser.HasVariableDeclaration();
			}
		}
		#endregion Command Properties

	}
}
