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
    public class LanguageModelManager : ILanguageModelManager26, ILanguageModelManager24
    {
        PreCompileContext _precompiledContext;
        int _nNextPrecompileId = 1;

        /// <summary>
        /// Precompiles the POUs of the project for the application (the real host does it in the background after each
        /// change; the stand-in when asked): their signatures and variables, read from their textual declarations.
        /// </summary>
        public void Precompile(int nProjectHandle, Guid applicationGuid)
        {
            var objectManager = ComponentManager.Singleton.GetSystemInstance<Core.Objects.IObjectManager>();
            _precompiledContext = PreCompileContext.Build(objectManager, nProjectHandle, applicationGuid, ref _nNextPrecompileId);
        }

        /// <summary>The context of the last <see cref="Precompile"/>, else null.</summary>
        internal PreCompileContext PrecompiledContext
        {
            get { return _precompiledContext; }
        }

        public ISignature GetSignatureForPrecompileID(int nPrecompileId)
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
            return IsHiddenSignature(signature, flags) || (variable != null && variable.HasAttribute("hide"));
        }

        /// <summary>The stand-in precompiles at once when asked (<see cref="Precompile"/>): always up to date.</summary>
        public bool PrecompileInformationUpToDate
        {
            get { return true; }
        }

        readonly List<string> _languageModels = new List<string>();
        readonly List<IStructuredLanguageModelProvider> _structuredProviders = new List<IStructuredLanguageModelProvider>();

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

        CompiledApplication GetApplication(Guid applicationGuid)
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

        public IParser CreateParser(IScanner scanner)
        {
            var standInScanner = scanner as Scanner;
            if (standInScanner == null)
                throw new ArgumentException("The scanner was not made by this language model manager.", "scanner");
            return new Parser(standInScanner);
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

        public IPreCompileContext GetPrecompileContext(Guid applicationGuid)
        {
            return null;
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
        public IScope CreateScope(ISignature signature, Guid applicationGuid)
        {
            return null;
        }

        /// <summary>There is no compiler: no variable can be resolved.</summary>
        public IVarRef GetVarReference(Guid applicationGuid, string stInstancePath, string stExpression, int nProjectHandle, Guid objectGuid)
        {
            return null;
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
        public void ProcessQueuedLibraryPreCompileContexts(bool bWait)
        {
        }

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
        public void Compile(Guid applicationGuid)
        {
            BeforeCompile?.Invoke(this, new CompileEventArgs(applicationGuid));
            // There is no code generator: the AfterGenerateCode handlers are told at the end of the compile.
            AfterGenerateCode?.Invoke(this, new CompileEventArgs(applicationGuid));
            // There is no memory to locate either: the location handlers are told before the compile ends.
            BeforeLocation?.Invoke(this, new CompileEventArgs(applicationGuid));
            AfterLocation?.Invoke(this, new CompileEventArgs(applicationGuid));
            AfterCompile?.Invoke(this, new CompileEventArgs(applicationGuid));
        }

        public event CompileEventHandler BeforeCompile;

        /// <summary>Told at the end of <see cref="Compile"/>.</summary>
        public event CompileEventHandler AfterCompile;

        /// <summary>Told in <see cref="Compile"/>, after the code generation.</summary>
        public event CompileEventHandler BeforeLocation;

        /// <summary>Told in <see cref="Compile"/>, before the compile ends.</summary>
        public event CompileEventHandler AfterLocation;

        /// <summary>The stand-in adds no late language models: never raised.</summary>
        public event AddLanguageModelEventHandler AddLateLanguageModel { add { } remove { } }

        public event CompileEventHandler AfterGenerateCode;

        /// <summary>The stand-in loads no libraries lazily: it is never raised.</summary>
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

        /// <summary>The signature declared for the object (SetSignature), or null; there is no precompile context.</summary>
        public ISignature FindSignature(Guid objectGuid, out IPreCompileContext pcc)
        {
            pcc = null;
            lock (_signatures)
            {
                ISignature signature;
                return _signatures.TryGetValue(objectGuid, out signature) ? signature : null;
            }
        }

        /// <summary>The declared signatures (SetSignature) with that name, ignoring case; the stand-in keeps one set for all projects.</summary>
        public ISignature[] FindSignaturesByName(int nProjectHandle, Guid objectGuid, string stName)
        {
            lock (_signatures)
            {
                return _signatures.Values.Where(signature => string.Equals(signature.Name, stName, StringComparison.OrdinalIgnoreCase)).ToArray();
            }
        }

        /// <summary>The stand-in's online values are values, not raw bytes: nothing to convert.</summary>
        public bool CanConvertRaw(byte[] rawValue, ICompiledType type, Guid applicationGuid, ByteOrder byteOrder)
        {
            return false;
        }

        public object ConvertRaw(byte[] rawValue, ICompiledType type, Guid applicationGuid, ByteOrder byteOrder)
        {
            throw new NotSupportedException("The stand-in host has no raw values to convert.");
        }
    }
}
