/*
 * Implements test cases that act on objects of the primary project: copy, cut, delete, remove
 * children, paste, save to a file and load from a file or from configuration data. Each Execute
 * first checks its preconditions, such as an open primary project, a selection or clipboard data.
 * It then reads its parameters through a private ValidateParameters, runs the operation and
 * compares the outcome with the expected error reason: MustSucceed by default, or a value checked
 * against the class's Error_Reasons. Exceptions that were not expected are wrapped in
 * TestFailedException, and CreateSingleConfigPage gives the editor page for each test case.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.DeviceObject;
using TestDriver = PELTELOR.ElreVia.TMObjects.TestDriver;

namespace PELTELOR.ElreVia.TMObjects
{
	
	internal class CopySelectedObjectsTestcase: TestCaseBase, ITestCaseImplementation
	{
		
		#region ITestCaseImplementation Members
		
		/// <summary>
		/// Passes when copying the selection to the clipboard matches the expected outcome. If the
		/// expected reason is MissingUserRights, a PermissionNotGrantedException makes the method
		/// return normally, and a copy that succeeds fails the test.
		/// </summary>
		public void Execute (ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			//Get parameters
			Debug.Assert (action.Command.Verb == "CopySelectedObjects");
			
			IProject project = (IProject)APEnvironment.Engine.Projects.PrimaryProject;
			
			// The cast yields null when no primary project is open, which is reported as a
			// precondition problem rather than as a test failure.
			if (project == null) {
				throw new TestPreconditionsException (Strings.PrimaryProjectNecessary);
			}
			
			ISVNode [] selectedSvNodes = project.SelectedSVNodes;
			
			// Copying needs at least one selected node, so both a null and an empty selection are
			// rejected.
			if (selectedSvNodes == null || selectedSvNodes.Length == 0) {
				throw new TestPreconditionsException (Strings.SelectedObjectsNecessary);
			}
			
			ErrorReason error;
			// Parameters are read only after the preconditions hold, so a missing project or
			// selection is reported first.
			ValidateParameters (action, out error);
			
			//copy to the clipboard

			
			try {
				ObjectUtils.CopySelectedObjectsToClipBoard (project);
				// Reaching this line means the copy did not throw; any expected reason other than
				// MustSucceed makes this a failure.
				if (error != ErrorReason.MustSucceed)
					throw new TestFailedException (Strings.TestSucceededEvenIfItShouldFailError);
			} catch (TestFailedException) {
				// This catch must come before catch (Exception) so that the failure raised just
				// above is passed on unchanged and not wrapped a second time.
				throw;
			} catch (PermissionNotGrantedException ex) {
				// An expected permission denial ends the test successfully; in every other case
				// the denial is a failure.
				if (error == ErrorReason.MissingUserRights)
					return;
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			} catch (System.Runtime.InteropServices.ExternalException ex) {
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			} catch (Exception ex) {
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			}
		}



		#endregion
		
		#region Create Page
		protected override ITestCaseConfiguratorPage CreateSingleConfigPage (ITestAction action)
		{
			return new CopyObjectsConfigurator (action);
		}
		#endregion
		
		#region Error Management
		/// <summary>
		/// Lists the only values the ErrorReason parameter may take for this test case;
		/// MapErrorString checks the configured string against this list.
		/// </summary>
		internal static readonly string [] Error_Reasons = { ErrorReason.MustSucceed.ToString (), ErrorReason.MissingUserRights.ToString ()};
		
		/// <summary>
		/// If the error reason parameter is absent (null), MustSucceed is used; otherwise the
		/// string is mapped through Error_Reasons.
		/// </summary>
		private void ValidateParameters (ITestAction action, out ErrorReason error)
		{
			error = ErrorReason.MustSucceed;
			string erString = GetOptionalStringParameterValue (action, ErrorReasonParam);
			if (erString != null) {
				error = MapErrorString (action, ErrorReasonParam, erString, Error_Reasons);
			}
		}
		#endregion
		
	}




	internal class CutSelectedObjectsTestcase: TestCaseBase, ITestCaseImplementation
	{
		
		#region ITestCaseImplementation Members
		
		/// <summary>
		/// Performs a cut in two steps: it copies the selection to the clipboard, then removes the
		/// selected nodes. With MissingUserRights, a permission denial in either step ends the test
		/// successfully, and a denial in the copy step returns before anything is removed.
		/// </summary>
		public void Execute (ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			//Get parameters
			Debug.Assert (action.Command.Verb == "CutSelectedObjects");
			
			IProject project = (IProject)APEnvironment.Engine.Projects.PrimaryProject;
			
			if (project == null) {
				throw new TestPreconditionsException (Strings.PrimaryProjectNecessary);
			}
			
			ISVNode [] selectedSvNodes = project.SelectedSVNodes;
			
			if (selectedSvNodes == null || selectedSvNodes.Length == 0) {
				throw new TestPreconditionsException (Strings.SelectedObjectsNecessary);
			}
			
			ErrorReason error;
			ValidateParameters (action, out error);
			
			//do the testcase
			
			try {
				// The copy step does not check the expected reason on success; that check happens
				// only after the removal below.
				ObjectUtils.CopySelectedObjectsToClipBoard (project);
			} catch (PermissionNotGrantedException ex) {
				if (error == ErrorReason.MissingUserRights)
					return;
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			} catch (System.Runtime.InteropServices.ExternalException ex) {
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			} catch (Exception ex) {
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			}
			
			try {
				// The whole selection is removed through the structured view of the first selected
				// node in a single call.
				selectedSvNodes [0].StructuredView.Remove (selectedSvNodes);
				// A removal that succeeds while MissingUserRights is expected fails the test.
				if (error != ErrorReason.MustSucceed)
					throw new TestFailedException (Strings.TestSucceededEvenIfItShouldFailError);
			} catch (PermissionNotGrantedException ex) {
				if (error == ErrorReason.MissingUserRights)
					return;
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			} catch (TestFailedException) {
				throw;
			} catch (Exception ex) {
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			}


		}


		#endregion
		
		#region Create Page
		protected override ITestCaseConfiguratorPage CreateSingleConfigPage (ITestAction action)
		{
			return new CutObjectsConfigurator (action);
		}
		#endregion
		
		#region Error Management
		internal static readonly string [] Error_Reasons = { ErrorReason.MustSucceed.ToString (), ErrorReason.MissingUserRights.ToString ()};
		
		private void ValidateParameters (ITestAction action, out ErrorReason error)
		{
			error = ErrorReason.MustSucceed;
			string erString = GetOptionalStringParameterValue (action, ErrorReasonParam);
			if (erString != null) {
				error = MapErrorString (action, ErrorReasonParam, erString, Error_Reasons);
			}
		}
		#endregion
		
	}
	
	
	
	
	internal class DeleteSelectedObjectsTestcase: TestCaseBase, ITestCaseImplementation
	{
		#region ITestCaseImplementation Members
		
		/// <summary>
		/// Removes each selected node on its own, so that the expected outcome can be checked node
		/// by node. MustSucceed also checks through the object manager that each object is really
		/// gone. MustFail requires every single removal to throw.
		/// </summary>
		public void Execute (ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			//Get parameters
			Debug.Assert (action.Command.Verb == "DeleteSelectedObjects");
			
			IProject project = (IProject)APEnvironment.Engine.Projects.PrimaryProject;
			
			if (project == null) {
				throw new TestPreconditionsException (Strings.PrimaryProjectNecessary);
			}
			
			ErrorReason error;

			ValidateParameters (action, out error);
			
			//do the testcase
			foreach (ISVNode node in project.SelectedSVNodes) {
				// Records whether this node's removal threw, so that the MustFail branch below can
				// tell a refused removal from a successful one.
				bool hasException = false;
				try {
					node.StructuredView.Remove (new ISVNode [] { node });
				} catch (Exception ex) {
					hasException = true;
					// With MustSucceed, the first exception fails the whole test; with MustFail,
					// the exception is expected and the loop goes on to the next node.
					if (error == ErrorReason.MustSucceed) {
						throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
					}
				}
				
				if (error == ErrorReason.MustSucceed) {
					// A removal that raised no exception can still leave the object in place, so
					// its existence is checked by project handle and object GUID. The dotted full
					// name makes the failure message readable.
					if (APEnvironment.ObjectMgr.ExistsObject (node.ProjectHandle, node.ObjectGuid)) {
						string fullname = APEnvironment.ObjectMgr.GetDottedFullName (node.ProjectHandle, node.ObjectGuid);
						throw new TestFailedException (string.Format (Strings.DeleteFailed_ObjectNotDeleted_Pattern, fullname));
					}
				} else {
					// With MustFail, a node that is removed without an exception fails the test.
					// For example, with three nodes where the first two throw and the third
					// succeeds, the test fails at the third node.
					if (!hasException)
						throw new TestFailedException (Strings.TestSucceededEvenIfItShouldFailError);
				}
			}
		}
		#endregion
		
		#region Create Page
		protected override ITestCaseConfiguratorPage CreateSingleConfigPage (ITestAction action)
		{
			return new DeleteObjectsConfigurator (action);
		}
		#endregion
		
		#region Error Management
		/// <summary>
		/// This test case accepts MustFail in place of MissingUserRights, which matches the
		/// per-node checking in Execute.
		/// </summary>
		internal static readonly string [] Error_Reasons = { ErrorReason.MustSucceed.ToString (), ErrorReason.MustFail.ToString () };
		
		private void ValidateParameters (ITestAction action, out ErrorReason error)
		{
			error = ErrorReason.MustSucceed;
			string erString = GetOptionalStringParameterValue (action, ErrorReasonParam);
			if (erString != null) {
				error = MapErrorString (action, ErrorReasonParam, erString, Error_Reasons);
			}
		}
		#endregion
	}

	internal class RemoveChildrenTestcase: TestCaseBase, ITestCaseImplementation
	{
		#region ITestCaseImplementation Members

		/// <summary>
		/// Removes every child of the object named by the parent path as one compound undo action.
		/// If any step fails, the removals made so far are undone before the test fails. This test
		/// case has no error reason parameter, so every failure counts.
		/// </summary>
		public void Execute (ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			Debug.Assert (action.Command.Verb == "DeleteChildren");

			IProject project = (IProject)APEnvironment.Engine.Projects.PrimaryProject;

			if (project == null) {
				throw new TestPreconditionsException (Strings.PrimaryProjectNecessary);
			}

			IMetaObjectStub mosParent;
			ValidateParameters (action, inputArgs, project.Handle, out mosParent);

			IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(project.Handle);
			undoMgr.BeginCompoundAction("Remove children");
			// objectName is set to the GUID first, then replaced by the name. If the stub lookup
			// throws, the failure message still identifies the child by its GUID.
			string objectName = "";
			try {
				// The child GUIDs come from the stub that was fetched during validation, before
				// any child was removed.
				foreach (Guid actGuid in mosParent.SubObjectGuids) {
					objectName = actGuid.ToString();
					objectName = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, actGuid).Name;
					APEnvironment.ObjectMgr.RemoveObject(project.Handle, actGuid);
				}
				// On success the compound action is closed, so all the removals form one undo
				// step.
				undoMgr.EndCompoundAction();
			}
			catch (Exception ex) {
				// The compound action is closed before Undo, so that the undo applies to the
				// removals grouped under it; the failure is then reported with the object being
				// handled when the exception occurred.
				undoMgr.EndCompoundAction();
				// remove children going wrong -> undo - we are not interested in what can go wrong here...
				undoMgr.Undo();
				throw new TestFailedException(string.Format(Strings.DeleteFailed_ObjectNotDeleted_Pattern, objectName) + " " + ex.Message, ex);
			}
		}

		/// <summary>
		/// The parent path is required here. After placeholder substitution, a path that is blank
		/// or only whitespace counts as missing and raises a configuration error.
		/// </summary>
		private void ValidateParameters (ITestAction action, ITestCaseInputArguments inputArgs, int nProjectHandle, out IMetaObjectStub mosParent)
		{
			string path = GetOptionalStringParameterValue(action, ParentObjectPathParam);
			
			if (!string.IsNullOrEmpty(path)) {
				path = TestDriver.Helper.SubstitutePlaceHolders(path, inputArgs, ParentObjectPathParam);
				if (path.Trim().Length == 0)
					path = null;
			}

			if (string.IsNullOrEmpty(path))
				throw new TestActionConfigurationEntryException(Strings.RequiredParamMissingError, ParentObjectPathParam);

			// The dotted path is split into name segments, so "A.B" becomes ["A", "B"], and it
			// must match exactly one object: zero matches means not found, and more than one means
			// the path is ambiguous.
			Guid[] aobjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, path.Split('.'));

			if (aobjects.Length == 0) {
				throw new TestPreconditionsException(string.Format(Strings.ObjectNotFoundError_Pattern, path));
			}
			if (aobjects.Length > 1) {
				throw new TestPreconditionsException(string.Format(Strings.ObjectPathNotUnique_Pattern, path));
			}
			mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, aobjects[0]);
		}

		#endregion

		#region Create Page
		protected override ITestCaseConfiguratorPage CreateSingleConfigPage(ITestAction action)
		{
			return new RemoveChildrenConfigurator(action);
		}
		#endregion

	}

	
	internal class PasteObjectsTestcase: TestCaseBase, ITestCaseImplementation
	{
		/// <summary>
		/// The accepted error reason strings; the middle entry is a literal string, not taken from
		/// the enum's ToString.
		/// </summary>
		internal static readonly string [] Error_Reasons = { ErrorReason.MustSucceed.ToString (), "AtLeastOneFails", ErrorReason.MissingUserRights.ToString ()};
		
		#region ITestCaseImplementation Members
		
		/// <summary>
		/// Pastes the binary object data held on the clipboard under an optional parent node, or
		/// into the project's structured view when no parent is given. The paste callbacks collect
		/// conflicts and skipped objects, and the expected reason decides whether these count as
		/// success or failure.
		/// </summary>
		public void Execute (ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			//Get parameters
			Debug.Assert (action.Command.Verb == "PasteObjects");

			IProject project = (IProject)APEnvironment.Engine.Projects.PrimaryProject;
			
			if (project == null) {
				throw new TestPreconditionsException (Strings.PrimaryProjectNecessary);
			}
			IDataObject clipboardData = Clipboard.GetDataObject ();
			// Only clipboard content available as a byte array is accepted; any other content is a
			// precondition failure.
			if (clipboardData == null || ! clipboardData.GetDataPresent (typeof (byte [])))
				throw new TestPreconditionsException (Strings.ObjectDataInClipboardNecessary);
			
			ErrorReason error;
			ISVNode parent;
			ValidateParameters (action, inputArgs, project.Handle, out parent, out error);
			
			IStructuredView sv;

			// Without a parent path, the project's structured view is used, and null is passed on
			// to PasteFromStream as the parent.
			if (parent == null)
				sv = Utilities.GetStructuredView (project.Handle, false);
			else
				sv = parent.StructuredView;
					
			IStructuredView2 sv2 = sv as IStructuredView2;
			// Pasting from a stream needs the IStructuredView2 interface, so a view without it is
			// a precondition failure, not a test failure.
			if (sv2 == null) {
				throw new TestPreconditionsException (Strings.StructuredView2Necessary);
			}
			System.IO.Stream clipboardStream = null;
			// The helper's two handlers are given to PasteFromStream, and its PasteConflicts and
			// SkippedObjects lists are read afterwards to judge the outcome.
			PasteCallbackHelper h = new PasteCallbackHelper ();
			try {
				clipboardStream = new System.IO.MemoryStream ((byte [])clipboardData.GetData(typeof (byte [])));
				sv2.PasteFromStream(parent, clipboardStream, Guids.BinaryArchiveReader, null, h.StructuredViewPasteConflictEventHandler, h.StructuredViewPasteSkipEventHandler);
				// The stream is closed here after a successful paste, and closed again in finally
				// on every path; closing a MemoryStream more than once does no harm.
				clipboardStream.Close();
				if (error == ErrorReason.MustSucceed) {
					// Under MustSucceed, any single conflict or skipped object fails the test,
					// with a message built from the helper's lists.
					if (h.PasteConflicts.Count > 0 || h.SkippedObjects.Count > 0) {
						throw BuildExceptionBecauseOfConflicts (h);
					}
				}

				// Under AtLeastOneFail, a paste without any conflict or skipped object fails the
				// test.
				if (error == ErrorReason.AtLeastOneFail && h.PasteConflicts.Count == 0 && h.SkippedObjects.Count == 0) {
					throw new TestFailedException (Strings.TestSucceededEvenIfItShouldFailError);
				}
				// Under MissingUserRights, reaching this line means no permission exception
				// occurred, so the test fails.
				if (error == ErrorReason.MissingUserRights)
					throw new TestFailedException (Strings.TestSucceededEvenIfItShouldFailError);
			} catch (PermissionNotGrantedException ex) {
				if (error == ErrorReason.MissingUserRights)
					return;
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			} catch (TestFailedException) {
				throw;
			} catch (Exception ex) {
				// Unlike the other handlers, this one formats the exception itself, so the message
				// gets the exception's full ToString text rather than only its Message.
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex), ex);
			} finally {
				if (clipboardStream != null)
					clipboardStream.Close();
			}
		}

		#endregion
		
		#region Create Page
		protected override ITestCaseConfiguratorPage CreateSingleConfigPage (ITestAction action)
		{
			return new PasteObjectsConfigurator (action);
		}
		#endregion
		
		#region other methods
		/// <summary>
		/// Builds the conflict failure through the shared ErrorMessages helper, using the paste
		/// message pattern.
		/// </summary>
		private TestFailedException BuildExceptionBecauseOfConflicts (PasteCallbackHelper callback)
		{
			return ErrorMessages.BuildExceptionBecauseOfConflicts (Strings.PastingObjectFailedError_Pattern, callback);
		}

		private void ValidateParameters (ITestAction action, ITestCaseInputArguments inputArgs, int iProjectHandle, out ISVNode nodeOptParent, out ErrorReason error)
		{
			string path = GetOptionalStringParameterValue(action, ParentObjectPathParam);
			
			// Placeholders are substituted only in a non-empty path. A path that becomes blank
			// after substitution is turned into null, which means no parent.
			if (!string.IsNullOrEmpty(path)) {
				path = TestDriver.Helper.SubstitutePlaceHolders(path, inputArgs, ParentObjectPathParam);
				if (path.Trim().Length == 0)
					path = null;
			}
			
			if (path != null)
				nodeOptParent = Utilities.FindSVNodeByPath (iProjectHandle, path);
			else
				nodeOptParent = null;
				
			error = ErrorReason.MustSucceed;
			string erString = GetOptionalStringParameterValue (action, ErrorReasonParam);
			if (erString != null) {
				error = MapErrorString (action, ErrorReasonParam, erString, Error_Reasons);
			}
		}
		#endregion

	}




	/// <summary>
	/// Exports the only selected node to a file named by the DestinationFileName parameter. This
	/// test case has no error reason parameter, so any exception fails the test.
	/// </summary>
	internal class SaveTestObjectTestcase: TestCaseBase, ITestCaseImplementation
	{
		internal const string DestinationFileNameParam = "DestinationFileName";
		internal const string UseTemporaryFileParam = "UseTemporaryFile";
		
		private enum FileToUse {
			ByPath, // File name specified by path or by file dialog
			Temporary, // Temporary file generated
			ByVariable	// File name specified via an input file
		}
		
		/// <summary>
		/// Export flow shared by the handlers: ExportObject calls BeforeExport, exports to the
		/// FilePath the subclass supplies, then calls AfterExport. Both hooks do nothing unless
		/// overridden.
		/// </summary>
		private abstract class FileHandlerBase
		{
			protected abstract string FilePath { get; }

			public void ExportObject (ISVNode selectedNode)
			{
				Debug.Assert (selectedNode != null);
				
				BeforeExport ();
				
				ObjectExportImport.Export (selectedNode, FilePath);
				
				AfterExport ();
			}
			
			protected virtual void BeforeExport ()
			{}
			protected virtual void AfterExport ()
			{}
		}
		
		/// <summary>
		/// Exports to a fixed file name given at construction; a null name is rejected right away.
		/// </summary>
		private class FileHandlerByFileName: FileHandlerBase
		{
			private string _stFileName;
			
			public FileHandlerByFileName (string stFile)
			{
				if (stFile == null)
					throw new ArgumentNullException ("stFile");
				_stFileName = stFile;
			}
			
			protected override string FilePath {
				get {
					return _stFileName;
				}
			}
		}
		
		private class FileHandlerVariable: FileHandlerBase
		{
			private string _stFilePath;
			
			public FileHandlerVariable (string stTestCaseName, ITestCaseInputArguments inputArgs)
			{
				Debug.Assert (inputArgs != null);
				
				if (!inputArgs.Contains ("ExportFileName"))
					throw new MissingTestExecutionInputArgumentException (Strings.RequiredVariableMissingError,
																		  "ExportFileName");
				throw new System.NotImplementedException ("Will be implemented, when variables work correctly");
			}
			
			protected override string FilePath {
				get {
					return _stFilePath;
				}
			}
		}
		
		#region ITestCaseImplementation Members
		
		/// <summary>
		/// Requires exactly one selected node, because the handler exports a single node.
		/// </summary>
		public void Execute (ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			//Get parameters
			Debug.Assert (action.Command.Verb == "SaveObject");
			
			IProject project = (IProject)APEnvironment.Engine.Projects.PrimaryProject;
			
			if (project == null) {
				throw new TestPreconditionsException (Strings.PrimaryProjectNecessary);
			}
			
			ISVNode [] selectedSvNodes = project.SelectedSVNodes;
			
			// Zero selected nodes and more than one selected node are both rejected, not only an
			// empty selection.
			if (selectedSvNodes == null || selectedSvNodes.Length != 1) {
				throw new TestPreconditionsException (Strings.OneSelectedObjectNecessary);
			}
			
			FileHandlerBase exportHandler;
			ValidateParameters (action, inputArgs, outputArgs, out exportHandler);
			Debug.Assert (exportHandler != null);
			
			//Do the testcase
			try {
				exportHandler.ExportObject (selectedSvNodes [0]);
			} catch (TestFailedException) {
				throw;
			} catch (Exception ex) {
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			}
		}
		#endregion
		
		#region Create Page
		protected override ITestCaseConfiguratorPage CreateSingleConfigPage (ITestAction action)
		{
			return new SaveObjectConfigurator (action);
		}
		#endregion
		
		#region other methods
		/// <summary>
		/// The UseFileFromVariable flag chooses the handler. Otherwise the destination file name
		/// comes from the DestinationFileName parameter, with placeholders replaced by input
		/// arguments.
		/// </summary>
		private void ValidateParameters (ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, out FileHandlerBase fileHandler)
		{
			bool useFileByVariable = GetOptionalBoolParameterValue (action, UseFileFromVariable);
			
			if (useFileByVariable) {
				fileHandler = new FileHandlerVariable (action.Title, inputArgs);
			} else {
				string stFilename = GetStringParameterValue (action, DestinationFileNameParam, true);
				stFilename = TestDriver.Helper.SubstitutePlaceHolders (stFilename, inputArgs, DestinationFileNameParam);
				fileHandler = new FileHandlerByFileName (stFilename);
			}
		}
		#endregion
	}

		/// <summary>
		/// Imports objects from a file or from data stored in the configuration, under an optional
		/// parent node. The outcome is judged like paste: conflicts and skipped objects are read
		/// from a PasteCallbackHelper, and a permission denial is accepted only under
		/// MissingUserRights.
		/// </summary>
		internal class LoadObjectTestcase: TestCaseBase, ITestCaseImplementation
	{
		internal const string SourceFileNameParam="SourceFileName";
		internal const string ObjectDataParam="ObjectData";
		internal const string UseDataFromConfigurationParam = "DataFromConfiguration";

		internal static readonly string [] Error_Reasons = { ErrorReason.MustSucceed.ToString (), "AtLeastOneFails", ErrorReason.MissingUserRights.ToString ()};
		/// <summary>
		/// Configuration data is turned into bytes with UTF-8 before import, so the stored text is
		/// read with that encoding.
		/// </summary>
		internal static readonly System.Text.Encoding DataInConfigurationEncoding = System.Text.Encoding.UTF8;
		
		/// <summary>
		/// Keeps the optional parent and lets subclasses supply the source stream; Import reads
		/// from that stream and reports conflicts through the helper it creates.
		/// </summary>
		private abstract class ObjectImporterBase
		{
			private ISVNode _optParent;
			
			protected ObjectImporterBase (ISVNode optParent)
			{
				_optParent = optParent;
			}
			
			protected abstract System.IO.Stream GetStream ();
			
			public void Import (int iProjectHandle, out PasteCallbackHelper callbackHelper )
			{
				System.IO.Stream fileStream = null;
				// The stream is closed in finally, so it is released even when the import throws.
				// The helper is only created after GetStream succeeds, so if GetStream throws, the
				// exception propagates before the helper is set.
				try {
					fileStream = GetStream ();
					Debug.Assert (fileStream != null);
					
					callbackHelper = new PasteCallbackHelper ();
					
					ObjectExportImport.Import (_optParent, iProjectHandle, fileStream, callbackHelper);
				} finally {
					if (fileStream != null)
						fileStream.Close ();
				}
			}
		
		}
		
		private class LoadFromFileImporter: ObjectImporterBase
		{
			private string _stFileName;
			
			public LoadFromFileImporter (ISVNode optParent, string stFileName) : base (optParent)
			{
				if (stFileName == null)
					throw new ArgumentNullException ("stFileName");
				_stFileName = stFileName;
			}
			
			protected override System.IO.Stream GetStream ()
			{
				// The file is opened read-only with FileMode.Open, so a file that does not exist
				// throws rather than being created.
				return new System.IO.FileStream (_stFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			}
		}
		
		private class LoadFromConfigurationFileImporter: ObjectImporterBase
		{
			private string _stData;
			
			public LoadFromConfigurationFileImporter (ISVNode optParent, string stData) : base (optParent)
			{
				if (stData == null)
					throw new ArgumentNullException ("stData");
				_stData = stData;
			}
			
			protected override System.IO.Stream GetStream ()
			{
				// Wraps the UTF-8 bytes of the configuration text in a stream that cannot be
				// written to.
				return new System.IO.MemoryStream (DataInConfigurationEncoding.GetBytes (_stData), false);
			}
		}
		
		#region ITestCaseImplementation Members
		
		/// <summary>
		/// Runs the importer chosen during validation. The expected reason is applied the same way
		/// as in paste: MustSucceed allows no conflict or skip, AtLeastOneFail needs at least one,
		/// and MissingUserRights needs a permission exception.
		/// </summary>
		public void Execute (ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			//Get parameters
			Debug.Assert (action.Command.Verb == "LoadObject");
			
			IProject project = (IProject)APEnvironment.Engine.Projects.PrimaryProject;
			
			if (project == null) {
				throw new TestPreconditionsException (Strings.PrimaryProjectNecessary);
			}

			ErrorReason error;
			ObjectImporterBase importer;
			ValidateParameters (action, project.Handle, inputArgs, out importer, out error);
			
			PasteCallbackHelper helper;
			//Do the testcase
			try {
				// The helper is assigned inside Import, so it is only read below after Import has
				// returned normally.
				importer.Import (project.Handle, out helper);
				if (error == ErrorReason.MustSucceed) {
					if (helper.PasteConflicts.Count > 0 || helper.SkippedObjects.Count > 0) {
						throw ErrorMessages.BuildExceptionBecauseOfConflicts (Strings.ImportingObjectFailedError_Pattern, helper);
					}
				}
				if (error == ErrorReason.AtLeastOneFail && helper.PasteConflicts.Count == 0 && helper.SkippedObjects.Count == 0) {
					throw new TestFailedException (Strings.TestSucceededEvenIfItShouldFailError);
				}
				if (error == ErrorReason.MissingUserRights)
					throw new TestFailedException (Strings.TestSucceededEvenIfItShouldFailError);
			} catch (PermissionNotGrantedException ex) {
				if (error == ErrorReason.MissingUserRights)
					return;
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			} catch (TestFailedException) {
				throw;
			} catch (Exception ex) {
				throw new TestFailedException (string.Format (Strings.TestFailedByException_Pattern, ex.Message), ex);
			}
		}
		#endregion
		
		#region Create Page
		protected override ITestCaseConfiguratorPage CreateSingleConfigPage (ITestAction action)
		{
			return new LoadObjectConfigurator (action);
		}
		#endregion
		
		#region other methods
		/// <summary>
		/// The optional parent path is resolved first, as in paste. The DataFromConfiguration flag
		/// then chooses between the ObjectData text and a source file, and the error reason
		/// defaults to MustSucceed.
		/// </summary>
		private void ValidateParameters (ITestAction action, int iProjectHandle, ITestCaseInputArguments inputArgs, out ObjectImporterBase importer, out ErrorReason error)
		{
			string path = GetOptionalStringParameterValue(action, ParentObjectPathParam);
			
			if (!string.IsNullOrEmpty(path)) {
				path = TestDriver.Helper.SubstitutePlaceHolders(path, inputArgs, ParentObjectPathParam);
				if (path.Trim().Length == 0)
					path = null;
			}
			ISVNode parent = null;
			if (path != null)
				parent = Utilities.FindSVNodeByPath (iProjectHandle, path);
				
			bool readObjectFromData = GetOptionalBoolParameterValue (action, UseDataFromConfigurationParam);

			// When data comes from the configuration, the ObjectData parameter is used and no file
			// parameter is read.
			if (readObjectFromData) {
				String data = GetStringParameterValue (action, ObjectDataParam, true);
				importer = new LoadFromConfigurationFileImporter (parent, data);
			} else {
				bool useFileByVariable = GetOptionalBoolParameterValue(action, UseFileFromVariable);
			
				if (useFileByVariable) {
					if (!inputArgs.Contains (ExportFileNameVar)) {
						throw new MissingTestExecutionInputArgumentException (Strings.RequiredVariableMissingError, ExportFileNameVar);
					}
					throw new System.NotImplementedException ("Will be implemented, when variables work correctly");
				} else {
					// The source file name has placeholders replaced by input arguments before the
					// importer stores it.
					string filePath = GetStringParameterValue (action, SourceFileNameParam, true);
					filePath = TestDriver.Helper.SubstitutePlaceHolders (filePath, inputArgs, SourceFileNameParam);
					importer = new LoadFromFileImporter (parent, filePath);
				}
			}
			
			error = ErrorReason.MustSucceed;
			string erString = GetOptionalStringParameterValue (action, ErrorReasonParam);
			if (erString != null) {
				error = MapErrorString (action, ErrorReasonParam, erString, Error_Reasons);
			}
		}
		#endregion
	}
	
}
