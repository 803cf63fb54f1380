// Stand-in of the host (IDE core) type LanguageModelManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The language model manager of the stand-in host (a system instance). There is no compiler, so
    /// no application has a precompiled state; the models put are kept (as XML) until removed.
    /// </summary>
    [TypeGuid("{A4E2B8C1-6D3F-4A75-8B9E-0C1D2E3F4A56}")]
    [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager")]
    public class LanguageModelManager : ILanguageModelManager26, ILanguageModelManager24, ILanguageModelManager9, ILanguageModelManager29, ILanguageModelManager30, ILanguageModelManager4
    {
        /// <summary>The stand-in has no background precompiler that changes signatures: these are never raised.</summary>
        public event SignatureChangedEventHandler SignatureChanged { add { } remove { } }

        public event SignatureChangedEventHandler SignatureInserted { add { } remove { } }

        public event SignatureChangedEventHandler SignatureDeleted { add { } remove { } }

        PreCompileContext _precompiledContext;
        int _nNextPrecompileId = 1;

        /// <summary>
        /// Precompiles the POUs of the project for the application (the real host does it in the background after each
        /// change; the stand-in when asked): their signatures and variables, read from their textual declarations.
        /// </summary>
        public void Precompile(int nProjectHandle, Guid applicationGuid)
        {
            var objectManager = ComponentManager.Singleton.GetSystemInstance<Core.Objects.IObjectManager>();
            if (!_bWatchingChanges)
            {
                // a change of an object makes the precompiled model out of date
                _bWatchingChanges = true;
                objectManager.ObjectAdded += (sender, e) => _bPrecompileDirty = true;
                objectManager.ObjectModified += (sender, e) => _bPrecompileDirty = true;
                objectManager.ObjectRemoved += (sender, e) => _bPrecompileDirty = true;
            }
            _precompiledContext = PreCompileContext.Build(objectManager, nProjectHandle, applicationGuid, ref _nNextPrecompileId);
            _bPrecompileDirty = false;
        }

        bool _bWatchingChanges;
        bool _bPrecompileDirty = true;

        /// <summary>
        /// Precompiles the primary project when the precompiled model is not of it (for its active application), or
        /// when an object was added, changed or removed since the last precompile (for the same application).
        /// </summary>
        public void FinishPrecompileChecks()
        {
            Core.IProject primary = Core.SystemInstances.Engine.Projects.PrimaryProject;
            if (primary == null)
                return;
            if (_precompiledContext == null || _precompiledContext.ProjectHandle != primary.Handle)
                Precompile(primary.Handle, primary.ActiveApplication);
            else if (_bPrecompileDirty)
                Precompile(primary.Handle, _precompiledContext.ApplicationGuid);
        }

        /// <summary>The context of the last <see cref="Precompile"/>, else null.</summary>
        internal PreCompileContext PrecompiledContext
        {
            get { return _precompiledContext; }
        }

        ISignature6 ILanguageModelManager29.GetSignatureForPrecompileID(int nPrecompileId)
        {
            return _precompiledContext == null ? null : _precompiledContext.FindSignatureById(nPrecompileId);
        }

        public ISignature6 GetSignatureForPrecompileID(int nPrecompileId)
        {
            return _precompiledContext == null ? null : _precompiledContext.FindSignatureById(nPrecompileId);
        }

        /// <summary>The stand-in loads no libraries: none.</summary>
        public IEnumerable<IPreCompileContext> LibraryContexts
        {
            get { return new IPreCompileContext[0]; }
        }

        public bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags)
        {
            return signature != null && signature.HasAttribute("hide");
        }

        public bool IsHiddenVariable(ISignature signature, IVariable variable, GUIHidingFlags flags)
        {
            return IsHiddenSignature(signature, flags) || IsHiddenVariable(variable, flags);
        }

        public bool IsHiddenVariable(IVariable variable, GUIHidingFlags flags)
        {
            return variable != null && variable.HasAttribute("hide");
        }

        /// <summary>As the three-argument call: where the variable is seen from does not change what is hidden in the stand-in.</summary>
        public bool IsHiddenVariable(ISignature signature, IVariable variable, GUIHidingFlags flags, ISignature signCurrent)
        {
            return IsHiddenVariable(signature, variable, flags);
        }

        /// <summary>The stand-in precompiler reads no inheritance (EXTENDS): no signature has a base.</summary>
        public ISignature2 GetBaseSignature(ISignature2 signature, Guid applicationGuid)
        {
            return null;
        }

        /// <summary>The stand-in precompiler reads no inheritance (EXTENDS): no signature has a base.</summary>
        public ISignature2 GetBaseSignature(ISignature2 signature)
        {
            return null;
        }

        /// <summary>The variables of the signature in its own scope (as the overload with an application: its own).</summary>
        public IVariable2[] GetAllVariables(ISignature2 signature)
        {
            return GetAllVariables(signature, Guid.Empty);
        }

        /// <summary>The variables of the signature (the stand-in precompiler reads no inheritance: its own).</summary>
        public IVariable2[] GetAllVariables(ISignature2 signature, Guid applicationGuid)
        {
            if (signature == null)
                throw new ArgumentNullException(nameof(signature));
            return (((ISignature)signature).All ?? new IVariable[0]).OfType<IVariable2>().ToArray();
        }

        /// <summary>The methods read below the signature's POU in the last precompile (the stand-in reads no inheritance).</summary>
        public ISignature[] GetAllMethods(ISignature2 signature, Guid applicationGuid)
        {
            if (signature == null)
                throw new ArgumentNullException(nameof(signature));
            PreCompileContext context = _precompiledContext;
            return context == null ? new ISignature[0] : context.GetSubSignatures(signature.ObjectGuid);
        }

        /// <summary>The name of the application added as compiled (the stand-in keeps no device names with it), else null.</summary>
        public string GetApplicationNameByGuid(Guid applicationGuid, bool bWithDevice)
        {
            return GetApplicationNameByGuid(applicationGuid);
        }

        /// <summary>The applications added as compiled.</summary>
        public ICompileContext[] CompileContexts
        {
            get
            {
                lock (_applications)
                    return _applications.Values.Cast<ICompileContext>().ToArray();
            }
        }

        /// <summary>
        /// The stand-in precompiles at once when asked (<see cref="Precompile"/>, and here: the primary project's model
        /// is brought up to date, see <see cref="FinishPrecompileChecks"/>): always up to date.
        /// </summary>
        public bool PrecompileInformationUpToDate
        {
            get
            {
                FinishPrecompileChecks();
                return true;
            }
        }

        readonly List<string> _languageModels = new List<string>();
        readonly List<IStructuredLanguageModelProvider> _structuredProviders = new List<IStructuredLanguageModelProvider>();

        /// <summary>The language models (their XML) put so far and not removed.</summary>
        public string[] LanguageModels
        {
            get
            {
                lock (_languageModels)
                    return _languageModels.ToArray();
            }
        }

        /// <summary>The structured language model providers put so far (the stand-in builds no model of them).</summary>
        public IStructuredLanguageModelProvider[] StructuredProviders
        {
            get
            {
                lock (_structuredProviders)
                    return _structuredProviders.ToArray();
            }
        }
        readonly Dictionary<Guid, CompiledApplication> _applications = new Dictionary<Guid, CompiledApplication>();
        readonly Dictionary<Guid, ISignature> _signatures = new Dictionary<Guid, ISignature>();

        /// <summary>
        /// Makes the application known as compiled and downloaded (replacing one with that guid).
        /// There is no compiler: the caller declares the variables a compile would give
        /// (<see cref="CompiledApplication.SetVariable"/>).
        /// </summary>
        public CompiledApplication AddCompiledApplication(Guid applicationGuid, string stName)
        {
            var application = new CompiledApplication(applicationGuid, stName);
            lock (_applications)
            {
                _applications[applicationGuid] = application;
            }
            return application;
        }

        /// <summary>
        /// Makes the application known as compiled (see <see cref="AddCompiledApplication(Guid, string)"/>) with the memory
        /// areas the target settings of its device lay out for data of that size.
        /// </summary>
        public CompiledApplication AddCompiledApplication(Guid applicationGuid, string stName, Core.TargetSettings.ITargetSettings targetSettings, long lDataSize)
        {
            CompiledApplication application = AddCompiledApplication(applicationGuid, stName);
            PELTELOR.ElreVia.LanguageModelManager.MemorySettingsHelperX.AddMemoryAreasFromTargetSettings(this, applicationGuid, lDataSize, targetSettings, DataSegmentFlags.None);
            return application;
        }

        internal CompiledApplication GetApplication(Guid applicationGuid)
        {
            lock (_applications)
            {
                CompiledApplication application;
                return _applications.TryGetValue(applicationGuid, out application) ? application : null;
            }
        }

        public Guid GetApplicationGuidByName(string stApplicationName)
        {
            lock (_applications)
            {
                CompiledApplication application = _applications.Values.FirstOrDefault(a => string.Equals(a.Name, stApplicationName, StringComparison.OrdinalIgnoreCase));
                return application == null ? Guid.Empty : application.ApplicationGuid;
            }
        }

        /// <summary>The variable the expression names in the compiled application, or null (also when it is not compiled).</summary>
        public IVarRef GetVarReference(Guid applicationGuid, string stExpression, bool bForMonitoring)
        {
            CompiledApplication application = GetApplication(applicationGuid);
            ApplicationVariable variable = application == null ? null : application.GetVariable(stExpression);
            return variable == null ? null : new VarRef(variable) { ApplicationGuid = applicationGuid };
        }

        /// <summary>
        /// The expression starts with the name of a compiled application (its longest match); the rest names the
        /// variable in it. Null when no compiled application's name starts the expression.
        /// </summary>
        public IVarRef GetVarReference(string stExpression)
        {
            if (stExpression == null)
                throw new ArgumentNullException(nameof(stExpression));
            CompiledApplication application;
            lock (_applications)
            {
                application = _applications.Values
                    .Where(a => stExpression.StartsWith(a.Name + ".", StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(a => a.Name.Length)
                    .FirstOrDefault();
            }
            return application == null ? null : GetVarReference(application.ApplicationGuid, stExpression.Substring(application.Name.Length + 1), true);
        }

        /// <summary>The facts about type classes (which are integers, which signed).</summary>
        public ITypeInfo TypeInfo { get; } = new TypeInfo();

        /// <summary>
        /// The variable an expression "Application.POU.variable" names in the application's precompiled model; null (with
        /// bThrowOnError an ArgumentException) when it names none.
        /// </summary>
        public IVariable GetVariable(string stExpression, bool bThrowOnError)
        {
            if (stExpression == null)
                throw new ArgumentNullException(nameof(stExpression));
            string[] parts = stExpression.Split('.');
            IVariable variable = null;
            if (parts.Length == 3)
            {
                var context = GetPrecompileContext(GetApplicationGuidByName(parts[0])) as IPreCompileContext2;
                ISignature signature = context == null ? null : context.FindSignature(parts[1]).FirstOrDefault();
                variable = signature == null ? null : signature.All.FirstOrDefault(v => string.Equals(v.OrgName, parts[2], StringComparison.OrdinalIgnoreCase));
            }
            if (variable == null && bThrowOnError)
                throw new ArgumentException("The expression names no variable: " + stExpression, nameof(stExpression));
            return variable;
        }

        public IParser CreateParser(IScanner scanner)
        {
            var standInScanner = scanner as Scanner;
            if (standInScanner == null)
                throw new ArgumentException("The scanner was not made by this language model manager.", "scanner");
            return new Parser(standInScanner);
        }

        /// <summary>Asks the project language model (the stand-in's objects carry no exclusion of their own).</summary>
        public bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid)
        {
            bool bExcluded = false;
            ComponentManager.Singleton.GetSystemInstance<Core.ProjectLanguageModel.IProjectLanguageModel>()
                .IsExcludedFromBuild(nProjectHandle, objectGuid, ref bExcluded);
            return bExcluded;
        }

        /// <summary>A typifier in the global scope of the compiled application (position and flags do not change what the stand-in does).</summary>
        public IExpressionTypifier CreateTypifier(Guid applicationGuid, int nPosition, bool bCheckAccess, bool bForWriting)
        {
            return new ExpressionTypifier(GetApplication(applicationGuid));
        }

        public IConverterToIEC GetConverterToIEC(bool bWithTypePrefix, bool bWithRadixPrefix, DisplayMode displayMode)
        {
            return new ConverterToIEC(bWithRadixPrefix, displayMode);
        }

        public IConverterFromIEC GetConverterFromIEC()
        {
            return new ConverterFromIEC();
        }

        /// <summary>The context of the last <see cref="Precompile"/> if it was of that application, else null.</summary>
        public IPreCompileContext GetPrecompileContext(Guid applicationGuid)
        {
            return _precompiledContext != null && _precompiledContext.ApplicationGuid == applicationGuid ? _precompiledContext : null;
        }

        /// <summary>The context of the last <see cref="Precompile"/> (there are no libraries), else none.</summary>
        public IPreCompileContext[] AllPreCompileContexts(bool bIncludeLibraries, bool bIncludeHidden)
        {
            return _precompiledContext == null ? new IPreCompileContext[0] : new IPreCompileContext[] { _precompiledContext };
        }

        /// <summary>There is no compiler: there are no precompile contexts.</summary>
        public IEnumerable<IPreCompileContext> PrecompileContexts
        {
            get { return new IPreCompileContext[0]; }
        }

        /// <summary>There is no compiler: no signature has a precompiled state.</summary>
        public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature)
        {
            return null;
        }

        /// <summary>There is no compiler: no application has a scope.</summary>
        /// <summary>The scope of a signature in an application added as compiled: the application's own scope (the stand-in has one
        /// scope per application); null for any other application (there is no compiler).</summary>
        public IScope CreateScope(ISignature signature, Guid applicationGuid)
        {
            return GetApplication(applicationGuid);
        }

        /// <summary>
        /// The variable that the controller holds under the instance path and the expression (a plain variable path, as
        /// <see cref="GetVarReference(Guid, string, bool)"/>); null when the application or the variable is not declared.
        /// </summary>
        public IVarRef GetVarReference(Guid applicationGuid, string stInstancePath, string stExpression, int nProjectHandle, Guid objectGuid)
        {
            return GetVarReference(applicationGuid, string.IsNullOrEmpty(stInstancePath) ? stExpression : stInstancePath + "." + stExpression, true);
        }

        /// <summary>The name of the application added as compiled, else null.</summary>
        public string GetApplicationNameByGuid(Guid applicationGuid)
        {
            CompiledApplication application = GetApplication(applicationGuid);
            return application == null ? null : application.Name;
        }

        /// <summary>No controller is reachable, so no application was ever downloaded: Guid.Empty.</summary>
        public void GetDownloadIds(Guid applicationGuid, out Guid codeId, out Guid dataId)
        {
            codeId = Guid.Empty;
            dataId = Guid.Empty;
        }

        /// <summary>No controller is reachable, so no application was ever downloaded: Guid.Empty.</summary>
        public void GetLastDownloadIds(Guid applicationGuid, out Guid codeId, out Guid dataId)
        {
            codeId = Guid.Empty;
            dataId = Guid.Empty;
        }

        /// <summary>The stand-in queues no library precompiles: nothing to process.</summary>
        public void ProcessQueuedLibraryPreCompileContexts(bool asyncOnly)
        {
        }

        /// <summary>The stand-in loads no library language models: none.</summary>
        IPreCompileContext[] ILanguageModelManager21.LibraryContexts
        {
            get { return LibraryContexts.ToArray(); }
        }

        /// <summary>There is no compiler, so no precompile context can be stored as a compiled library's language model.</summary>
        public void SavePreCompileContextToArchive(IPreCompileContext preCompileContext, Core.Objects.IArchiveWriter2 archiveWriter, Core.Objects.ISharedDataStorage sharedDataStorage, Profile profile, Core.Objects.IArchiveReporter reporter)
        {
            throw new NotSupportedException("The stand-in host has no compiler: no language model can be stored.");
        }

        /// <summary>There is no compiler, so no precompile context can be stored as a compiled library's language model.</summary>
        public void SavePreCompileContextToArchive(IPreCompileContext preCompileContext, Core.Objects.IArchiveWriter archiveWriter)
        {
            throw new NotSupportedException("The stand-in host has no compiler: no language model can be stored.");
        }

        /// <summary>As <see cref="RemoveLanguageModelOfObject(int, Guid)"/>; the stand-in keeps no dependent models.</summary>
        public void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid, bool bUpdateDependents)
        {
            RemoveLanguageModelOfObject(nProjectHandle, objectGuid);
        }

        /// <summary>There is no compiler to compare the interfaces with: no messages.</summary>
        public Core.Messages.IMessage[] CheckInterfaceLibraryCompatibility(IPreCompileContext olderLibraryContext, IPreCompileContext newerLibraryContext)
        {
            return new Core.Messages.IMessage[0];
        }

        /// <summary>
        /// The stand-in reads no compiled language models: the library gets no precompile context. The completion is
        /// reported at once (with the caller's data), then the post-processing runs until its handlers are done; then
        /// AfterLazyLibraryLoad is raised.
        /// </summary>
        public void EnqueueSetLibraryPreCompileContextFromArchive(System.IO.Stream languageModelStream, Guid archiveReaderTypeGuid, string stLibraryId, Core.Objects.ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData)
        {
            completion?.Invoke(this, new SetLibraryPreCompileContextCompletionEventArgs(stLibraryId, callerData));
            EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> postProcess = SetLibraryPreCompileContextCompletionPostProcess;
            foreach (EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> handler in postProcess?.GetInvocationList() ?? new Delegate[0])
            {
                SetLibraryPreCompileContextCompletionPostProcessEventArgs args;
                int nCalls = 0;
                do
                {
                    args = new SetLibraryPreCompileContextCompletionPostProcessEventArgs(callerData, true, false);
                    handler(this, args);
                }
                while (!args.IsDone && ++nCalls < 1000);
            }
            AfterLazyLibraryLoad?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The stand-in reads no compiled language models: the library gets no precompile context.</summary>
        public void SetLibraryPreCompileContextFromArchive(Core.Objects.IArchiveReader2 archiveReader, string stLibraryId, Core.Objects.ISharedDataStorage sharedDataStorage)
        {
        }

        /// <summary>The stand-in reads no compiled language models: the library gets no precompile context.</summary>
        public void SetLibraryPreCompileContextFromArchive(Core.Objects.IArchiveReader archiveReader, string stLibraryId)
        {
        }

        /// <summary>The stand-in holds no library language models: nothing to remove.</summary>
        public void RemoveLanguageModelOfProject(string stProjectId)
        {
        }

        public event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> SetLibraryPreCompileContextCompletionPostProcess;

        /// <summary>There is no compiler: no application is up to date with a download.</summary>
        public bool IsUpToDate(Guid applicationGuid, out bool bOnlineChangePossible)
        {
            bOnlineChangePossible = false;
            return false;
        }

        /// <summary>There is no code generator: never raised.</summary>
        public event CompileEventHandler CodeChanged;

        /// <summary>The stand-in has no "clean all": never raised.</summary>
        public event EventHandler AfterClearAll;

        /// <summary>The stand-in has no "clean all": never raised.</summary>
        public event EventHandler BeforeClearAll;

        /// <summary>The stand-in loads no libraries in the background.</summary>
        public int PendingLibrariesInLoadQueue
        {
            get { return 0; }
        }

        /// <summary>The application added as compiled, else null (there is no compiler).</summary>
        public ICompileContext GetCompileContext(Guid applicationGuid)
        {
            return GetApplication(applicationGuid);
        }

        /// <summary>The application added as compiled, else null (there is no compiler).</summary>
        public ICompileContext GetReferenceContextIfAvailable(Guid applicationGuid)
        {
            return GetApplication(applicationGuid);
        }

        /// <summary>There is no compiler, so no compile made ids: Guid.Empty.</summary>
        public void GetCompiledIds(Guid applicationGuid, out Guid codeId, out Guid dataId)
        {
            codeId = Guid.Empty;
            dataId = Guid.Empty;
        }

        /// <summary>There is no compiler: compiling changes nothing; it tells the compile, code and location handlers in turn.</summary>
        public bool Compile(Guid applicationGuid)
        {
            // Before the compile, as the host does: the global variable lists meet their linked files, and the project's
            // POUs are precompiled for the application.
            var objectManager = ComponentManager.Singleton.GetSystemInstance<Core.Objects.IObjectManager>();
            foreach (Core.IProject project in Core.SystemInstances.Engine.Projects.Projects)
            {
                if (applicationGuid == Guid.Empty || !objectManager.ExistsObject(project.Handle, applicationGuid))
                    continue;
                foreach (Guid objectGuid in objectManager.GetAllObjects(project.Handle))
                {
                    if (typeof(GVLObject.IGVLObject2).IsAssignableFrom(objectManager.GetMetaObjectStub(project.Handle, objectGuid).ObjectType))
                        ((GVLObject.IGVLObject2)objectManager.GetObjectToRead(project.Handle, objectGuid).Object).UpdateFileLink();
                }
                Precompile(project.Handle, applicationGuid);
                break;
            }
            var before = new BeforeCompileEventArgs(applicationGuid);
            BeforeCompile?.Invoke(this, before);
            // the messages of the handlers go to the compiler's messages (the "Build" category)
            foreach (Core.Messages.IMessage message in before.Messages)
            {
                var filter = new FilterMessageOutputEventArgs(message);
                FilterMessageOutput?.Invoke(this, filter);
                if (!filter.Ignore)
                    Core.SystemInstances.MessageStorage.AddMessage(new CompileMessageCategory(), message);
            }
            // the plug-ins add their language models late, to the application compiled
            AddLateLanguageModel?.Invoke(this, new AddLanguageModelEventArgs { ApplicationGuid = applicationGuid });
            // There is no code generator: the AfterGenerateCode handlers are told at the end of the compile.
            AfterGenerateCode?.Invoke(this, new CompileEventArgs(applicationGuid));
            // There is no memory to locate either: the location handlers are told before the compile ends.
            BeforeLocation?.Invoke(this, new CompileEventArgs(applicationGuid));
            AfterLocation?.Invoke(this, new CompileEventArgs(applicationGuid));
            AfterCompile?.Invoke(this, new CompileEventArgs(applicationGuid));
            // Nothing is checked, so nothing fails.
            return true;
        }

        /// <summary>There is no code generator: generating code is a compile (see <see cref="Compile"/>).</summary>
        public bool GenerateCode(Guid applicationGuid, bool bOnlineChange, bool bForce)
        {
            return Compile(applicationGuid);
        }

        public event CompileEventHandler BeforeCompile;

        /// <summary>Told at the end of <see cref="Compile"/>.</summary>
        public event CompileEventHandler AfterCompile;

        /// <summary>Told in <see cref="Compile"/>, after the code generation.</summary>
        public event CompileEventHandler BeforeLocation;

        /// <summary>Told in <see cref="Compile"/>, before the compile ends.</summary>
        public event CompileEventHandler AfterLocation;

        /// <summary>Told in <see cref="Compile"/>, after the BeforeCompile handlers.</summary>
        public event AddLanguageModelEventHandler AddLateLanguageModel;

        public event CompileEventHandler AfterGenerateCode;

        /// <summary>Raised in <see cref="Compile"/> for each message of the compile handlers before it goes to the store.</summary>
        public event EventHandler<FilterMessageOutputEventArgs> FilterMessageOutput;

        /// <summary>Raised when a library queued for loading (<see cref="EnqueueSetLibraryPreCompileContextFromArchive"/>) is loaded.</summary>
        public event EventHandler AfterLazyLibraryLoad;

        /// <summary>There is no compiled state to drop.</summary>
        public void ForceRebuildAll(Guid applicationGuid)
        {
        }

        /// <summary>Nothing is downloaded in the stand-in.</summary>
        public void ClearDownloadContext(Guid applicationGuid)
        {
        }

        public void PutLanguageModel(ILanguageModelProvider provider, bool bSynchronous)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");
            // There is no language model builder in the stand-in: a structured provider is kept as it is.
            var structured = provider as IStructuredLanguageModelProvider;
            if (structured != null)
            {
                lock (_structuredProviders)
                    _structuredProviders.Add(structured);
                return;
            }
            string stModel = provider.GetLanguageModel();
            lock (_languageModels)
            {
                _languageModels.Add(stModel);
            }
        }

        /// <summary>Removes the models whose elements name the object (attribute object-id or id).</summary>
        /// <summary>The stand-in scanner gives no comment, pragma or white-space tokens, whatever the flags.</summary>
        /// <summary>The stand-in has no builder of structured language model nodes (no compiler): null.</summary>
        public ILanguageModelBuilder CreateLanguageModelBuilder()
        {
            return null;
        }

        public IScanner CreateScanner(string stText, bool bComments, bool bPragmas, bool bAttributes, bool bWhitespace)
        {
            return new Scanner(stText);
        }

        public void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid)
        {
            lock (_languageModels)
            {
                _languageModels.RemoveAll(stModel => NamesObject(stModel, objectGuid));
            }
        }

        static bool NamesObject(string stModel, Guid objectGuid)
        {
            XElement root;
            try
            {
                root = XElement.Parse(stModel);
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
            return root.DescendantsAndSelf().Any(e => IsGuid(e.Attribute("object-id"), objectGuid) || IsGuid(e.Attribute("id"), objectGuid));
        }

        static bool IsGuid(XAttribute attr, Guid guid)
        {
            Guid value;
            return attr != null && Guid.TryParse(attr.Value, out value) && value == guid;
        }

        /// <summary>The stand-in keeps no language model of source positions: no expression is found.</summary>
        public IExprement FindExpressionAtSourcePosition(ISourcePosition position, LanguageModelUtilities.WhatToFind whatToFind, out IPreCompileContext pcc)
        {
            pcc = null;
            return null;
        }

        /// <summary>
        /// Makes the signature known as the one of the object. There is no compiler: the caller declares the
        /// signature a compile would give.
        /// </summary>
        public void SetSignature(Guid objectGuid, ISignature signature)
        {
            lock (_signatures)
            {
                _signatures[objectGuid] = signature;
            }
        }

        /// <summary>
        /// The signature declared for the object (SetSignature; no precompile context), else the object's signature in the last
        /// precompile (with that context), else null.
        /// </summary>
        public ISignature FindSignature(Guid objectGuid, out IPreCompileContext pcc)
        {
            pcc = null;
            lock (_signatures)
            {
                ISignature signature;
                if (_signatures.TryGetValue(objectGuid, out signature))
                    return signature;
            }
            PreCompileContext context = _precompiledContext;
            ISignature precompiled = context == null ? null : context.GetSignature(objectGuid);
            if (precompiled != null)
                pcc = context;
            return precompiled;
        }

        /// <summary>
        /// The declared signatures (SetSignature) with that name, ignoring case (the stand-in keeps one set for all projects);
        /// when none is declared, the POUs of that name of the last precompile of the project.
        /// </summary>
        public ISignature[] FindSignaturesByName(int nProjectHandle, Guid objectGuid, string stName)
        {
            ISignature[] declared;
            lock (_signatures)
            {
                declared = _signatures.Values.Where(signature => string.Equals(signature.Name, stName, StringComparison.OrdinalIgnoreCase)).ToArray();
            }
            PreCompileContext context = _precompiledContext;
            if (declared.Length > 0 || context == null || context.ProjectHandle != nProjectHandle || string.IsNullOrEmpty(stName))
                return declared;
            return context.FindSignature(stName);
        }

        /// <summary>The stand-in knows one set of signatures (no library or application scopes): those of the name.</summary>
        public ISignature[] FindSignaturesByName(int nProjectHandle, Guid applicationGuid, Guid objectGuid, string stName)
        {
            return FindSignaturesByName(nProjectHandle, objectGuid, stName);
        }

        /// <summary>The signatures known (the stand-in has no libraries or hidden POUs).</summary>
        public ISignature[] AllPrecompiledSignatures(bool bIncludeLibraries, bool bIncludeHidden)
        {
            lock (_signatures)
            {
                return _signatures.Values.ToArray();
            }
        }

        /// <summary>Whether the bytes hold a value of the type (elementary types and arrays of them; see <see cref="RawValues"/>).</summary>
        public bool CanConvertRaw(byte[] rawValue, ICompiledType type, Guid applicationGuid, ByteOrder byteOrder)
        {
            return RawValues.CanConvert(rawValue, type);
        }

        /// <summary>The value the bytes hold (elementary types and arrays of them; see <see cref="RawValues"/>).</summary>
        public object ConvertRaw(byte[] rawValue, ICompiledType type, Guid applicationGuid, ByteOrder byteOrder)
        {
            return RawValues.ToValue(rawValue, type, byteOrder);
        }

        /// <summary>The bytes of a value of the type (elementary types and arrays of them; see <see cref="RawValues"/>).</summary>
        public byte[] ConvertToRaw(object value, IType type, Guid applicationGuid, ByteOrder byteOrder)
        {
            return RawValues.ToRaw(value, type as ICompiledType, byteOrder);
        }
    }
}
