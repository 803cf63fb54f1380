/*
 * Keeps track of the library projects opened for the primary project and for compiled libraries,
 * and edits the library manager objects that list which libraries a project or application uses.
 * When the primary project switches, OnPrimaryProjectSwitched drops all per-path state, walks
 * every library manager recursively through LoadAllLibraries, reports the libraries that failed,
 * and raises the before and after events. Later edits to library managers, repository installs and
 * dongle changes reload or close library projects through CloseUnusedLibraryProjects and
 * ReloadLibraryIfNecessary. Language models of compiled libraries are read from an auxiliary
 * entry, decrypted with a dongle or OEM password when licensed, and either applied at once or
 * queued for background processing that the idle handler and the post-process callback finish in
 * time slices.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.IecComplianceLevelModelling;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ProgrammingModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;
using System.Collections;
using System.Xml;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManObject
{
	[SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader")]
	[TypeGuid("{8A5A3F3D-73BE-4abe-9BD2-A75AD0CB8C53}")]
	public partial class LibraryLoader : ILibraryLoader13, ILibraryLoader12, ILibraryLoader11, ILibraryLoader10, ILibraryLoader9, ILibraryLoader8, ILibraryLoader7, ILibraryLoader6, ILibraryLoader5, ILibraryLoader4, ILibraryLoader3, ILibraryLoader2, ILibraryLoader, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Set true by the idle handler once the primary project has finished loading and the
		/// queued pre-compile contexts were processed. It is reset whenever background language
		/// model work is enqueued, all models are cleared, the compiler version changes or the
		/// primary project switches, so the idle handler starts checking again.
		/// </summary>
		private bool _bLibrariesLoaded;
		/// <summary>
		/// Counts LoadTemporaryLibrary calls made while the temporary primary project created by
		/// this class is primary; UnloadTemporaryLibrary closes that project when the count drops
		/// to zero or below.
		/// </summary>
		private int _nTemporaryPrimaryProjectRefCount;
		/// <summary>
		/// Path of the .project file created for temporary libraries when no primary project
		/// existed, or null. It is compared with the primary project's path to tell whether the
		/// temporary project is the one in use.
		/// </summary>
		private string _stTemporaryPrimaryProjectPath;
		/// <summary>
		/// Listeners for BeforeLoadingAllLibraries, stored as a WeakMulticastDelegate and rebuilt
		/// by the event accessors.
		/// </summary>
		private WeakMulticastDelegate _ehBeforeLoadingAllLibraries;
		private WeakMulticastDelegate _ehAfterLoadingAllLibraries;
		/// <summary>
		/// Re-entrancy flag for ProvideLanguageModelForCompiledLibrary. While it is true, further
		/// calls are pushed onto _pendingProvideLanguageModelForCompiledLibrary instead of running
		/// nested.
		/// </summary>
		private bool _bInProvideLanguageModelForCompiledLibrary;
		/// <summary>
		/// Project handle of each opened library, keyed by canonicalized file path.
		/// GetProjectHandle returns -1 for a path missing here, and CloseUnusedLibraryProjects
		/// treats these keys as the set of loaded libraries.
		/// </summary>
		private LDictionary<string, int> _projectHandles = new LDictionary<string, int>();
		/// <summary>
		/// File reference per canonical path. UnloadLibrary acts only on paths present both here
		/// and in _projectHandles, and it detaches the data-changed handler before releasing the
		/// reference.
		/// </summary>
		private LDictionary<string, IFileReference> _fileReferences = new LDictionary<string, IFileReference>();
		/// <summary>
		/// Last write time handled for each reloaded repository file, so repeated write
		/// notifications with an unchanged timestamp do not reload the library again. Cleared on a
		/// primary project switch, but not by UnloadLibrary.
		/// </summary>
		private LDictionary<string, DateTime> _autoUpdateTimestamps = new LDictionary<string, DateTime>();
		private LHashSet<string> _currentlyLoading = new LHashSet<string>();
		/// <summary>
		/// Cache of the public GetDependencies result per canonical path. Entries are dropped by
		/// UnloadLibrary and on a primary project switch, and callers only ever receive clones of
		/// the cached items.
		/// </summary>
		private LDictionary<string, ILibManItem[]> _dependencies = new LDictionary<string, ILibManItem[]>();
		/// <summary>
		/// Last known set of library display names per application, keyed by the parent object GUID
		/// of the application's library manager. UpdateLibrariesPerApplication uses it to compute
		/// added and removed names.
		/// </summary>
		private LDictionary<Guid, string[]> _librariesPerApplication = new LDictionary<Guid, string[]>();
		/// <summary>
		/// LibrarySetChanged arguments waiting to be merged and raised from the idle handler, so
		/// several changes to one application in a row reach listeners as one event.
		/// </summary>
		private LQueue<LibrarySetChangedEventArgs> _pendingLibrarySetChangeEvents = new LQueue<LibrarySetChangedEventArgs>();
		/// <summary>
		/// Projects whose compiled-library language model was requested while another one was being
		/// provided. The finally block of ProvideLanguageModelForCompiledLibrary drains them in
		/// last-in-first-out order.
		/// </summary>
		private LStack<Tuple<IProject, string>> _pendingProvideLanguageModelForCompiledLibrary = new LStack<Tuple<IProject, string>>();

		/// <summary>
		/// Subscribes to the WinForms Idle event at construction, so OnApplicationIdle runs each
		/// time the UI thread's message queue empties; pending library set events and the
		/// completion of background loading are handled there.
		/// </summary>
		public LibraryLoader()
		{
			System.Windows.Forms.Application.Idle += new EventHandler(OnApplicationIdle);
		}
		
		#region ISystemInstanceRequiresInitialization Members
		
		/// <summary>
		/// Wires handlers to the compiler version manager, the engine's project list and the
		/// language model manager. The switch handler hooks BeforePrimaryProjectSwitched, so
		/// library state is rebuilt as part of each primary project change.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.CompilerVersionMgr.CompilerVersionChanged += new CompilerVersionChangedEventHandler(OnCompilerVersionChanged);
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			APEnvironment.LanguageModelMgr.AfterClearAll += new EventHandler(OnAfterClearAll);
			APEnvironment.LanguageModelMgr.SetLibraryPreCompileContextCompletionPostProcess += new SetLibraryPreCompileContextCompletionPostProcessEventHandler(OnSetLibraryPreCompileContextCompletionPostProcess);
		}
		
		#endregion
		
		#region ILibraryLoader Members
		
		/// <summary>
		/// Returns the <see cref="IFileReference"/> which is used by a managed library.
		/// </summary>
		/// <param name="stPath">Path to the Library, must not be null.</param>
		/// <returns>An <see cref="IFileReference"/>.</returns>
		public IFileReference GetFileReference(string stPath)
		{
			if (stPath == null)
			{
				throw new System.ArgumentNullException("stPath");
			}

            // Lookups use the canonicalized path because every path-keyed dictionary here is keyed
            // that way; two spellings that canonicalize to the same string find the same entry.
            stPath = Common.CanonicalizePath(stPath);
			IFileReference fr;
			_fileReferences.TryGetValue(stPath, out fr);
			return fr;
		}

		/// <summary>
		/// Returns the project handle for an already loaded library.
		/// </summary>
		/// <param name="stPath">The path to an already loaded library.</param>
		/// <returns>The project handle of the library.</returns>
		public int GetProjectHandle(string stPath)
		{
			if (stPath == null)
			{
				throw new System.ArgumentNullException("stPath");
			}

            stPath = Common.CanonicalizePath(stPath);
			int nProjectHandle;
			if (_projectHandles.TryGetValue(stPath, out nProjectHandle))
			{
				return nProjectHandle;
			}

			// -1 marks a path with no open library project; OnFileReferenceDataChanged tests for
			// this value before looking up the project.
			return -1;
		}

		/// <summary>
		/// Returns a list of <see cref="ILibManItem"/>s that represent the
		/// dependencies of a library.
		/// </summary>
		/// <param name="ctx">The resolution context in which to operate.</param>
		/// <param name="stPath">Path to the library, must not be null.</param>
		/// <returns>An array of library links.</returns>
		public ILibManItem[] GetDependencies(ILibraryResolutionContext ctx, string stPath, int nRootLibManProjectHandle, Guid rootLibManObjectGuid)
		{
			if (stPath == null)
			{
				throw new System.ArgumentNullException("stPath");
			}

            stPath = Common.CanonicalizePath(stPath);
			ILibManItem[] libs;
			// Served from the cache when this path was resolved before. The cache holds the raw
			// items, and CloneAndAssignContainingLibManObject gives every caller its own copies
			// stamped with that caller's root library manager.
			if (_dependencies.TryGetValue(stPath, out libs))
			{
				Debug.Assert(libs != null);
				return CloneAndAssignContainingLibManObject(ctx, libs, nRootLibManProjectHandle, rootLibManObjectGuid);
			}

			// Find handle for library.
			int nProjectHandle;
			// A path with no open library project yields an empty array. Unlike the result below,
			// nothing is cached here, so a call made after the library is loaded computes the real
			// list.
			if (!_projectHandles.TryGetValue(stPath, out nProjectHandle))
			{
				return new ILibManItem[0];
			}

			LList<ILibManItem> deps = new LList<ILibManItem>();

			// Collects items from every library manager that GetAllLibManObjects returns for the
			// library project; in a project marked as a library, that is only the managers without
			// a parent object.
			var ids = GetAllLibManObjects(nProjectHandle);
			Debug.Assert(ids != null);
			
			foreach (var id in ids)
			{
				// A library manager that cannot be read is skipped without notice, so the cached
				// list can be partial instead of the call failing.
				try
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, id);
					Debug.Assert(mo != null);
					
					ILibManObject lmo = mo.Object as ILibManObject;
					Debug.Assert(lmo != null);
					
					deps.AddRange(lmo.GetAllLibraries(false));
				}
				catch
				{}
			}
			
			libs = deps.ToArray();
			// The array is cached even when it is empty, and it stays until UnloadLibrary or a
			// primary project switch removes it.
			_dependencies[stPath] = libs;
			return CloneAndAssignContainingLibManObject(ctx, libs, nRootLibManProjectHandle, rootLibManObjectGuid);
		}

        /// <summary>
        /// Builds a new array of the same length. Each element is cloned through the context-aware
        /// Clone(ctx) when the item implements ILibManItem5, and through the plain Clone otherwise.
        /// The root project handle and root library manager GUID are written onto the objects Clone
        /// returned, not onto the cached elements.
        /// </summary>
        private static ILibManItem[] CloneAndAssignContainingLibManObject(ILibraryResolutionContext ctx, ILibManItem[] items, int nRootLibManProjectHandle, Guid rootLibManObjectGuid)
        {
			Debug.Assert(items != null);
			
			ILibManItem[] result = new ILibManItem[items.Length];
			for (int i=0; i<result.Length; i++)
			{
                if (items[i] is ILibManItem5)
                {
                    result[i] = (ILibManItem)((ILibManItem5)items[i]).Clone(ctx);
                }
                else
                {
                    result[i] = (ILibManItem)items[i].Clone();
                }

				// Items not derived from AbstractLibManItem are returned cloned but without root
				// information.
				if (result[i] is AbstractLibManItem)
				{
					((AbstractLibManItem)result[i]).RootLibManProjectHandle = nRootLibManProjectHandle;
					((AbstractLibManItem)result[i]).RootLibManObjectGuid = rootLibManObjectGuid;
				}
			}

			return result;
		}

		/// <summary>
		/// Throwing wrapper: TryLoadLibrary reports failure as a returned exception, which is
		/// rethrown here. The other LoadLibrary overloads that take a path use the same pattern.
		/// </summary>
		public void LoadLibrary(IManagedLibrary library, string stPath, string stProjectId, bool loadLMImmediately)
		{
			Exception ex = TryLoadLibrary(library, stPath, stProjectId, loadLMImmediately);
			if (ex != null)
				throw ex;
		}

		/// <summary>
		/// Returns the language model of a compiled library, and the caller owns the stream and
		/// must close it. Without a license password the auxiliary entry is copied as it is; with
		/// one, it is decrypted into a second stream and the encrypted copy is closed. A licensing
		/// failure surfaces as the ManagedLibraryNotLicensedException thrown by GetLicensePassword.
		/// </summary>
		private static Stream GetLmmStream(int projectHandle, string displayName)
		{
			byte[] licensePassword = GetLicensePassword(projectHandle, displayName);

			if (licensePassword == null)
			{
				var lmmStream = new ChunkedMemoryStream();
				APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, "__languagemodel", lmmStream);
				// Rewinds after GetAuxiliaryFileEntry has written into the stream; otherwise a
				// reader would start at its end.
				lmmStream.Seek(0, SeekOrigin.Begin);

				return lmmStream;
			}
			else
			{
				var encryptedLmmStream = new ChunkedMemoryStream();
				var lmmStream = new ChunkedMemoryStream();

				APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, "__languagemodel", encryptedLmmStream);
				encryptedLmmStream.Seek(0, SeekOrigin.Begin);

				// Decrypts the whole encrypted copy into lmmStream with the license password. Only
				// the encrypted copy is closed here; the decrypted one goes to the caller.
				EncryptionUtil.DecryptStream(encryptedLmmStream, lmmStream, licensePassword);
				encryptedLmmStream.Close();

				return lmmStream;
			}
		}

		/// <summary>
		/// Feeds a compiled library's language model to the language model manager. A missing
		/// license is not thrown but handed back through notLicensedException, and nothing else
		/// happens for that project. With background loading enabled and no request for immediate
		/// loading, the stream is enqueued and the callbacks below handle completion. Otherwise the
		/// archive is read at once and the project's own language model providers are put
		/// afterwards.
		/// </summary>
		private void ProvideLanguageModelForCompiledLibrary(IProject project, string displayName, bool loadLMImmediately, out ManagedLibraryNotLicensedException notLicensedException)
		{
			Debug.Assert(project != null);

			Stream lmmStream = null;

			try
			{
				// Only the licensing exception is caught here; other failures while reading the
				// stream propagate to the caller after the outer finally closes it.
				try
				{
					lmmStream = GetLmmStream(project.Handle, displayName);
					notLicensedException = null;
				}
				catch (ManagedLibraryNotLicensedException ex)
				{
					notLicensedException = ex;
					return;
				}

                // A call that arrives while another is in progress is pushed and later run by the
                // finally below, so only one model is set at a time through this method. The
                // stream read for such a call is closed by the outer finally and read again when
                // the deferred call runs.
                if (_bInProvideLanguageModelForCompiledLibrary)
                {
                    _pendingProvideLanguageModelForCompiledLibrary.Push(new Tuple<IProject, string>(project, displayName));
                    return;
                }

                _bInProvideLanguageModelForCompiledLibrary = true;
                try
                {
                    var sds = APEnvironment.ObjectMgr.GetSharedDataStorage(project.Handle);
                    if (LoadAndSaveOptionsHelper.EnableBackgroundLoading && !loadLMImmediately)
                    {
                        // The reader type depends on whether the project has shared data storage:
                        // the newer encrypted archive reader is used with it and the older one
                        // without it, matching the reader choice in the immediate branch.
                        var rdrType = (sds != null) ? APEnvironment.NewEncryptedBinaryArchiveReaderTypeGuid : APEnvironment.EncryptedBinaryArchiveReaderTypeGuid;
                        var data = new SetLibraryPreCompileContextCompletionData(project);
                        APEnvironment.LanguageModelMgr.EnqueueSetLibraryPreCompileContextFromArchive(lmmStream, rdrType, project.Id, sds, OnSetLibraryPreCompileContextCompletion, data);
                        // Clearing this makes OnApplicationIdle poll again until the primary
                        // project is loaded, and then process the queued pre-compile contexts.
                        _bLibrariesLoaded = false;
                    }
                    else
                    {
                        var reader = (sds != null) ? APEnvironment.CreateNewEncryptedBinaryArchiveReader() : APEnvironment.CreateEncryptedBinaryArchiveReader();
                        reader.Initialize(lmmStream);
					
                        // Passing the shared data storage along needs an IArchiveReader2; the
                        // assert states that the newer reader is one.
                        if (sds != null)
                        {
                            Debug.Assert(reader is IArchiveReader2);
                            APEnvironment.LanguageModelMgr.SetLibraryPreCompileContextFromArchive((IArchiveReader2)reader, project.Id, sds);
                        }
                        else
                            APEnvironment.LanguageModelMgr.SetLibraryPreCompileContextFromArchive(reader, project.Id);

                        // Only the immediate path puts the language model providers here. In the
                        // background path, OnSetLibraryPreCompileContextCompletion and the
                        // post-process handler do the same in slices.
                        ProvideLanguageModelForLanguageModelProviders(project);
                    }
                }
                finally
                {
                    // The flag is cleared before draining, so each deferred call runs normally
                    // instead of being pushed again. Deferred calls use the loadLMImmediately
                    // value of the call that drains them, and their licensing exceptions are
                    // discarded.
                    _bInProvideLanguageModelForCompiledLibrary = false;
                    while (_pendingProvideLanguageModelForCompiledLibrary.Count > 0)
                    {
                        var t = _pendingProvideLanguageModelForCompiledLibrary.Pop();
                        ManagedLibraryNotLicensedException exx;
                        ProvideLanguageModelForCompiledLibrary(t.Item1, t.Item2, loadLMImmediately, out exx);
                    }
                }
			}
			finally
			{
				if (lmmStream != null)
					lmmStream.Close();
			}
		}

		/// <summary>
		/// Finds the password that decrypts a compiled library's language model. A dongle licensing
		/// entry takes precedence over an OEM licensing entry; with neither, null is returned and
		/// the model is read unencrypted. Each failure to obtain a password is wrapped in
		/// ManagedLibraryNotLicensedException, carrying license info for the library's display
		/// name.
		/// </summary>
		private static byte[] GetLicensePassword(int projectHandle, string displayName)
		{
			if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, "__dongle_licensing__"))
			{
                int firmCode, productCode;
                byte[] encryptedPassword;

				using (var memstream = new ChunkedMemoryStream())
				{
					APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, "__dongle_licensing__", memstream);
					memstream.Position = 0;
					var xmldoc = new XmlDocument();
					xmldoc.Load(memstream);

                    // Reads the FirmCode, ProductCode and EncryptedPassword elements of the XML
                    // root. This happens before the try below, so errors in reading these values
                    // propagate as they are rather than as a licensing exception.
                    firmCode = int.Parse(xmldoc.DocumentElement["FirmCode"].InnerText);
                    productCode = int.Parse(xmldoc.DocumentElement["ProductCode"].InnerText);
                    encryptedPassword = Convert.FromBase64String(xmldoc.DocumentElement["EncryptedPassword"].InnerText);
				}

				try
                {
                    // The dongle is looked up by firm and product code and disposed after
                    // decrypting. Any failure in finding it or decrypting is reported as the
                    // library being unlicensed, with both codes in the license info.
                    using (var dongle = PELTELOR.ElreVia.CodeMeter.CodeMeterDongle.FindByProductCode((uint)firmCode, (uint)productCode, false, false))
					{
						return dongle.Decrypt(encryptedPassword);
					}
				}
                catch (Exception ex)
				{
					throw new ManagedLibraryNotLicensedException(
						displayName,
                        new CodeMeterLibraryLicenseInfo(displayName, (uint)firmCode, (uint)productCode, null, null),
						ex);
				}
			}
			else if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, "__oem_licensing__"))
			{
                byte[] encryptedPassword = null;
                var attributes = new Dictionary<string,string>();

				using (var memstream = new ChunkedMemoryStream())
				{
					APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, "__oem_licensing__", memstream);
					memstream.Position = 0;
					var xmldoc = new XmlDocument();
					xmldoc.Load(memstream);

                    // Every child element except EncryptedPassword becomes an attribute passed
                    // unchanged to the license provider. A repeated element name keeps its last
                    // value, and without an EncryptedPassword element null is passed as the
                    // password.
                    foreach (var element in xmldoc.DocumentElement.ChildNodes.OfType<XmlElement>())
                    {
                        if (element.Name == "EncryptedPassword")
                            encryptedPassword = Convert.FromBase64String(element.InnerText);
                        else
                            attributes[element.Name] = element.InnerText;
                    }
				}

                // Without a registered OEM license provider the library counts as unlicensed, with
                // a fixed explanatory inner exception.
                var lp = APEnvironment.OEMLibraryLicenseProviderOrNull;
                if (lp == null)
                    throw new ManagedLibraryNotLicensedException(displayName, new OEMLibraryLicenseInfo(displayName), new ApplicationException(Strings.LibraryLicenseProtectionProviderException2));

                try
                {
                    return lp.DecryptLicensePassword(displayName, encryptedPassword, attributes);
                }
                catch (Exception exc)
                {
                    throw new ManagedLibraryNotLicensedException(displayName, new OEMLibraryLicenseInfo(displayName), exc);
                }
			}
			else
			{
				return null;
			}
		}

        /// <summary>
        /// Completion callback given to EnqueueSetLibraryPreCompileContextFromArchive. It records
        /// on the caller data the GUIDs of all objects in the library project whose type is a
        /// language model provider, so the post-process handler can put their models a few at a
        /// time. Missing data, a missing project or a negative handle make it return without
        /// recording anything.
        /// </summary>
        private void OnSetLibraryPreCompileContextCompletion(object sender, SetLibraryPreCompileContextCompletionEventArgs args)
        {
            if (args == null)
                return;

            var data = args.CallerData as SetLibraryPreCompileContextCompletionData;
            if (data == null || data.Project == null || data.Project.Handle < 0)
                return;

            LList<Guid> ids = new LList<Guid>();

            foreach (var objGuid in APEnvironment.ObjectMgr.GetAllObjects(data.Project.Handle))
            {
                var metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(data.Project.Handle, objGuid);
                Debug.Assert(metaStub != null);
                if (typeof(ILanguageModelProvider).IsAssignableFrom(metaStub.ObjectType))
                    ids.Add(metaStub.ObjectGuid);
            }

            data.SetPendingObjectGuids(ids);
        }

        /// <summary>
        /// Post-processing for a background pre-compile context. Each call puts pending language
        /// model providers until the list is empty or about 0.1 second (1,000,000 ticks of 100 ns)
        /// has passed. On timeout it returns without PostProcessDone, and the work left stays on
        /// the caller data. Handled is signalled in every case through the finally.
        /// </summary>
        private void OnSetLibraryPreCompileContextCompletionPostProcess(object sender, SetLibraryPreCompileContextCompletionPostProcessEventArgs args)
        {
            if (args == null)
                return;

            try
            {
                if (args.ExitImmediately())
                    return;

                var data = args.CallerData as SetLibraryPreCompileContextCompletionData;
                if (data == null || data.Project == null || data.Project.Handle < 0)
                {
                    args.PostProcessDone();
                    return;
                }

                // The budget check runs before each object, so one slow object can overrun the 0.1
                // second once before the call returns.
                var startTicks = DateTime.UtcNow.Ticks;

                do
                {
                    var currentTicks = DateTime.UtcNow.Ticks;
                    if (currentTicks - startTicks > 1000000)
                    {
                        // Records, in ticks, the longest span seen beyond the budget in the static
                        // s_nMaxBlockTime.
                        s_nMaxBlockTime = Math.Max(s_nMaxBlockTime, (currentTicks - startTicks));
                        return;
                    }

                    if (data.HasNextPendingObjectGuid)
                    {
                        var objGuid = data.GetNextPendingObjectGuid();
                        var bMoreObjectsPending = data.HasNextPendingObjectGuid;
                        // Objects deleted since the GUID list was built are skipped. Exceptions
                        // while reading or putting one provider are swallowed, so the rest are
                        // still processed.
                        if (APEnvironment.ObjectMgr.ExistsObject(data.Project.Handle, objGuid))
                        {
                            try
                            {
                                var metaObj = APEnvironment.ObjectMgr.GetObjectToRead(data.Project.Handle, objGuid);
                                Debug.Assert(metaObj != null);
                                if (metaObj.Object is ILanguageModelProvider)
                                {
                                    var lmp = metaObj.Object as ILanguageModelProvider;
                                    Debug.Assert(lmp != null);
                                    // Passes false for every object here;
                                    // ProvideLanguageModelForLanguageModelProviders passes true
                                    // only for the last object of a project.
                                    APEnvironment.LanguageModelMgr.PutLanguageModel(lmp, false);
                                }

                            }
                            catch
                            { }
                        }
                    }

                    // Runs only when the manager marks this as the last context and no GUIDs
                    // remain, so the library managers are updated once at the end, not after each
                    // object.
                    if (args.Last && !data.HasNextPendingObjectGuid)
                    {
                        // Must be done also in this case because otherwise a ResetPreCompileContextUsedByLibraryManager() will not update
                        // the langmod of the LMO-provided PCC.
                        UpdateLanguageModelOfAllLibraryManagers();
                    }

                } while (data.HasNextPendingObjectGuid);

                // Reached only after all pending GUIDs were processed within this call.
                args.PostProcessDone();
            }
            finally
            {
                args.Handled();
            }
        }

		/// <summary>
		/// Immediate counterpart of the background post-processing: puts the model of each language
		/// model provider object in the project. True is passed only for the object whose GUID is
		/// last in the array, so if that object is not a provider, no call receives true.
		/// </summary>
		private void ProvideLanguageModelForLanguageModelProviders(IProject project)
		{
			Guid[] objGuids = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
			Debug.Assert(objGuids != null);

			foreach (Guid objGuid in objGuids)
			{
                bool bLast = (objGuid == objGuids[objGuids.Length - 1]);
				var metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objGuid);
				Debug.Assert(metaStub != null);
				if (typeof(ILanguageModelProvider).IsAssignableFrom(metaStub.ObjectType))
				{
					var metaObj = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, objGuid);
					Debug.Assert(metaObj != null);
					if (metaObj.Object is ILanguageModelProvider)
					{
						var lmp = metaObj.Object as ILanguageModelProvider;
						Debug.Assert(lmp != null);
						APEnvironment.LanguageModelMgr.PutLanguageModel(lmp, bLast);
					}
				}
			}
		}

		public void LoadLibrary(string stPath)
		{
			Exception ex = TryLoadLibrary(stPath);
			if (ex != null)
				throw ex;
		}

		/// <summary>
		/// Subscriptions go through WeakMulticastDelegate.CombineUnique and Remove rather than a
		/// plain delegate field; AfterLoadingAllLibraries below works the same way.
		/// </summary>
		public event PELTELOR.ElreVia.Core.LoadLibrariesEventHandler BeforeLoadingAllLibraries
		{
			add { _ehBeforeLoadingAllLibraries = WeakMulticastDelegate.CombineUnique(_ehBeforeLoadingAllLibraries, value); }
			remove { _ehBeforeLoadingAllLibraries = WeakMulticastDelegate.Remove(_ehBeforeLoadingAllLibraries, value); }
		}

		public event PELTELOR.ElreVia.Core.LoadLibrariesEventHandler AfterLoadingAllLibraries
		{
			add { _ehAfterLoadingAllLibraries = WeakMulticastDelegate.CombineUnique(_ehAfterLoadingAllLibraries, value); }
			remove { _ehAfterLoadingAllLibraries = WeakMulticastDelegate.Remove(_ehAfterLoadingAllLibraries, value); }
		}

		private void RaiseBeforeLoadingAllLibraries(int nProjectHandle)
		{
			// Invoke takes the handler arguments as an object array: this loader as sender, and
			// the handle of the project whose libraries are about to load.
			if (_ehBeforeLoadingAllLibraries != null)
				_ehBeforeLoadingAllLibraries.Invoke(new object[] { this, new LoadLibrariesEventArgs(nProjectHandle) });
		}

		private void RaiseAfterLoadingAllLibraries(int nProjectHandle)
		{
			if (_ehAfterLoadingAllLibraries != null)
				_ehAfterLoadingAllLibraries.Invoke(new object[] { this, new LoadLibrariesEventArgs(nProjectHandle) });
		}
		#endregion
		
		#region Static helper methods
		/// <summary>
		/// Case-insensitive test on the extension only: "a.COMPILED-LIBRARY" and
		/// "b.compiled-library-ge33" count as compiled libraries, "c.library" does not. The file
		/// itself is not opened.
		/// </summary>
		public static bool IsCompiledLibrary(string stPath)
		{
            return String.Equals(Path.GetExtension(stPath), ".compiled-library", StringComparison.OrdinalIgnoreCase)
                || String.Equals(Path.GetExtension(stPath), ".compiled-library-ge33", StringComparison.OrdinalIgnoreCase);
		}
		#endregion

        /// <summary>
        /// Variant taking a converter factory GUID, forwarded to TryLoadLibrary; a returned
        /// exception is rethrown.
        /// </summary>
        public void LoadLibrary(string stPath, Guid converterFactoryGuid)
        {
            Exception ex = TryLoadLibrary(stPath, converterFactoryGuid);
            if (ex != null)
                throw ex;
        }

        #region Loading of all libraries (after switching to a new primary project, or after installing new libraries)
        /// <summary>
        /// Loads every library reachable from the project's library managers inside one undo
        /// compound action, optionally behind a non-abortable progress dialog, and returns the
        /// libraries that could not be loaded. The cycle guard and the result list are created here
        /// and shared by the whole recursion.
        /// </summary>
        private IList<UnavailableLibrary> LoadAllLibraries(ILibraryResolutionContext ctx, int nProjectHandle, bool bShowProgress)
        {
            LDictionary<int, int> processedProjectHandles = new LDictionary<int, int>();
            LList<UnavailableLibrary> unavailableLibraries = new LList<UnavailableLibrary>();

            IProgressCallback progressCallback = null;
            try
            {
                APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle).BeginCompoundAction("");

                if (bShowProgress)
                {
                    progressCallback = APEnvironment.Engine.StartLengthyOperation();
                    Debug.Assert(progressCallback != null);

                    progressCallback.Abortable = false;
                    progressCallback.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SearchingDependencies"), -1, string.Empty);
                    // Walks the dependency graph once, only to size the progress bar: the second
                    // task's length is the number of distinct libraries found, and the names
                    // themselves are not used.
                    string[] deps = GetCachedDependencies(ctx, nProjectHandle);
                    Debug.Assert(deps != null);
                    progressCallback.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LoadingLibraries"), deps.Length, string.Empty);

                    LoadAllLibraries(ctx, nProjectHandle, processedProjectHandles, unavailableLibraries, -1, Guid.Empty, progressCallback);
                }
                else
                {
                    LoadAllLibraries(ctx, nProjectHandle, processedProjectHandles, unavailableLibraries, -1, Guid.Empty, null);
                }
            }
            finally
            {
                // Ended in finally, so the compound action and the progress dialog close even when
                // loading throws.
                APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle).EndCompoundAction();
                if (progressCallback != null)
                    progressCallback.Finish();
            }

            return unavailableLibraries;
        }

        /// <summary>
        /// Work item for GetCachedDependencies: a managed library still to be expanded, together
        /// with the project and library manager that first led to it. Placeholders among its
        /// dependencies are resolved against these.
        /// </summary>
        private class ManagedLibraryDependency
        {
            public readonly IManagedLibrary ManagedLibrary;
            public readonly int RootLibManProjectHandle;
            public readonly Guid RootLibManObjectGuid;
            public ManagedLibraryDependency(IManagedLibrary managedLibrary, int nRootLibManProjectHandle, Guid rootLibManObjectGuid)
            {
                this.ManagedLibrary = managedLibrary;
                RootLibManProjectHandle = nRootLibManProjectHandle;
                RootLibManObjectGuid = rootLibManObjectGuid;
            }
        }

        /// <summary>
        /// Computes the lower-case names or resolutions of all managed libraries reachable from the
        /// project's library managers. The first phase seeds the set from each item: managed items
        /// by their name (or by placeholder resolution when managed items are treated as
        /// placeholders), placeholder items through their resolver. The second phase pops libraries
        /// from a stack and adds each dependency not yet seen, so each library is expanded once;
        /// failures while expanding one library are swallowed.
        /// </summary>
        private static string[] GetCachedDependencies(ILibraryResolutionContext ctx, int nProjectHandle)
        {
            LDictionary<string, IManagedLibrary> processed = new LDictionary<string, IManagedLibrary>();
            LStack<ManagedLibraryDependency> unprocessed = new LStack<ManagedLibraryDependency>();
            var ids = GetAllLibManObjects(nProjectHandle);
            Debug.Assert(ids != null);
            foreach (var id in ids)
            {
                var mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, id);
                Debug.Assert(mo != null);

                var lmo = mo.Object as ILibManObject;
                Debug.Assert(lmo != null);

                var items = lmo.GetAllLibraries(false);
                Debug.Assert(items != null);

                foreach (var item in items)
                {
                    if (item is IManagedLibManItem)
                    {
                        if (Common.TreatManagedLibManItemsAsPlaceholders)
                        {
                            bool bIgnore;
                            string unused;
                            string resolution = Common.ResolvePlaceholderLibrary(ctx, nProjectHandle, id, item.Name, item.Name, false, MappingResolution.TypeGuid, out unused, out bIgnore);
                            if (!String.IsNullOrEmpty(resolution))
                            {
                                IManagedLibraryRepository repos;
                                var ml = ManagedLibraryManager.Singleton.FindLibrary(ctx, resolution, out repos);
                                // Keys are lower-cased, so names that differ only in case count
                                // once. A resolution whose library cannot be found in the
                                // repositories is not recorded.
                                if (!processed.ContainsKey(resolution.ToLowerInvariant()) && ml != null)
                                {
                                    processed[resolution.ToLowerInvariant()] = ml;
                                    unprocessed.Push(new ManagedLibraryDependency(ml, nProjectHandle, id));
                                }
                            }
                        }
                        else if (!processed.ContainsKey(item.Name.ToLowerInvariant()))
                        {
                            IManagedLibrary ml;
                            if (item is IManagedLibManItem2)
                            {
                                ml = ((IManagedLibManItem2)item).GetManagedLibrary(ctx);
                            }
                            else
                            {
                                ml = ((IManagedLibManItem)item).ManagedLibrary;
                            }

                            if (ml != null)
                            {
                                processed[item.Name.ToLowerInvariant()] = ml;
                                unprocessed.Push(new ManagedLibraryDependency(ml, nProjectHandle, id));
                            }
                        }
                    }
                    else if (item is IPlaceholderLibManItem)
                    {
                        Guid resolverGuid;

                        if (!(item is IPlaceholderLibManItem2))
                            resolverGuid = PlaceholderResolution.TypeGuid;
                        else
                            resolverGuid = ((IPlaceholderLibManItem2)item).ResolverGuid;

                        bool bIgnore;
                        string unused;
                        // Substring(1) drops the leading '#' of the placeholder item's name before
                        // resolution, and the item's default resolution is passed as the fallback.
                        string resolution = Common.ResolvePlaceholderLibrary(ctx, nProjectHandle, id, ((ILibManItem)(IPlaceholderLibManItem)item).Name.Substring(1), ((IPlaceholderLibManItem)item).DefaultResolution, true, resolverGuid, out unused, out bIgnore);
                        if (!String.IsNullOrEmpty(resolution))
                        {
                            IManagedLibraryRepository repos;
                            var ml = ManagedLibraryManager.Singleton.FindLibrary(ctx, resolution, out repos);
                            if (!processed.ContainsKey(resolution.ToLowerInvariant()) && ml != null)
                            {
                                processed[resolution.ToLowerInvariant()] = ml;
                                unprocessed.Push(new ManagedLibraryDependency(ml, nProjectHandle, id));
                            }
                        }
                    }
                }
            }

            while (unprocessed.Count > 0)
            {
                try
                {
                    var mlDep = unprocessed.Pop();
                    Debug.Assert(mlDep != null);
                    Debug.Assert(mlDep.ManagedLibrary != null);
                    var depends = mlDep.ManagedLibrary.Dependencies;
                    Debug.Assert(depends != null);
                    foreach (string dependency in depends)
                    {
                        string resolution = dependency;
                        // Dependency strings starting with '#' name placeholders, optionally
                        // followed by '#' and a resolver GUID. For "#Lib#{guid}", LastIndexOf
                        // finds the second '#' at a position above 0, so the GUID part is parsed
                        // and "#Lib" is kept. For "#Lib" the only '#' is at 0, and the default
                        // placeholder resolver is used.
                        if (resolution.StartsWith("#"))
                        {
                            // Placeholder library.
                            Guid resolverGuid = PlaceholderResolution.TypeGuid;

                            int nKnownResolverGuidStartPos = resolution.LastIndexOf('#');
                            if (nKnownResolverGuidStartPos > 0)
                            {
                                var strResolverGuid = resolution.Substring(nKnownResolverGuidStartPos + 1);
                                resolution = resolution.Substring(0, nKnownResolverGuidStartPos);
                                try
                                {
                                    resolverGuid = new Guid(strResolverGuid);
                                }
                                catch
                                {
                                    continue;	// Unknown resolver, must be ignored
                                }
                            }
       
                            // Remove the leading '#' of the placeholder.
                            string unused;
                            bool unused2;
                            // Resolution uses the root project and library manager that led to
                            // this library, not the library's own project; an empty result skips
                            // the dependency.
                            resolution = Common.ResolvePlaceholderLibrary(ctx, mlDep.RootLibManProjectHandle, mlDep.RootLibManObjectGuid, resolution.Substring(1), null, true, resolverGuid, out unused, out unused2);
                        }

                        if (!String.IsNullOrEmpty(resolution) && !processed.ContainsKey(resolution.ToLowerInvariant()))
                        {
                            IManagedLibraryRepository repos;
                            var ml = ManagedLibraryManager.Singleton.FindLibrary(ctx, resolution, out repos);
                            if (ml != null)
                            {
                                processed[resolution.ToLowerInvariant()] = ml;
                                unprocessed.Push(new ManagedLibraryDependency(ml, mlDep.RootLibManProjectHandle, mlDep.RootLibManObjectGuid));
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // Returns the lower-cased keys; LoadAllLibraries uses only their count.
            string[] deps = new string[processed.Count];
            processed.Keys.CopyTo(deps, 0);
            return deps;
        }

        /// <summary>
        /// Unlike GetCachedDependencies, this loads every item that GetAllLibraries(true) returns
        /// for each library manager, and collects the canonical file paths of those that loaded and
        /// have a file reference. Items whose load reports an exception, or throws, are left out,
        /// so the result lists the library files still in use.
        /// </summary>
        private static string[] GetDependencies(ILibraryResolutionContext ctx, int nProjectHandle)
        {
            LDictionary<string, string> processed = new LDictionary<string, string>();
            var ids = GetAllLibManObjects(nProjectHandle);
            Debug.Assert(ids != null);
            foreach (var id in ids)
            {
                var mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, id);
                Debug.Assert(mo != null);
                
                var lmo = mo.Object as ILibManObject;
                Debug.Assert(lmo != null);
                
                var items = lmo.GetAllLibraries(true);
                Debug.Assert(items != null);
                
                foreach (var item in items)
                {
                    try
                    {
                        if (item is ILibManItem4)
                        {
                            Exception x = ((ILibManItem4)item).TryLoad(ctx);
                            if (x != null)
                                continue;
                        }
                        else if (item is ILibManItem2)
                        {
                            Exception x = ((ILibManItem2)item).TryLoad();
                            if (x != null)
                                continue;
                        }
                        else
                        {
                            item.Load();
                        }
                        if (item.FileReference != null)
                        {
                            // The dictionary serves as a set of paths; its values stay null.
                            processed[Common.CanonicalizePath(item.FileReference.GetAbsolutePath(false))] = null;
					    }
                    }
                    catch
                    {}
                }
            }

            var deps = new string[processed.Count];
            processed.Keys.CopyTo(deps, 0);
            return deps;
        }

        /// <summary>
        /// Returns the GUIDs of library manager objects in the project. In a project with the
        /// Library attribute, only managers without a parent object are returned, so managers
        /// nested inside it are not listed. In other projects all managers are returned,
        /// application-level ones included.
        /// </summary>
        private static IList<Guid> GetAllLibManObjects(int nProjectHandle)
        {
            LList<Guid> result = new LList<Guid>();

            Guid[] ids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            Debug.Assert(ids != null);

            var project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            bool bIsLibraryProject = (project != null && project.HasAttribute(ProjectAttributes.Library));

            foreach (var id in ids)
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, id);
                Debug.Assert(stub != null);

                if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                {
                    if (!bIsLibraryProject || (stub.ParentObjectGuid == Guid.Empty))
                        result.Add(id);
                }
            }
            return result;
        }

        /// <summary>
        /// Recursive worker: loads each item of each library manager in the project, then recurses
        /// into the library project that the item opened. Failures of non-optional items are added
        /// to unavailableLibraries together with the project, manager and item that referenced
        /// them; optional items fail silently.
        /// </summary>
        private void LoadAllLibraries(ILibraryResolutionContext ctx, int nProjectHandle, IDictionary<int, int> processedProjectHandles, IList<UnavailableLibrary> unavailableLibraries, int nRootLibManProjectHandle, Guid rootLibManObjectGuid, PELTELOR.ElreVia.Core.IProgressCallback progressCallback)
        {
            Debug.Assert(processedProjectHandles != null);

            // Avoid circular dependencies causing infinite recursion.
            if (processedProjectHandles.ContainsKey(nProjectHandle))
                return;
            processedProjectHandles.Add(nProjectHandle, nProjectHandle);

            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            Debug.Assert(project != null);
            if (progressCallback != null)
                progressCallback.TaskProgress(project.Id);

            var ids = GetAllLibManObjects(nProjectHandle);
            Debug.Assert(ids != null);

            foreach (var id in ids)
            {
                int nRootLMP;
                Guid rootLMO;
                // At the top level, where no root is passed, each manager of the project is its
                // own root, and deeper calls keep the root from their caller. For example, a
                // manager G in project 1 that references a library opened as project 7 makes every
                // item in project 7 record root (1, G).
                if (nRootLibManProjectHandle < 0 || rootLibManObjectGuid == Guid.Empty)
                {
                    nRootLMP = nProjectHandle;
                    rootLMO = id;
                }
                else
                {
                    nRootLMP = nRootLibManProjectHandle;
                    rootLMO = rootLibManObjectGuid;
                }

                var mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, id);
                Debug.Assert(mo != null);

                var lmo = mo.Object as ILibManObject;
                Debug.Assert(lmo != null);

                var items = lmo.GetAllLibraries(false);
                Debug.Assert(items != null);

                foreach (var item in items)
                {
                    bool bOptional = ExtendedLibManItemAttributes.CreateFromItem(item).Optional;

                    try
                    {
                        // The root is written onto the item before the item is loaded.
                        if (item is AbstractLibManItem)
                        {
                            ((AbstractLibManItem)item).RootLibManProjectHandle = nRootLMP;
                            ((AbstractLibManItem)item).RootLibManObjectGuid = rootLMO;
                        }

                        if (item is ILibManItem4)
                        {
                            Exception x = ((ILibManItem4)item).TryLoad(ctx);
                            // An optional item whose TryLoad failed is not recorded, and it still
                            // falls through to the path lookup below.
                            if (x != null && !bOptional)
                            {
                                var unavailableLibrary = new UnavailableLibrary(item.Name, x.Message, nProjectHandle, id, item.Id);
                                unavailableLibraries.Add(unavailableLibrary);
                                continue;
                            }
                        }
                        else if (item is ILibManItem2)
                        {
                            Exception x = ((ILibManItem2)item).TryLoad();
                            if (x != null && !bOptional)
                            {
                                var unavailableLibrary = new UnavailableLibrary(item.Name, x.Message, nProjectHandle, id, item.Id);
                                unavailableLibraries.Add(unavailableLibrary);
                                continue;
                            }
                        }
                        else
                        {
                            item.Load();
                        }

                        // Items that loaded without a file reference end here, without recursion.
                        string pathChildLib = (item.FileReference != null) ? item.FileReference.GetAbsolutePath(false) : null;
                        pathChildLib = Common.CanonicalizePath(pathChildLib);
                        if (pathChildLib == null)
                            continue;

                        // The child's handle is looked up by its canonical path. Any exception
                        // from here on is reported against this item unless the item is optional.
                        int nChildProjHandle = _projectHandles[pathChildLib];

                        LoadAllLibraries(ctx, nChildProjHandle, processedProjectHandles, unavailableLibraries, nRootLMP, rootLMO, progressCallback);
                    }
                    catch (Exception ex)
                    {
                        if (!bOptional)
                        {
                            var unavailableLibrary = new UnavailableLibrary(item.Name, ex.Message, nProjectHandle, id, item.Id);
                            unavailableLibraries.Add(unavailableLibrary);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns one unavailable library into a CouldNotOpenLibraryMessage in the library manager
        /// message category, keeping its project, object and item.
        /// </summary>
        private static void ReportUnavailableLibrary(UnavailableLibrary lib)
        {
            Debug.Assert(lib != null);

            CouldNotOpenLibraryMessage msg = new CouldNotOpenLibraryMessage(lib.Library, lib.Reason, lib.ProjectHandle, lib.ObjectGuid, lib.ItemId);
            APEnvironment.MessageStorage.AddMessage(LibManObjectMessageCategory.Singleton, msg);
        }

        /// <summary>
        /// Closes library projects that are no longer referenced, acting only for the primary
        /// project. Every path in _projectHandles starts as unused, the paths returned by
        /// GetDependencies are marked used, and the rest are unloaded. GetDependencies loads items
        /// as it goes.
        /// </summary>
        private void CloseUnusedLibraryProjects(int nProjectHandle)
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null || primaryProject.Handle != nProjectHandle)
                return;

            var ctx = CreateResolutionContext();

            string[] activeDependencies = GetDependencies(ctx, nProjectHandle);
            Debug.Assert(activeDependencies != null);

            LDictionary<string, bool> allProjects = new LDictionary<string, bool>();
            foreach (var key in _projectHandles.Keys)
                allProjects[key] = false;

            foreach (var dep in activeDependencies)
                allProjects[dep] = true;

            // Iterates the local copy of the keys, so UnloadLibrary can remove entries from
            // _projectHandles during the loop.
            foreach (var key in allProjects.Keys)
            {
                bool bInUse = allProjects[key];
                if (!bInUse)
                    UnloadLibrary(key);
            }
        }

        /// <summary>
        /// Closes the library project at the canonical path and forgets it. It removes the
        /// project's language model, closes the project, detaches and releases the file reference,
        /// and drops the path from the handle, reference, loading and dependency maps. It does
        /// nothing unless the path is in both _projectHandles and _fileReferences.
        /// </summary>
        private void UnloadLibrary(string stPath)
        {
            stPath = Common.CanonicalizePath(stPath);
            Debug.Assert(stPath != null);

            if (!_projectHandles.ContainsKey(stPath) || !_fileReferences.ContainsKey(stPath))
                return;

            int handle = _projectHandles[stPath];
            IFileReference fr = _fileReferences[stPath];

            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(handle);
            if (project != null)
            {
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfProject(project.Id);
                project.Close();
            }
            if (fr != null)
            {
                fr.DataChanged -= new FileReferenceEventHandler(OnFileReferenceDataChanged);
                fr.Release(Guid.Empty);
            }
            _projectHandles.Remove(stPath);
            _fileReferences.Remove(stPath);
            _currentlyLoading.Remove(stPath);
            _dependencies.Remove(stPath);
        }

        /// <summary>
        /// Handler for BeforePrimaryProjectSwitched. Leaving a project releases every file
        /// reference, clears the path-keyed state and stops dongle watching. A new project then
        /// gets all its libraries loaded with progress, unavailable ones reported individually plus
        /// one warning, and a project structure subscription.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null)
            {
                foreach (var fr in _fileReferences.Values)
                {
                    fr.DataChanged -= new FileReferenceEventHandler(OnFileReferenceDataChanged);
                    fr.Release(Guid.Empty);
                }
                _projectHandles.Clear();
                _fileReferences.Clear();
                _autoUpdateTimestamps.Clear();
                _currentlyLoading.Clear();
                _dependencies.Clear();
                Common.DongleWatcher.StopWatchingAll();
            }

            // Reset before loading, so OnApplicationIdle waits for the new project to finish
            // loading.
            _bLibrariesLoaded = false;

            if (newProject == null)
                return;

            RaiseBeforeLoadingAllLibraries(newProject.Handle);

            var ctx = CreateResolutionContext();
            IList<UnavailableLibrary> unavailable = LoadAllLibraries(ctx, newProject.Handle, true);
            // With background loading, the post-process handler updates the library managers'
            // models once the last queued context is done; without it, they are updated here right
            // after loading.
            if (!LoadAndSaveOptionsHelper.EnableBackgroundLoading)
                UpdateLanguageModelOfAllLibraryManagers();

            if (unavailable != null && unavailable.Count > 0)
            {
                foreach (var lib in unavailable)
                    ReportUnavailableLibrary(lib);

                string msg;
                // An OEM customization value replaces the built-in message text. An empty string
                // from either source suppresses the warning, while the individual messages remain.
                if (APEnvironment.Engine.OEMCustomization.HasValue("LibManObject", "OneOrMoreLibrariesFailedToLoadMessage"))
                    msg = APEnvironment.Engine.OEMCustomization.GetStringValue("LibManObject", "OneOrMoreLibrariesFailedToLoadMessage");
                else
                    msg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OneOrMoreLibrariesFailedToLoad");

                if (!string.IsNullOrEmpty(msg))
                    APEnvironment.MessageService.Warning(msg, "OneOrMoreLibrariesFailedToLoad");
            }

            RaiseAfterLoadingAllLibraries(newProject.Handle);

            var ps = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
            // Subscribed on each switch to the new project's structure, so a change to any library
            // manager there re-evaluates which library projects are used.
            ps.Changed += new EventHandler<PSChangedEventArgs>(OnProjectStructureChanged);
        }

        /// <summary>
        /// Reacts only to the first change that touches a library manager in each notification,
        /// because one CloseUnusedLibraryProjects call covers the whole project.
        /// </summary>
        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            foreach (var change in e.Changes)
            {
                if (change.AffectedNode != null && typeof(ILibManObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                {
                    CloseUnusedLibraryProjects(change.AffectedNode.ProjectHandle);
                    break;
                }
            }
        }

        /// <summary>
        /// The removal and modification handlers apply the same rule: a change to any library
        /// manager re-evaluates which library projects are still used.
        /// </summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (e.MetaObject.Object is ILibManObject)
                CloseUnusedLibraryProjects(e.MetaObject.ProjectHandle);
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            var metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            Debug.Assert(metaStub != null);
            if (typeof(ILibManObject).IsAssignableFrom(metaStub.ObjectType))
                CloseUnusedLibraryProjects(e.ProjectHandle);
        }

        /// <summary>
        /// Runs on each UI idle. It first raises pending LibrarySetChanged events, dropping those
        /// whose project is closed and merging the rest per project and application. Then, with
        /// background loading enabled and libraries not yet marked loaded, it waits until the
        /// object manager reports the primary project fully loaded and processes the queued
        /// pre-compile contexts once.
        /// </summary>
        private void OnApplicationIdle(object sender, System.EventArgs e)
        {
            // Fire pending LibrarySetChanged events.
            if (_pendingLibrarySetChangeEvents.Count != 0)
            {
                var args = new LibSetChangeEventMerger();
                while (_pendingLibrarySetChangeEvents.Count != 0)
                {
                    var evArgs = _pendingLibrarySetChangeEvents.Dequeue();
                    if (APEnvironment.Engine.Projects.GetProjectByHandle(evArgs.ProjectHandle) != null)
                        args.Add(evArgs);
                }

                foreach (var evArgs in args.GetMergedArgs())
                    OnLibrarySetChanged(evArgs);
            }

            // Is something left to do?
            if (_bLibrariesLoaded)
                return;

            if (!LoadAndSaveOptionsHelper.EnableBackgroundLoading)
                return;

            // Check if the primary project has finished loading and proceed asynch. loading.
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return;

            int nCountLoaded;
            if (APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, out nCountLoaded))
            {
                _bLibrariesLoaded = true;
                APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(false);
            }
        }

        /// <summary>
        /// A change to a library's file is handled like a repository install, with the open
        /// project's Id as the display name; files without an open project are ignored.
        /// </summary>
        private void OnFileReferenceDataChanged(object sender, FileReferenceEventArgs e)
        {
            string path = e.FileReference.GetAbsolutePath(false);
            int projHandle = GetProjectHandle(path);
            IProject project = (projHandle != -1) ? APEnvironment.Engine.Projects.GetProjectByHandle(projHandle) : null;
            if (project != null)
                HandleRepositoryChange(path, project.Id);
        }

        /// <summary>
        /// After the language model manager clears everything, each project with the
        /// CompiledLibrary attribute has its model provided again in background mode
        /// (loadLMImmediately false), and licensing failures are ignored. Progress advances once
        /// per project in the engine's list.
        /// </summary>
        private void OnAfterClearAll(object sender, EventArgs e)
        {
            _bLibrariesLoaded = false;

            // Handle compiled libraries
            IProgressCallback progressCallback = null;
            try
            {
                progressCallback = APEnvironment.Engine.StartLengthyOperation();
                progressCallback.Abortable = false;
                progressCallback.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProvidingLanguageModelForCompiledLibrariesTask"),
                                          APEnvironment.Engine.Projects.Projects.Length,
                                          APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProvidingLanguageModelForCompiledLibrariesUnit"));
                foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                {
                    progressCallback.TaskProgress(project.Id);
                    if (project.HasAttribute(ProjectAttributes.CompiledLibrary))
                    {
                        ManagedLibraryNotLicensedException notLicensedException;
                        ProvideLanguageModelForCompiledLibrary(project, project.Id, false, out notLicensedException);
                    }
                }
            }
            finally
            {
                if (progressCallback != null)
                    progressCallback.Finish();
            }
       }

        /// <summary>
        /// A compiler version change re-evaluates the libraries used by the primary project and
        /// restarts the idle handler's wait for background loading.
        /// </summary>
        private void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
                CloseUnusedLibraryProjects(project.Handle);
            _bLibrariesLoaded = false;
        }
        #endregion // Loading of all libraries at project startup

        #region ILibraryLoader2 Members

        /// <summary>
        /// System libraries are added through the general LoadLibrary with the system flag set;
        /// this overload reaches the five-argument form with link-all content off.
        /// </summary>
        public void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid)
        {
            LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, true);
        }

        #endregion

        #region ILibraryLoader3 Members

        public void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bLinkAll)
        {
            LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, true, bLinkAll);
        }

        #endregion

        #region ILibraryLoader4 Members

        /// <summary>
        /// Loads the specified library into the content of the specified application.
        /// </summary>
        /// <param name="stDisplayName">The display name of the library to be loaded.</param>
        /// <param name="nProjectHandle">The handle of the project that contains the specified application.</param>
        /// <param name="applicationObjectGuid">The GUID of the object for which the library is to be loaded. This should usually
        /// be an implementation of IApplicationObject. If Guid.Empty is specified, the library is loaded into the top level library manager,
        /// which is located immediately beneath the root of the project structure.</param>
        /// <param name="bSystemLibrary">Whether to mark this library entry as system library.</param>
        public void LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary)
        {
            LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, bSystemLibrary, false);
        }

        /// <summary>
        /// Unloads the specified library from the content of the specified application.
        /// </summary>
        /// <param name="stDisplayName">The display name of the library to be unloaded.</param>
        /// <param name="nProjectHandle">The handle of the project that contains the specified application.</param>
        /// <param name="applicationObjectGuid">The GUID of the application for which the library was loaded. If Guid.Empty is specified,
        /// the library is assumed to have been loaded into the top level library manager, which is located immediately beneath the root of the project structure.</param>
        public void UnloadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid)
        {
            // Guid.Empty selects the project's top-level library manager; otherwise it is the
            // library manager directly under the given application. Without one there is nothing
            // to remove.
            Guid lmo = applicationObjectGuid == Guid.Empty ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
            if (lmo == Guid.Empty)
                return;

            // Matches by display name ignoring case, and removes the entry whether or not it is
            // flagged as a system library.
            ILibManItem item = FindLibraryInLibMan(nProjectHandle, lmo, stDisplayName);
            if (item == null)
                return;

            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, lmo);
                Debug.Assert(mo != null);

                ILibManObject libMan = mo.Object as ILibManObject;
                Debug.Assert(libMan != null);

                libMan.Remove(item);
            }
            finally
            {
                // SetObject runs in finally, so the object obtained for modification is handed
                // back even if Remove throws.
                if (mo != null)
                    APEnvironment.ObjectMgr.SetObject(mo, true, null);
            }
        }
        #endregion

        #region ILibraryLoader5 Members

        /// <summary>
        /// Returns the first direct child of the application whose type is a library manager, or
        /// Guid.Empty; deeper descendants are not searched.
        /// </summary>
        private static Guid GetApplicationLibMan(int nProjectHandle, Guid applicationObjectGuid)
        {
            // Find the project that contains the application.
            IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationObjectGuid);
            Debug.Assert(appStub != null);

            // Find the library manager object that is associated with the project.
            Guid[] subObjectGuids = appStub.SubObjectGuids;
            Debug.Assert(subObjectGuids != null);

            foreach (var subObjectGuid in subObjectGuids)
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjectGuid);
                Debug.Assert(stub != null);
                if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                    return subObjectGuid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Scans all objects and returns the first library manager with no parent, or Guid.Empty;
        /// if there are several, the order of GetAllObjects decides.
        /// </summary>
        private static Guid GetTopLevelLibMan(int nProjectHandle)
        {
            // Find the library manager object that is associated with the project.
            Guid[] ids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            Debug.Assert(ids != null);

            foreach (var id in ids)
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, id);
                Debug.Assert(stub != null);
                if (stub.ParentObjectGuid == Guid.Empty && typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                    return id;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Searches the manager's items from GetAllLibraries(false) and compares names ordinally
        /// ignoring case, so "Lib, 1.0 (Vendor)" matches "lib, 1.0 (vendor)"; the first match wins.
        /// </summary>
        private static ILibManItem FindLibraryInLibMan(int nProjectHandle, Guid libManObjectGuid, string stDisplayName)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, libManObjectGuid);
            Debug.Assert(mo != null);

            ILibManObject libManObj = mo.Object as ILibManObject;
            Debug.Assert(libManObj != null);

            ILibManItem[] libs = libManObj.GetAllLibraries(false);
            Debug.Assert(libs != null);

            foreach (var item in libs)
            {
                if (String.Compare(item.Name, stDisplayName, StringComparison.OrdinalIgnoreCase) == 0)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Install and uninstall notifications both go through HandleRepositoryChange, which
        /// reloads the file only when a library with the same name and company is currently open.
        /// </summary>
        internal void HandleInstalled(ReliableRepositoryEventArgs e)
        {
            HandleRepositoryChange(e.Path, e.DisplayName);
        }

        internal void HandleUninstalled(ReliableRepositoryEventArgs e)
        {
            HandleRepositoryChange(e.Path, e.DisplayName);
        }

        /// <summary>
        /// When a dongle changes, every library manager item whose library needs a license with the
        /// same firm and product code raises ContentChanged. Every matching compiled library
        /// project has its language model removed and provided again. Progress counts items plus
        /// projects.
        /// </summary>
        internal void HandleDongleChanged(DongleWatcherEventArgs e)
        {
            IProgressCallback progressCallback = null;
            try
            {
                var ctx = CreateResolutionContext();

                ICollection<ILibManItem> libManItems;
                ICollection<IProject> projects;
                CollectLicensedLibraries(ctx, e.FirmCode, e.ProductCode, out libManItems, out projects);

                progressCallback = APEnvironment.Engine.StartLengthyOperation();
                progressCallback.Abortable = false;
                progressCallback.NextTask(Strings.LoadingLibraries, libManItems.Count + projects.Count, string.Empty);

                foreach (var item in libManItems)
                {
                    progressCallback.TaskProgress(item.ToString());
                    if (item is AbstractLibManItem)
                        ((AbstractLibManItem)item).RaiseContentChanged();
                }
                foreach (var project in projects)
                {
                    // Only projects whose path has a compiled-library extension get their model
                    // rebuilt; other matched projects are left as they are.
                    if (IsCompiledLibrary(project.Path))
                    {
                        progressCallback.TaskProgress(project.Id);
                        APEnvironment.LanguageModelMgr.RemoveLanguageModelOfProject(project.Id);
                        ManagedLibraryNotLicensedException notLicensedException;
                        ProvideLanguageModelForCompiledLibrary(project, project.Id, false, out notLicensedException);
                    }
                }

            }
            finally
            {
                if (progressCallback != null)
                    progressCallback.Finish();
            }
        }
        #endregion

        #region ILibraryLoader6 Members

        /// <summary>
        /// After a successful reload, the models of all library managers are refreshed, compiled
        /// libraries included, unused library projects of the primary project are closed, and items
        /// pointing at the file raise ContentChanged.
        /// </summary>
        private void HandleRepositoryChange(string path, string displayName)
        {
            if (ReloadLibraryIfNecessary(path, displayName))
            {
                UpdateLanguageModelOfAllLibraryManagers(true);
                var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (primaryProject != null)
                    CloseUnusedLibraryProjects(primaryProject.Handle);
                RaiseContentChangedEventsIfNecessary(path);
            }
        }

        /// <summary>
        /// Returns true only when a library was actually reloaded. The file must lie under a
        /// repository root, its display name must parse, a library with the same name and company
        /// (any version) must be open, and its write time must differ from the last one handled;
        /// otherwise it returns false.
        /// </summary>
        private bool ReloadLibraryIfNecessary(string path, string displayName)
        {
            path = Common.CanonicalizePath(path);
            Debug.Assert(path != null);

            // Prefix comparison, ignoring case, against the root folder of each repository.
            bool pathInRepository = ((IManagedLibraryManager)APEnvironment.ManagedLibraryMgr).GetAllRepositories()
                .Select(repos => repos.RootFolder)
                .Any(root => path.StartsWith(root, StringComparison.OrdinalIgnoreCase));
            if (!pathInRepository)
                return false;

            // See if the changed library didn't, until now, belong to any project.
            // This could be the case if the library was new, and the user hasn't
            // used it before. In that case, we don't have to reload it.
            bool previouslyLoaded = false;
            string installedName, installedCompany;
            AbstractVersion installedVersion;
            if (!Common.ParseDisplayName(displayName, out installedName, out installedVersion, out installedCompany))
                return false;

            foreach (var projectHandle in _projectHandles.Values)
            {
                var project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
                if (project == null)
                    continue;

                string openName, openCompany;
                AbstractVersion openVersion;
                if (!Common.ParseDisplayName(project.Id, out openName, out openVersion, out openCompany))
                    continue;
                // The version is ignored: installing "Lib, 2.0 (Vendor)" while "Lib, 1.0 (Vendor)"
                // is open counts as previously loaded.
                if (String.Equals(installedName, openName, StringComparison.OrdinalIgnoreCase)
                    && String.Equals(installedCompany, openCompany, StringComparison.OrdinalIgnoreCase))
                {
                    previouslyLoaded = true;
                    break;
                }
            }
            if (!previouslyLoaded)
                return false;

            // Many applications like to touch the file once and write it several times in a row.
            // We use the file modification time to find out whether it's the first write operation.
            DateTime writeTime = System.IO.File.GetLastWriteTime(path);
            DateTime oldWriteTime;
            if (_autoUpdateTimestamps.TryGetValue(path, out oldWriteTime) && oldWriteTime == writeTime)
                return false;

            // The timestamp is stored before the reload is attempted, so a failed attempt is not
            // retried for the same write time.
            _autoUpdateTimestamps[path] = writeTime;

            try
            {
                // The old project is unloaded even if the file has since been deleted; in that
                // case nothing is loaded again and true is returned.
                UnloadLibrary(path);
                if (System.IO.File.Exists(path))
                {
                    // Sometimes, a library is still locked by Windows although we don't use it anymore.
                    // Therefore, we try while crossing our fingers.
                    DateTime tryStart = DateTime.UtcNow;
                    // Retries until a load succeeds; after 5 seconds (50,000,000 ticks) the next
                    // failure is rethrown and becomes the warning below. Application.DoEvents
                    // between attempts keeps the UI responsive while waiting.
                    while (true)
                    {
                        DateTime currentTime = DateTime.UtcNow;
                        bool bStillTryLoad = true;
                        if (currentTime.Ticks - tryStart.Ticks >= 50000000)
                        {
                            // Spend a maximum of five seconds on trying.
                            bStillTryLoad = false;
                        }

                        try
                        {
                            ManagedLibrary ml = new ManagedLibrary(path);
                            // Passes a null project Id and deferred language model loading; the
                            // library managers' models are updated right afterwards.
                            LoadLibrary(ml, path, null, false);
                            UpdateLanguageModelOfAllLibraryManagers(true);
                            LibraryReloadedMessage mes = new LibraryReloadedMessage(ml.DisplayName);
                            APEnvironment.MessageStorage.AddMessage(LibManObjectMessageCategory.Singleton, mes);
                            break; // everything ok. the library was loaded
                        }
                        catch
                        {
                            if (!bStillTryLoad)
                                throw;
                        }

                        // Still failed to load the library. Try again.
                        Application.DoEvents();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the rethrown last load attempt, is shown as a warning and
                // reported as no reload.
                APEnvironment.MessageService.Warning(ex.Message, "ReloadLibraryError", ex);
                return false;
            }

            return true;
        }

        private void UpdateLanguageModelOfAllLibraryManagers()
        {
            UpdateLanguageModelOfAllLibraryManagers(false);
        }

        /// <summary>
        /// Updates the models of all library managers in projects with the ProvidesLanguageModel
        /// attribute or, when the flag is set, in every open project.
        /// </summary>
        private void UpdateLanguageModelOfAllLibraryManagers(bool bIncludingCompiledLibries)
        {
            foreach (var project in APEnvironment.Engine.Projects.Projects)
            {
                if (project.HasAttribute(ProjectAttributes.ProvidesLanguageModel) || bIncludingCompiledLibries)
                {
                    UpdateLanguageModelOfAllLibraryManagers(project.Handle, bIncludingCompiledLibries);
                }
            }
        }

        private void UpdateLanguageModelOfAllLibraryManagers(int nProjectHandle, bool bIncludingCompiledLibries)
        {
            var ids = GetAllLibManObjects(nProjectHandle);
            Debug.Assert(ids != null);

            foreach (var id in ids)
            {
                if (bIncludingCompiledLibries && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                {
                    var metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, id);
                    Debug.Assert(metaStub != null);
                    if (typeof(ILanguageModelProvider).IsAssignableFrom(metaStub.ObjectType))
                    {
                        var metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, id);
                        Debug.Assert(metaObj != null);
                        if (metaObj.Object is ILanguageModelProvider)
                        {
                            var lmp = metaObj.Object as ILanguageModelProvider;
                            Debug.Assert(lmp != null);
                            APEnvironment.LanguageModelMgr.PutLanguageModel(lmp, true);
                        }
                    }
                }
                else
                    APEnvironment.Engine.UpdateLanguageModel(nProjectHandle, id);
            }
        }

        /// <summary>
        /// Raises ContentChanged on every AbstractLibManItem in any project whose Path equals the
        /// changed path ignoring case; items are gathered with GetAllLibraries(true).
        /// </summary>
        private void RaiseContentChangedEventsIfNecessary(string path)
        {
            foreach (var project in APEnvironment.Engine.Projects.Projects)
            {
                var ids = GetAllLibManObjects(project.Handle);
                Debug.Assert(ids != null);

                foreach (var id in ids)
                {
                    var mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, id);
                    Debug.Assert(mo != null);
                    var lmo = mo.Object as ILibManObject;
                    if (lmo != null)
                    {
                        var items = lmo.GetAllLibraries(true);
                        Debug.Assert(items!=null);
                        foreach (var item in items)
                        {
                            AbstractLibManItem mli = item as AbstractLibManItem;
                            if (mli != null && string.Equals(mli.Path, path, StringComparison.OrdinalIgnoreCase))
                                mli.RaiseContentChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the items whose resolved managed library requires a license with the given firm
        /// and product code, looking at managed items and at the effective resolution of
        /// placeholders. The project of such a library is found by matching its display name
        /// against project Ids ignoring case, and it is collected once per handle.
        /// </summary>
        private void CollectLicensedLibraries(ILibraryResolutionContext ctx, uint firmCode, uint productCode, out ICollection<ILibManItem> libManItems, out ICollection<IProject> projects)
        {
            LList<ILibManItem> licLibManItems = new LList<ILibManItem>();
            LDictionary<int, IProject> licLibManProjects = new LDictionary<int, IProject>();
            LDictionary<string, IProject> allProjects = new LDictionary<string, IProject>(StringComparer.InvariantCultureIgnoreCase);
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                allProjects[project.Id] = project;

            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                var ids = GetAllLibManObjects(project.Handle);
                Debug.Assert(ids != null);

                foreach (var id in ids)
                {
                    var mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, id);
                    Debug.Assert(mo != null);

                    var lmo = mo.Object as ILibManObject;
                    if (lmo != null)
                    {
                        var items = lmo.GetAllLibraries(true);
                        Debug.Assert(items != null);

                        foreach (var item in items)
                        {
                            IManagedLibrary ml;

                            if (item is IManagedLibManItem2)
                                ml = ((IManagedLibManItem2)item).GetManagedLibrary(ctx);
                            else if (item is IManagedLibManItem)
                                ml = ((IManagedLibManItem)item).ManagedLibrary;
                            else if (item is IPlaceholderLibManItem)
                                ml = ((IPlaceholderLibManItem)item).EffectiveResolution;
                            else
                                ml = null;

                            // Only IManagedLibrary5 exposes the required license info, and only
                            // dongle-based license info is compared.
                            ICodeMeterLibraryLicenseInfo licInfo = (ml is IManagedLibrary5) ? ((IManagedLibrary5)ml).RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo : null;
                            if (licInfo != null && firmCode == licInfo.FirmCode && productCode == licInfo.ProductCode)
                            {
                                licLibManItems.Add(item);

                                IProject licProject;
                                allProjects.TryGetValue(ml.DisplayName, out licProject);
                                if (licProject != null)
                                    licLibManProjects[licProject.Handle] = licProject;
                            }
                        }
                    }
                }
            }
            libManItems = licLibManItems;
            projects = licLibManProjects.Values;
        }
        #endregion

		#region ILibraryLoader7 Members

		/// <summary>
		/// Splits a display name into title, version and company. Null input returns false with all
		/// outputs null. Any exception from parsing, or from formatting the version, returns false,
		/// possibly with title and company already set.
		/// </summary>
		public bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany)
		{
			stTitle = null;
			stVersion = null;
			stCompany = null;

			if (stDisplayName == null)
			{
				return false;
			}
			
			try
			{
				AbstractVersion objVersion;
				bool bResult = Common.ParseDisplayName(stDisplayName, out stTitle, out objVersion, out stCompany);
				
				stVersion = objVersion.ToString();
				return bResult;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Defaults to direct entries, without resolution.
		/// </summary>
		public string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany)
		{
			return GetReferencedLibraries(nProjectHandle, applicationObjectGuid, stTitle, stCompany, false, false);
		}

		/// <summary>
		/// Lists the library names of one library manager whose title and company match the
		/// filters. A null filter accepts any value; other filters must match exactly and
		/// case-sensitively. Managed items give their item name, or the resolved library's display
		/// name when resolution is requested. Placeholders appear only with resolution and only
		/// when resolved, and other item kinds are never listed.
		/// </summary>
		public string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution)
		{
			LList<string> result = new LList<string>();
			var ctx = CreateResolutionContext();

			Guid lmo = applicationObjectGuid == Guid.Empty ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
			if (lmo != Guid.Empty)
			{
				var libMan = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, lmo).Object as ILibManObject;
				ILibManItem[] libs = (libMan != null) ? libMan.GetAllLibraries(bRecursive) : null;
				if (libs != null)
				{
					foreach (var item in libs)
					{
						string strLibName = null;
						var managedItem = item as IManagedLibManItem;
						if (managedItem != null)
						{
							strLibName = item.Name;

							IManagedLibrary ml;
							if (managedItem is IManagedLibManItem2)
								ml = ((IManagedLibManItem2)managedItem).GetManagedLibrary(ctx);
							else
								ml = managedItem.ManagedLibrary;

							if (bDoResolution && ml != null)
								strLibName = ml.DisplayName;
						}
						else if (bDoResolution && item is IPlaceholderLibManItem)
						{
							var resolution = ((IPlaceholderLibManItem)item).EffectiveResolution;
							strLibName = (resolution != null) ? resolution.DisplayName : null;
						}

						if (strLibName != null)
						{
							string title, company;
							AbstractVersion version;
							Common.ParseDisplayName(strLibName, out title, out version, out company);
							if ((stTitle == null || title == stTitle) && (stCompany == null || company == stCompany))
								result.Add(strLibName);
						}
					}
				}
			}

			return result.ToArray();
		}
		
        #endregion

        #region ILibraryLoader8 Members

        /// <summary>
        /// Replaces one library entry by another in the application's or top-level library manager,
        /// creating the manager when it is missing. The new entry inherits the system library flag
        /// of the entry it replaces, defaulting to true when none existed. Declining the prompt
        /// returns false before any entry is touched; otherwise the result is true.
        /// </summary>
        public bool ReplaceLibrary(int nProjectHandle, Guid applicationObjectGuid, string stDisplayNameExisting, string stDisplayNameNew, bool bPromptUser)
        {
            Guid lmo = applicationObjectGuid == Guid.Empty ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);

            if (lmo == Guid.Empty)
            {
                var newLibMan = new LibManObject();
                lmo = APEnvironment.ObjectMgr.AddObject(nProjectHandle, applicationObjectGuid, Guid.NewGuid(), newLibMan, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManObjectName"), -1);
            }

            ILibManItem itemExisting = FindLibraryInLibMan(nProjectHandle, lmo, stDisplayNameExisting);

            bool bSystemLibrary = true;
            if (itemExisting != null)
            {
                if (bPromptUser)
                {
                    string strPromptUser = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PromptReplaceLibrary");
                    // The top-level manager has no application name, so a fixed text is shown in
                    // its place.
                    string appName = applicationObjectGuid == Guid.Empty ? "n.a." : APEnvironment.ObjectMgr.GetFullName(nProjectHandle, applicationObjectGuid);
                    string strPromptUserFilled = string.Format(strPromptUser, stDisplayNameExisting, stDisplayNameNew, appName);
                    if (APEnvironment.MessageService.Prompt(strPromptUserFilled, PromptChoice.YesNo, PromptResult.Yes, "PromptReplaceLibrary", stDisplayNameExisting, stDisplayNameNew, appName) == PromptResult.No)
                        return false;
                }

                bSystemLibrary = itemExisting.SystemLibrary;
                UnloadSystemLibrary(stDisplayNameExisting, nProjectHandle, applicationObjectGuid);
            }

            LoadLibrary(stDisplayNameNew, nProjectHandle, applicationObjectGuid, bSystemLibrary);
            return true;
        }

        #endregion

        #region ILibraryLoader Members


        /// <summary>
        /// Adds a managed library entry, creating the library manager under the application (or the
        /// project root) when none exists. A new entry requires the library to be found in the
        /// repositories, else ManagedLibraryNotInstalledException is thrown. Managers implementing
        /// ILibManObject2 create the item from the display name, others from the found library. An
        /// existing entry only has LinkAllContent updated, and only when it differs.
        /// </summary>
        public void LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary, bool bLinkAllContent)
        {
            Guid lmo = applicationObjectGuid == Guid.Empty ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);

            if (lmo == Guid.Empty)
            {
                var newLibMan = new LibManObject();
                // The new manager is added with a fresh GUID under applicationObjectGuid, which is
                // Guid.Empty for the project root.
                lmo = APEnvironment.ObjectMgr.AddObject(nProjectHandle, applicationObjectGuid, Guid.NewGuid(), newLibMan, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManObjectName"), -1);
            }

            ILibManItem item = FindLibraryInLibMan(nProjectHandle, lmo, stDisplayName);
            IMetaObject mo = null;
            if (item == null)
            {
				IManagedLibraryRepository repos;
				var ml = ManagedLibraryManager.Singleton.FindLibrary(stDisplayName, out repos);
				if (ml == null)
				{
                	throw new ManagedLibraryNotInstalledException(stDisplayName);
				}
                
                try
                {
                    mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, lmo);
                    Debug.Assert(mo != null);

                    var lib = mo.Object as ILibManObject;
                    Debug.Assert(lib != null);

                    if (lib is ILibManObject2)
                        item = ((ILibManObject2)lib).CreateManagedLibManItem(stDisplayName, -1);
                    else
                        item = lib.CreateManagedLibManItem(ml);
					// The new item gets the system and link-all flags before it is added; items
					// not derived from AbstractLibManItem keep their defaults.
					if (item is AbstractLibManItem)
					{
						((AbstractLibManItem)item).SystemLibrary = bSystemLibrary;
						((AbstractLibManItem)item).LinkAllContent = bLinkAllContent;
					}
                    lib.Add(item);
                }
                finally
                {
                    if (mo != null)
                        APEnvironment.ObjectMgr.SetObject(mo, true, null);
                }
            }
			else if (item is AbstractLibManItem && bLinkAllContent != ((AbstractLibManItem)item).LinkAllContent)
			{
                try
                {
                    mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, lmo);
                    Debug.Assert(mo != null);

                    var lib = mo.Object as ILibManObject;
                    Debug.Assert(lib != null);

                    // The item found earlier came from the object obtained for reading, so the
                    // same item is looked up by Id in the object obtained for modification before
                    // it is changed.
                    ILibManItem modifiableItem = lib.Find(item.Id);
                    ((AbstractLibManItem)modifiableItem).LinkAllContent = bLinkAllContent;
                }
                finally
                {
                    if (mo != null)
                        APEnvironment.ObjectMgr.SetObject(mo, true, null);
                }
			}
		}

		#endregion

        #region ILibraryLoader10 members

        public string LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary)
        {
			return LoadPlaceholderLibrary(
				stPlaceholderName,
				stDefaultResolution,
				nProjectHandle,
				applicationObjectGuid,
				resolverGuid,
				bSystemLibrary,
				false);
        }

        #endregion

		#region ILibraryLoader11 members

		/// <summary>
		/// Ensures that a placeholder entry exists for the given name and resolver, and returns the
		/// display name it resolves to, or null when it does not resolve. An existing entry is
		/// loaded to refresh its attributes but never changed. A new entry requires ILibManObject3,
		/// and also IPlaceholderLibManItem2 or IExtendedLibManItemAttributes2 when a resolver GUID
		/// or the system flag is requested; otherwise NotSupportedException is thrown.
		/// </summary>
		public string LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary, bool bLinkAll)
		{
            Guid lmo = applicationObjectGuid == Guid.Empty ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);

            if (lmo == Guid.Empty)
            {
                var newLibMan = new LibManObject();
                lmo = APEnvironment.ObjectMgr.AddObject(nProjectHandle, applicationObjectGuid, Guid.NewGuid(), newLibMan, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManObjectName"), -1);
            }

            IPlaceholderLibManItem item = FindPlaceholderLibraryInLibMan(nProjectHandle, lmo, stPlaceholderName, resolverGuid);
			if (item != null)
			{
				//Called to retrieve attributes like 'LinkAll' from existing library entry
				if(item is AbstractLibManItem)
					((AbstractLibManItem)item).TryLoad();
				else
				{
					try
					{
						((ILibManItem)item).Load();
					}
					catch
					{}
				}
			}
            // An existing but unresolved entry skips the creation branch and returns null.
            if ((item != null) && (item.EffectiveResolution != null))
                return item.EffectiveResolution.DisplayName;

            IMetaObject mo = null;
            if (item == null)
            {
                try
                {
			        mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, lmo);
			        Debug.Assert(mo != null);

			        // The manager is opened for modification before the interface check, so the
			        // finally hands it back even when NotSupportedException is thrown.
			        var lmoo = mo.Object as ILibManObject3;
                    if (lmoo == null)
                        throw new NotSupportedException("This method requires ILibManObject3.");
                    item = lmoo.CreatePlaceholderLibManItem(stPlaceholderName, stDefaultResolution, -1) as IPlaceholderLibManItem;
                    if (item != null)
                    {
                        if (item is IPlaceholderLibManItem2)
                            ((IPlaceholderLibManItem2)item).ResolverGuid = resolverGuid;
                        else if (resolverGuid != Guid.Empty)
                            throw new NotSupportedException("Specifying a resolver GUID requires at least IPlaceholderLibManItem2.");

						if (item is IExtendedLibManItemAttributes2)
							((IExtendedLibManItemAttributes2)item).SystemLibrary = bSystemLibrary;
						else if (bSystemLibrary)
							throw new NotSupportedException("Adding a placeholder as system library requires at least IPlaceholderLibManItem2.");

                        item.DefaultResolution = stDefaultResolution;
                        lmoo.Add(item);
						// LinkAllContent is set after TryLoad, and items not derived from
						// AbstractLibManItem do not get the flag.
						if (item is AbstractLibManItem)
						{
							((AbstractLibManItem)item).TryLoad();
							((AbstractLibManItem)item).LinkAllContent = bLinkAll;
						}
						else
						{
							try
							{
								item.Load();
							}
							catch
							{}
						}
                        return (item.EffectiveResolution != null) ? item.EffectiveResolution.DisplayName : null;
                    }
                }
                finally
                {
                    if (mo != null)
                        APEnvironment.ObjectMgr.SetObject(mo, true, null);
                }
            }

			return null;
		}

		public string LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid)
		{
			return LoadPlaceholderLibrary(
				stPlaceholderName,
				stDefaultResolution,
				nProjectHandle,
				applicationObjectGuid,
				resolverGuid,
				true,
				false);
		}

        /// <summary>
        /// Removes the placeholder entry matched by FindPlaceholderLibraryInLibMan; it does nothing
        /// when the manager or the entry is missing.
        /// </summary>
        public void UnloadSystemPlaceholderLibrary(string stPlaceholderName, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid)
        {
            Guid lmo = applicationObjectGuid == Guid.Empty ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
            if (lmo == Guid.Empty)
                return;

            ILibManItem item = FindPlaceholderLibraryInLibMan(nProjectHandle, lmo, stPlaceholderName, resolverGuid);
            if (item == null)
                return;

            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, lmo);
                Debug.Assert(mo != null);

                ILibManObject libMan = mo.Object as ILibManObject;
                Debug.Assert(libMan != null);

                libMan.Remove(item);
            }
            finally
            {
                if (mo != null)
                    APEnvironment.ObjectMgr.SetObject(mo, true, null);
            }
        }

        /// <summary>
        /// Resolves every entry of one library manager, reloads any editor views open on it, and
        /// closes library projects no longer in use. The array returned by GetAllLibraries(true) is
        /// not used.
        /// </summary>
        public void ResolveAllLibraries(int nProjectHandle, Guid applicationObjectGuid)
        {
            Guid lmo = applicationObjectGuid == Guid.Empty ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
            if (lmo != Guid.Empty)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, lmo);
                ILibManObject libMan = (ILibManObject)mo.Object;
                libMan.GetAllLibraries(true);

                if (APEnvironment.Engine.Frame != null)
                {
                    // If the lib man is in the editor, then reload the content of the editors
                    // such that an update of the UI can be seen.
                    foreach (var ev in APEnvironment.Engine.Frame.GetEditorViews(nProjectHandle, lmo))
                        ev.Editor.Reload();
                }
				CloseUnusedLibraryProjects(nProjectHandle);
            }
        }

        /// <summary>
        /// Matches a placeholder by name ignoring case. Items without a resolver GUID match any
        /// requested resolver; otherwise the GUIDs must be equal, or the request must be Guid.Empty
        /// while the item carries GUID_PLACEHOLDERRESOLUTION. The first match in item order wins.
        /// </summary>
        private IPlaceholderLibManItem FindPlaceholderLibraryInLibMan(int nProjectHandle, Guid lmoGuid, string stPlaceholderName, Guid resolverGuid)
        {
	        var mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, lmoGuid);
	        Debug.Assert(mo != null);

	        ILibManObject libManObj = mo.Object as ILibManObject;
	        Debug.Assert(libManObj != null);

	        ILibManItem[] libs = libManObj.GetAllLibraries(false);
	        Debug.Assert(libs != null);

	        foreach (var item in libs)
	        {
		        if (item is IPlaceholderLibManItem)
		        {
			        IPlaceholderLibManItem ph = (IPlaceholderLibManItem)item;

			        if (String.Compare(ph.PlaceholderName, stPlaceholderName, StringComparison.OrdinalIgnoreCase) == 0)
			        {
				        if (!(ph is IPlaceholderLibManItem2) || ((IPlaceholderLibManItem2)ph).ResolverGuid == resolverGuid
							|| (resolverGuid == Guid.Empty &&  ((IPlaceholderLibManItem2)ph).ResolverGuid == GUID_PLACEHOLDERRESOLUTION))
				        {
					        return ph;
				        }
			        }
		        }
	        }
            return null;
		}
		#endregion
		#region ILibraryLoader12 members
		/// <summary>
		/// Loads a copy of a library file as a temporary library and returns its Id:
		/// "&lt;TEMPORARY&gt;:" followed by the copy's path. Without a primary project, a read-only
		/// primary project is created in a fresh temp folder, and each call made while that project
		/// is primary raises its count. The copy goes into its own GUID-named temp folder, and its
		/// language model is loaded immediately.
		/// </summary>
		public string LoadTemporaryLibrary(IManagedLibrary library, string stPath, out IFileReference fr)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				// The .project file name is a fresh GUID inside another fresh GUID folder, so that
				// folder holds nothing else and can be deleted whole.
				this._stTemporaryPrimaryProjectPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), Path.ChangeExtension(Guid.NewGuid().ToString(), ".project"));
				APEnvironment.Engine.Projects.CreateProject(Path.GetDirectoryName(this._stTemporaryPrimaryProjectPath), Path.GetFileName(this._stTemporaryPrimaryProjectPath), new Guid[] {ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly});
			}
			Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
			// Counts only while the temporary project is primary; a real primary project is never
			// counted or closed by this pair of methods.
			if (APEnvironment.Engine.Projects.PrimaryProject.Path == this._stTemporaryPrimaryProjectPath)
				this._nTemporaryPrimaryProjectRefCount++;
			string stTempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(stTempPath);
			stTempPath = Path.Combine(stTempPath, Path.GetFileName(stPath));
			File.Copy(stPath, stTempPath, true);
			string id = "<TEMPORARY>:" + stTempPath;
            LoadLibrary(library, stTempPath, id, true);
			// Returns the file reference registered for the copy's path, not for the original
			// file.
			fr = GetFileReference(stTempPath);
			return id;
		}

		/// <summary>
		/// Reverses LoadTemporaryLibrary: the Id must carry the temporary prefix, and then the
		/// library is unloaded and its temp folder deleted recursively. If the temporary primary
		/// project is still primary, its count drops, and at zero the project is closed and its
		/// folder deleted.
		/// </summary>
		public void UnloadTemporaryLibrary(string stTemporaryLibraryId)
		{
			if (stTemporaryLibraryId == null) {
				throw new ArgumentNullException("stTemporaryLibraryId");
			}
			if (!stTemporaryLibraryId.StartsWith("<TEMPORARY>:")) {
				throw new ArgumentException("The specified library ID was not created by a call to LoadTemporaryLibrary().");
			}
			string stTempPath = stTemporaryLibraryId.Substring("<TEMPORARY>:".Length);
			UnloadLibrary(stTempPath);
			Directory.Delete(Path.GetDirectoryName(stTempPath), true);
			if ((APEnvironment.Engine.Projects.PrimaryProject != null) && (APEnvironment.Engine.Projects.PrimaryProject.Path == _stTemporaryPrimaryProjectPath)) {
				_nTemporaryPrimaryProjectRefCount--;
				if (_nTemporaryPrimaryProjectRefCount <= 0) {
					APEnvironment.Engine.Projects.PrimaryProject.Close();
					Directory.Delete(Path.GetDirectoryName(_stTemporaryPrimaryProjectPath), true);
					_stTemporaryPrimaryProjectPath = null;
					_nTemporaryPrimaryProjectRefCount = 0;
				}
			}
		}
		#endregion

		#region ILibraryLoader13 members

		public string LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle,
			Guid applicationObjectGuid, Guid resolverGuid, bool bLinkAll)
		{
			return LoadPlaceholderLibrary(
				stPlaceholderName,
				stDefaultResolution,
				nProjectHandle,
				applicationObjectGuid,
				resolverGuid,
				true,
				bLinkAll);
		}

		#endregion
		
		#region MainLibMan update based on Variables
		/// <summary>
		/// Recomputes the display names used by one library manager of the primary project and
		/// queues a LibrarySetChanged event with the difference from the last recorded set.
		/// Managers without a meta object, or outside the primary project, are ignored. For
		/// example, a previous set {A, B} and a current set {B, C} queue added [C], removed [A] and
		/// current {B, C}.
		/// </summary>
		internal void UpdateLibrariesPerApplication(ILibraryResolutionContext ctx, ILibManObject lmo)
		{
			if (lmo == null)
				return;
			
			if (lmo.MetaObject == null)
				return;
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;
			if (lmo.MetaObject.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
				return;

			Guid lmoAppGuid = lmo.MetaObject.ParentObjectGuid;
			LHashSet<string> newLibraries = new LHashSet<string>();
			foreach (var item in lmo.GetAllLibraries(true))
			{
				string strLibName = null;
                // Each item contributes the display name of its resolved library. Unresolved items
                // contribute nothing, so they count as removed if they were resolved before.
                if (item is IManagedLibManItem2 && ((IManagedLibManItem2)item).GetManagedLibrary(ctx) != null)
                {
                    strLibName = ((IManagedLibManItem2)item).GetManagedLibrary(ctx).DisplayName;
                }
                else if (item is IManagedLibManItem && ((IManagedLibManItem)item).ManagedLibrary != null)
				{
                    strLibName = ((IManagedLibManItem)item).ManagedLibrary.DisplayName;
				}
				else if (item is IPlaceholderLibManItem && ((IPlaceholderLibManItem)item).EffectiveResolution != null)
				{
					strLibName = ((IPlaceholderLibManItem)item).EffectiveResolution.DisplayName;
				}
				else
				{
					strLibName = null;
				}
				
				if (strLibName != null)
				{
					newLibraries.Add(strLibName);
				}
			}
			
			LHashSet<string> oldLibraries = new LHashSet<string>();
			string[] arLibraries;
			
			// With no earlier entry for this application, every current name counts as added.
			_librariesPerApplication.TryGetValue(lmoAppGuid, out arLibraries);
			if (arLibraries != null)
			{
				foreach (string strLibrary in arLibraries)
					oldLibraries.Add(strLibrary);
			}
			
			LList<string> addedlibs = new LList<string>();
			foreach (string strNewLibrary in newLibraries)
			{
				if (!oldLibraries.Contains(strNewLibrary))
					addedlibs.Add(strNewLibrary);
			}
			
			LList<string> removedLibs = new LList<string>();
			foreach (string strOldLibrary in oldLibraries)
			{
				if (!newLibraries.Contains(strOldLibrary))
					removedLibs.Add(strOldLibrary);
			}
			
			string[] newLibs = new string[newLibraries.Count];
			newLibraries.CopyTo(newLibs);
			_librariesPerApplication[lmoAppGuid] = newLibs;
			

			LibrarySetChangedEventArgs args = new LibrarySetChangedEventArgs(
				APEnvironment.Engine.Projects.PrimaryProject.Handle, 
				lmoAppGuid, 
				addedlibs.ToArray(), 
				removedLibs.ToArray(), 
				_librariesPerApplication[lmoAppGuid]);
			// Events are only queued here; OnApplicationIdle merges them and raises them later, on
			// the UI idle.
			_pendingLibrarySetChangeEvents.Enqueue(args);
		}

		public event EventHandler<LibrarySetChangedEventArgs> LibrarySetChanged;
		
		/// <summary>
		/// Combines queued events per (project handle, application GUID), so listeners see the net
		/// change.
		/// </summary>
		private class LibSetChangeEventMerger
		{
			private LDictionary<Tuple<int, Guid>, LibrarySetChangedEventArgs> m_dict;
			
			public LibSetChangeEventMerger()
			{
				m_dict = new LDictionary<Tuple<int, Guid>, LibrarySetChangedEventArgs>();
			}
			
			public void Add(LibrarySetChangedEventArgs evArgs)
			{
				var key = new Tuple<int, Guid>(evArgs.ProjectHandle, evArgs.AppObjectGuid);
				LibrarySetChangedEventArgs oldEvArgs;
				if (m_dict.TryGetValue(key, out oldEvArgs))
					m_dict[key] = Merge(oldEvArgs, evArgs);
				else
					m_dict.Add(key, evArgs);
			}
			
			public IEnumerable<LibrarySetChangedEventArgs> GetMergedArgs()
			{
				return m_dict.Values;
			}
			
			/// <summary>
			/// Net effect of two successive changes: a library added after being removed cancels
			/// out, and so does a removal after an addition. For old added {A}, removed {B} and new
			/// added {B}, removed {C}: B leaves removed, C cannot be taken from added so it joins
			/// removed, giving added {A}, removed {C}. The current set comes from the newer event.
			/// </summary>
			private static LibrarySetChangedEventArgs Merge(LibrarySetChangedEventArgs evArgsOld, LibrarySetChangedEventArgs evArgsNew)
			{
				Debug.Assert(evArgsOld.ProjectHandle == evArgsNew.ProjectHandle && evArgsOld.AppObjectGuid == evArgsNew.AppObjectGuid);
				
				LHashSet<string> added = new LHashSet<string>(evArgsOld.AddedLibraries);
				LHashSet<string> removed = new LHashSet<string>(evArgsOld.RemovedLibraries);

				foreach (var strAddedLib in evArgsNew.AddedLibraries)
				{
					Debug.Assert(!added.Contains(strAddedLib));
                    if (!removed.Remove(strAddedLib))
					    added.Add(strAddedLib);
				}

				foreach (var strRemovedLib in evArgsNew.RemovedLibraries)
				{
					Debug.Assert(!removed.Contains(strRemovedLib));
                    if (!added.Remove(strRemovedLib))
					    removed.Add(strRemovedLib);
				}

				return new LibrarySetChangedEventArgs(evArgsOld.ProjectHandle, evArgsOld.AppObjectGuid, Fun.ToArr(added), Fun.ToArr(removed), evArgsNew.CurrentlyUsedLibraries);
			}
		}

		/// <summary>
		/// Raises LibrarySetChanged synchronously with this loader as sender; without subscribers
		/// nothing happens.
		/// </summary>
		protected virtual void OnLibrarySetChanged(LibrarySetChangedEventArgs e)
		{
			if(this.LibrarySetChanged !=null)
				this.LibrarySetChanged(this, e);
		}
		#endregion

        #region Load LanguageModel from compiled library

        /// <summary>
        /// Returns the language model stream of a loaded compiled library, decrypted when licensed,
        /// or null when the handle is unknown or reading fails for any reason, a missing license
        /// included. The caller owns the stream and must close it.
        /// </summary>
        public System.IO.Stream GetLanguageModelStreamOfCompiledLibrary(int projectHandle)
        {
            var project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            if (project == null)
                return null;

            try
            {
                return GetLmmStream(projectHandle, project.Id);
            }
            catch
            {
                return null;
            }
        }
        #endregion // Load LanguageModel from compiled library

        #region placeholder resolution

        /// <summary>
        /// Each call returns a new resolution context, and the operations in this class pass one
        /// context through a whole operation.
        /// </summary>
        public ILibraryResolutionContext CreateResolutionContext()
        {
            return new LibraryResolutionContext();
        }

        /// <summary>
        /// Resolves a placeholder with the resolver registered for resolverGuid, and returns a
        /// library display name or null. Resolvers based on target settings get the settings of the
        /// device above the application, when one is identified. A non-empty result from any
        /// resolver other than the mapping resolver is then passed through the mapping resolver,
        /// which may replace it and its info text. Any exception yields null.
        /// </summary>
        public string ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool hasBeenRedirected)
        {
            resolutionInfo = Strings.ResolutionInfoUnknown;
            hasBeenRedirected = false;
            string strUnambiguousReason = null;

            try
            {
                string resolution;
                var resolver = Common.GetResolver(resolverGuid);

                if (resolver is ILibraryPlaceholderResolution)
                {
                    // Without a device identification, null target settings are passed on to the
                    // resolver.
                    var stub = Common.GetParentDeviceObject(projectHandle, appObjectGuid);
                    IDeviceIdentification deviceId = Common.GetDeviceIdentification(stub);
                    PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings = (deviceId != null) ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId) : null;

                    if (resolver is ILibraryPlaceholderResolution3)
                    {
                        resolution = ((ILibraryPlaceholderResolution3)resolver).ResolvePlaceholder(targetSettings, appObjectGuid, placeholderName, defaultResolution, considerRedirection, ref strUnambiguousReason, ref resolutionInfo, ref hasBeenRedirected);
                    }
                    else
                        resolution = ((ILibraryPlaceholderResolution)resolver).ResolvePlaceholder(targetSettings, placeholderName, defaultResolution, out strUnambiguousReason);
                }
                else if (resolver is ILibraryPlaceholderResolutionEx)
                {
                    if (resolver is ILibraryPlaceholderResolutionEx2)
                    {
                        resolution = ((ILibraryPlaceholderResolutionEx2)resolver).ResolvePlaceholder(appObjectGuid, placeholderName, defaultResolution, out strUnambiguousReason, out resolutionInfo);
                    }
                    else
                    {
                        resolution = ((ILibraryPlaceholderResolutionEx)resolver).ResolvePlaceholder(appObjectGuid, placeholderName, defaultResolution, out strUnambiguousReason);
                    }
                }
                else
                {
                    resolution = null;
                }

                if (resolverGuid != MappingResolution.TypeGuid && !String.IsNullOrEmpty(resolution))
                {
                    var resolverEx = Common.GetResolver(MappingResolution.TypeGuid) as ILibraryPlaceholderResolutionEx;
                    Debug.Assert(resolverEx != null);
                    if (resolverEx is ILibraryPlaceholderResolutionEx2)
                    {
                        string resolutionInfoOutput;
                        resolution = ((ILibraryPlaceholderResolutionEx2)resolverEx).ResolvePlaceholder(appObjectGuid, resolution, resolution, out strUnambiguousReason, out resolutionInfoOutput);
                        if (resolutionInfoOutput != null)
                            resolutionInfo = resolutionInfoOutput;
                    }
                    else
                        resolution = resolverEx.ResolvePlaceholder(appObjectGuid, resolution, resolution, out strUnambiguousReason);
                }

                return resolution;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Compared in FindPlaceholderLibraryInLibMan with an item's resolver GUID when no resolver
        /// is requested.
        /// </summary>
        static readonly Guid GUID_PLACEHOLDERRESOLUTION = new Guid("{b303f5ce-75ff-4668-a777-7da8debb449c}");

        public Guid DefaultPlaceholderResolverTypeGuid
        {
            get { return PlaceholderResolution.TypeGuid; }
        }

        // Returns true if redirection was successful.
        public bool ProposeUnboundPlaceholderResolution(int projectHandle, Guid appObjectGuid, string placeholderName, string proposedResolution)
        {
            // Only unbound placeholders are redirected: if the default resolver already resolves
            // the name, false is returned without changes.
            string unused;
            bool hasBeenRedirected;
            string resolution = ResolvePlaceholderLibrary(projectHandle, appObjectGuid, placeholderName, proposedResolution, true, DefaultPlaceholderResolverTypeGuid, out unused, out hasBeenRedirected);
            if (!String.IsNullOrEmpty(resolution))
                return false;   // Could already be resolved.

            Guid lmo = appObjectGuid == Guid.Empty ? GetTopLevelLibMan(projectHandle) : GetApplicationLibMan(projectHandle, appObjectGuid);
            if (lmo == Guid.Empty)
                return false;

            // A proposal containing '*' is first matched against the installed libraries and
            // replaced by the found library's display name; no match returns false.
            if (proposedResolution.Contains("*"))
            {
                IManagedLibraryRepository repos;
                var ml = ManagedLibraryManager.Singleton.FindLibrary((ILibraryResolutionContext)null, proposedResolution, out repos);
                if (ml != null)
                    proposedResolution = ml.DisplayName;
                else
                    return false;
            }

            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, lmo);

                ILibManObject5 libMan = mo.Object as ILibManObject5;
                if (libMan == null)
                    return false;

                // The redirection is stored on the library manager itself, which must implement
                // ILibManObject5 or false is returned, and it is saved through SetObject in the
                // finally.
                libMan.PlaceholderRedirection.SetRedirectedPlaceholderResolution(placeholderName, proposedResolution);
            }
            finally
            {
                if (mo != null)
                    APEnvironment.ObjectMgr.SetObject(mo, true, null);
            }

            // Now follow the hierarchy of libraries and resolve sublibraries whose placeholders are also unbound.
            ILibManItem libItem = FindLibraryInLibMan(projectHandle, lmo, "#" + placeholderName);
            ResolveUnboundPlaceholdersRecursively(projectHandle, lmo, libItem);

            return true;
        }
        
        /// <summary>
        /// Walks the dependencies of an entry and redirects each unresolved placeholder among them,
        /// checked ignoring redirection, that has exactly one newest candidate. The entry is looked
        /// up again by Id in a fresh read of the manager, so redirections written earlier are seen.
        /// Sub-entries not found in this manager end the walk on that branch.
        /// </summary>
        private void ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, ILibManItem lmi)
        {
            var mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            var libMan = mo.Object as ILibManObject;
            lmi = (libMan != null && lmi != null) ? libMan.Find(lmi.Id) : null;

            if (lmi != null)
            {
                try
                {
                    // Load failures are ignored, and dependencies are still requested afterwards.
                    lmi.Load();
                }
                catch
                { }

                ILibManItem[] subLibraries = lmi.GetDependencies();
                if (subLibraries != null)
                {
                    foreach (var sub in subLibraries)
                    {
                        if (sub is IPlaceholderLibManItem4 && String.IsNullOrEmpty(((IPlaceholderLibManItem4)sub).EffectiveResolutionIgnoreRedirection))
                        {
                            string placeholderName = ((IPlaceholderLibManItem)sub).PlaceholderName;
                            string[] candidates = FindNewestCandidatesForPlaceholder(placeholderName);
                            // Zero candidates, or more than one, leave the placeholder unbound.
                            if (candidates != null && candidates.Length == 1)
                            {
                                try
                                {
                                    mo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);

                                    var libMan5 = mo.Object as ILibManObject5;
                                    if (libMan5 != null)
                                    {
                                        libMan5.PlaceholderRedirection.SetRedirectedPlaceholderResolution(placeholderName, candidates[0]);
                                    }
                                }
                                finally
                                {
                                    // The object is handed back only when it was obtained for
                                    // modification; mo may still hold the object read at the top
                                    // of the method.
                                    if (mo != null && mo.IsToModify)
                                        APEnvironment.ObjectMgr.SetObject(mo, true, null);
                                }
                            }
                        }

                        ResolveUnboundPlaceholdersRecursively(projectHandle, objectGuid, sub);
                    }
                }
            }
        }

        static private string[] FindNewestCandidatesForPlaceholder(string placeholder)
        {
            var newestCandidates = new Dictionary<string, Version>();
            foreach (var lib in ((IManagedLibraryManager)APEnvironment.ManagedLibraryMgr).GetAllLibraries(true))
            {
                try
                {
                    var info = lib.ProjectInfo;
                    object objPlaceholder = (info != null) ? info.GetValue("Placeholder") : null;
                    string title, company;
                    AbstractVersion version;
                    if (objPlaceholder != null && objPlaceholder is string && (string)objPlaceholder == placeholder
                        && Common.ParseDisplayName(lib.DisplayName, out title, out version, out company) && version is ExactVersion)
                    {
                        string key = String.Format("{0}, * ({1})", title, company);
                        Version v;
                        newestCandidates.TryGetValue(key, out v);
                        if (v == null || v < ((ExactVersion)version).ToVersion())
                        {
                            newestCandidates[key] = ((ExactVersion)version).ToVersion();
                        }
                    }
                }
                catch
                {
                }
            }

            List<string> result = new List<string>();
            foreach (var kvp in newestCandidates)
            {
                string placeholderLibrary = kvp.Key;
                Version version = kvp.Value;
                string resolvedPlaceholderLibrary = placeholderLibrary.Replace("*", version.ToString());
                result.Add(resolvedPlaceholderLibrary);
            }

            result.Sort();
            return result.ToArray();
        }
        #endregion

        #region no message processing delays
        /// <summary>
        /// Longest time, in ticks, that one post-process call spent beyond its budget; only written
        /// within this class.
        /// </summary>
        static long s_nMaxBlockTime = 0;
        #endregion
    }
}
