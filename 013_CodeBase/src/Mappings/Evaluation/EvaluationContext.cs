using System.Collections.Generic;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core;
using CodeBase.CommonInterfaces;
using CodeBase.Mappings.Evaluation.LanguageModel;

namespace CodeBase.Mappings.Evaluation
{
    /// <summary>
    /// A context class for <see cref="PatternEvaluator"/>
    /// </summary>
    internal class EvaluationContext
    {
        /// <summary>
        /// The performance buffer.
        /// </summary>
        private IPerformanceBuffer _performanceBuffer;

        /// <summary>
        /// Holds the per-application state. The name, POU and global variable caches behind it are
        /// static and shared by every EvaluationContext.
        /// </summary>
        private Context _context;

        /// <summary>Initializes a new instance of the <see cref="EvaluationContext" /> class.</summary>
        /// <param name="projectHandle">The project handle.</param>
        [Obsolete("Old API. Use EvaluationContet(IMetaObjectStub).")]
        public EvaluationContext(int projectHandle)
        {
            _performanceBuffer = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPerformanceBuffer>();
            _context = new Context(projectHandle);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationContext" /> class.
        /// </summary>
        /// <param name="appStub">The application.</param>
        public EvaluationContext(IMetaObjectStub appStub)
        {
            _performanceBuffer = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPerformanceBuffer>();
            _context = new Context(appStub);
        }

        /// <summary>
        /// Gets the active application.
        /// </summary>
        /// <value>The active application.</value>
        public Guid ActiveApplication
        {
            get
            {
                return _context.ActiveApplication;
            }
        }

        /// <summary>
        /// Gets the name of the application.
        /// </summary>
        /// <value>The name of the application.</value>
        public string ApplicationName
        {
            get
            {
                return _context.ApplicationName;
            }
        }

        /// <summary>
        /// Gets the type info.
        /// </summary>
        /// <value>The type info.</value>
        public ITypeInfo TypeInfo
        {
            get
            {
                return _context.TypeInfo;
            }
        }

        /// <summary>
        /// Gets the variable.
        /// </summary>
        /// <param name="pouName">Name of the pou.</param>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns>If the specified POU exists in the project</returns>
        public IVariable GetVariable(string pouName, string variableName)
        {
            // Throws KeyNotFoundException if the POU is not cached. The cached POUs are only
            // programs, global variable lists and the IO config mapping. Variable names are
            // matched ignoring case.
            return _context.Pous[pouName].All.FirstOrDefault(var => string.Equals(var.Name, variableName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Determines whether is application the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        /// <c>true</c> if is application with the specified name; otherwise, <c>false</c>.
        /// </returns>
        public bool IsApplication(string name)
        {
            // Throws if the application name could not be loaded and is null.
            return ApplicationName.Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Gets the pou information.</summary>
        /// <param name="pouName">Name of the pou.</param>
        /// <returns>The pou info.</returns>
        public PouInfo GetPouInfo(string pouName)
        {
            // Looks up a global variable name first. A cached POU of the same name is used only
            // when no global variable matches. Such a result carries a signature but no variable.
            PouInfo pouInfo = _context.GlobalVariables.GetPouInfo(pouName);

            if (pouInfo == null && _context.Pous.ContainsKey(pouName))
            {
                ISignature pouSignature = _context.Pous[pouName];
                // Wraps the POU signature with no variable, so callers can tell a POU reference
                // from a global variable by the Variable being null.
                return new PouInfo
                {
                    Signature = pouSignature,
                };
            }

            return pouInfo;
        }

        /// <summary>Gets the expression.</summary>
        /// <param name="expressionText">The expression text.</param>
        /// <returns>The expression.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method will be kept non-static.")]
        public IExpression GetExpression(string expressionText)
        {
            ILanguageModelManager3 languageModelMgr = (ILanguageModelManager3)SystemInstances.LanguageModelMgr;
            // Builds a standalone parser for the text. It does not depend on the active
            // application, so the result is a syntax tree with no type resolution.
            IScanner scanner = languageModelMgr.CreateScanner(expressionText, true, false, false, false);
            IParser2 parser = (IParser2)languageModelMgr.CreateParser(scanner);
            return parser.ParseExpression();
        }

        /// <summary>
        /// Gets the expression info.
        /// </summary>
        /// <param name="expressionText">The expression text.</param>
        /// <returns>The expression info.</returns>
        public IExpressionInfo GetExpressionInfo(string expressionText)
        {
            return _context.PreCompileContext.GetExpressionInfo(ActiveApplication, expressionText);
        }

        /// <summary>Gets the pre compile scope.</summary>
        /// <param name="signatureGuid">The signature pre compile context.</param>
        /// <returns>The IPrecompileContext for the given signature.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1616:ElementReturnValueDocumentationMustHaveText", Justification = "TODO: Fix and remove this when possible.")]
        public IPrecompileScope5 GetPreCompileScope(Guid signatureGuid)
        {
            return (IPrecompileScope5)_context.PreCompileContext.CreatePrecompileScope(signatureGuid);
        }

        /// <summary>
        /// Gets the identifier info.
        /// </summary>
        /// <param name="accessPath">The access path.</param>
        /// <returns>The identifier info.</returns>
        public IIdentifierInfo GetIdentifierInfo(string accessPath)
        {
            // Strips a leading application name and its dots. For example, with application "App",
            // "App.GVL.x" becomes "GVL.x". The name must be followed by a dot or end the path, so
            // "Application.x" keeps its full name.
            string clearApplicationName = (accessPath + ".").StartsWith(ApplicationName + ".", StringComparison.OrdinalIgnoreCase) ? accessPath.Substring(ApplicationName.Length).TrimStart(new[] { '.' }) : accessPath;
            // The cache is read with the full access path but written with the stripped path. The
            // two keys agree only when no application prefix was removed.
            var identifierInfo = _performanceBuffer.GetStoredIdentifierInfo(accessPath);
            
            if (identifierInfo == null)
            {
                var arrayInfo = _context.PreCompileContext.GetIdentifierInfo(ActiveApplication, clearApplicationName);
                // Only the first candidate is kept. A null result is stored too, so a path that
                // was not found is also remembered.
                identifierInfo = arrayInfo != null ? arrayInfo.FirstOrDefault() : null;
                _performanceBuffer.StoreIdentifierInfo(clearApplicationName, identifierInfo);
            }

            return identifierInfo;
        }

        /// <summary>Holds the pre-compile results.</summary>
        private class Context
        {
            /// <summary>
            /// The need update variables flag.
            /// </summary>
            private static bool _needUpdateVariables;

            /// <summary>
            /// The global variables.
            /// </summary>
            private static GlobalVariables _globalVariables;

            /// <summary>
            /// The pou signatures.
            /// </summary>
            private static Dictionary<string, ISignature> _pous;

            /// <summary>
            /// The name of the application.
            /// </summary>
            private static string _applicationName;

            /// <summary>
            /// The application the static caches were loaded for.
            /// </summary>
            private static Guid _loadedApplication;

            /// <summary>
            /// The project handle.
            /// </summary>
            private int _projectHandle;

            /// <summary>
            /// The pre compile context.
            /// </summary>
            private IPreCompileContext _preCompileContext;

            /// <summary>
            /// Initializes static members of the <see cref="Context"/> class.
            /// </summary>
            static Context()
            {
                // Any signature insert, change or delete marks the caches as stale. The reload
                // waits until the next access to GlobalVariables or Pous.
                void OnSignatureEventSetNeedUpdateVariablesFlag(object sender, SignatureChangedEventArgs e)
                {
                    _needUpdateVariables = true;
                }

                
                // The handlers are attached once per process in the static constructor and are
                // never detached, so they keep the static caches invalidated for the whole
                // session.
                SystemInstances.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
                SystemInstances.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);

                AP.LanguageModelMgr.SignatureInserted += new SignatureChangedEventHandler(OnSignatureEventSetNeedUpdateVariablesFlag);
                AP.LanguageModelMgr.SignatureChanged += new SignatureChangedEventHandler(OnSignatureEventSetNeedUpdateVariablesFlag);
                AP.LanguageModelMgr.SignatureDeleted += new SignatureChangedEventHandler(OnSignatureEventSetNeedUpdateVariablesFlag);
            }

            /// <summary>Initializes a new instance of the <see cref="EvaluationContext" /> class.</summary>
            /// <param name="projectHandle">The project handle.</param>
            [Obsolete("Old API. Use Context(IMetaoObjectStub).")]
            public Context(int projectHandle)
            {
                _projectHandle = projectHandle;
                // Throws if the handle does not belong to a loaded project. The application used
                // is whichever one is active at construction time.
                ActiveApplication = SystemInstances.Engine.Projects.GetProjectByHandle(_projectHandle).ActiveApplication;

                var languageModelMgr = (ILanguageModelManager3)SystemInstances.LanguageModelMgr;
                this.TypeInfo = languageModelMgr.TypeInfo;
                _preCompileContext = languageModelMgr.GetPrecompileContext(this.ActiveApplication);
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Context"/> class.
            /// </summary>
            /// <param name="appStub">The application.</param>
            public Context(IMetaObjectStub appStub)
            {
                // Fails early unless the stub is an application object, because its GUID is used
                // as the application for the precompile context.
                CodeObject.StubContracts.RequireStubNotNullAndOfType<IApplicationObject>(appStub, nameof(appStub));

                _projectHandle = appStub.ProjectHandle;
                ActiveApplication = appStub.ObjectGuid;

                var languageModelMgr = (ILanguageModelManager3)SystemInstances.LanguageModelMgr;
                this.TypeInfo = languageModelMgr.TypeInfo;
                _preCompileContext = languageModelMgr.GetPrecompileContext(this.ActiveApplication);
            }

            /// <summary>Gets the active application.</summary>
            /// <value>The active application.</value>
            public Guid ActiveApplication { get; private set; }

            /// <summary>Gets the name of the application.</summary>
            /// <value>The name of the application.</value>
            public string ApplicationName
            {
                get
                {
                    // The name is loaded only while it is empty or loaded for another application.
                    // A signature change alone does not clear it; only a project switch does.
                    if (string.IsNullOrEmpty(_applicationName) || _loadedApplication != ActiveApplication)
                    {
                        this.LoadApplicationNameAndSignatures();
                        // A full reload also refreshes the POU and variable caches, so the stale
                        // flag can be cleared here as well.
                        _needUpdateVariables = false;
                    }

                    return _applicationName;
                }
            }

            /// <summary>Gets the pre compile context.</summary>
            /// <value>The pre compile context.</value>
            public IPreCompileContext PreCompileContext
            {
                get
                {
                    return _preCompileContext;
                }
            }

            /// <summary>Gets the global variables.</summary>
            /// <value>The global variables.</value>
            public GlobalVariables GlobalVariables
            {
                get
                {
                    // Reloads everything through this instance's precompile context. When several
                    // contexts exist, the static caches are reloaded when the application differs.
                    if (_needUpdateVariables || _globalVariables == null || _loadedApplication != ActiveApplication)
                    {
                        this.LoadApplicationNameAndSignatures();
                        _needUpdateVariables = false;
                    }

                    return _globalVariables;
                }
            }

            /// <summary>Gets the pous.</summary>
            /// <value>The pous.</value>
            public Dictionary<string, ISignature> Pous
            {
                get
                {
                    if (_needUpdateVariables || _pous == null || _loadedApplication != ActiveApplication)
                    {
                        this.LoadApplicationNameAndSignatures();
                        _needUpdateVariables = false;
                    }

                    return _pous;
                }
            }

            /// <summary>Gets the type info.</summary>
            /// <value>The type info.</value>
            public ITypeInfo TypeInfo { get; private set; }

            /// <summary>Handles the PrimaryProjectSwitched event of the Engine.Projects control.</summary>
            /// <param name="oldProject">The old project.</param>
            /// <param name="newProject">The new project.</param>
            private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
            {
                // Clears the name so that the next access to ApplicationName triggers a reload.
                // The stale flag alone would not reload the name.
                _applicationName = null;
                _needUpdateVariables = true;
            }

            /// <summary>Called when [object modified].</summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="ObjectModifiedEventArgs"/> instance containing the event data.</param>
            private static void OnObjectModified(object sender, ObjectModifiedEventArgs e)
            {
                // Any object edit in any project marks the caches as stale, so the next access
                // after an edit pays for a full reload.
                _needUpdateVariables = true;
            }

            /// <summary>Loads the name of the application.</summary>
            private void LoadApplicationNameAndSignatures()
            {
                _loadedApplication = ActiveApplication;
                _applicationName = null;
                // Populate the pou. This will iterate over all objects and this may take some seconds.
                var signatures = new Dictionary<Guid, ISignature>();
                // New collections are created rather than cleared, so a caller still holding the
                // old dictionary keeps a consistent snapshot.
                _pous = new Dictionary<string, ISignature>();

                _globalVariables = new GlobalVariables();
                
                foreach (ISignature pou in _preCompileContext.AllSignatures)
                {
                    // Despite its name, isOkPou is true when the signature has errors. Those
                    // signatures are skipped, so their variables never appear in the caches.
                    var isOkPou = pou.Messages
                        .Where(m => m.Severity == Severity.Error || m.Severity == Severity.FatalError)
                        .Any();

                    if (!isOkPou)
                    {
                        signatures.Add(pou.ObjectGuid, pou);

                        // The IO config globals mapping signature is the only one added under its
                        // own name. Other entries are keyed by the object stub's upper-cased name,
                        // which keeps lookups by upper-case name working.
                        if (pou.POUType == Operator.Config &&
                            pou.Name.Equals("IOCONFIG_GLOBALS_MAPPING", StringComparison.OrdinalIgnoreCase) &&
                            !_pous.ContainsKey(pou.Name))
                        {
                            _pous.Add(pou.Name, pou);
                        }
                    }
                }

                var gvlType = typeof(IGVLObject);
                var logicalGvlType = typeof(ILogicalGVLObject);
                var pouObjectType = typeof(IPOUObject);
                var applicationObjectType = typeof(IApplicationObject);

                // Walks every object in the project to map object GUIDs to names. This is the slow
                // part of the reload.
                foreach (Guid objectGuid in SystemInstances.ObjectMgr.GetAllObjects(_projectHandle))
                {
                    IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(_projectHandle, objectGuid);
                    if (gvlType.IsAssignableFrom(stub.ObjectType) || logicalGvlType.IsAssignableFrom(stub.ObjectType))
                    {
                        ////Adds only global variable lists in the signature cache

                        if (signatures.ContainsKey(stub.ObjectGuid))
                        {
                            // The indexer overwrites instead of adding, so a second object with
                            // the same upper-cased name replaces the first without throwing.
                            _pous[stub.Name.ToUpperInvariant()] = signatures[stub.ObjectGuid];
                        }
                    }
                    else if (pouObjectType.IsAssignableFrom(stub.ObjectType))
                    {
                        ////Adds only programs in the signature cache
                        if (signatures.ContainsKey(stub.ObjectGuid) && signatures[stub.ObjectGuid].POUType == Operator.Program)
                        {
                            _pous[stub.Name.ToUpperInvariant()] = signatures[stub.ObjectGuid];
                        }
                    }
                    else if (applicationObjectType.IsAssignableFrom(stub.ObjectType))
                    {
                        // If the project holds several applications, only the active one sets
                        // the name.
                        if (stub.ObjectGuid == ActiveApplication)
                        {
                            _applicationName = stub.Name;
                        }
                    }
                }

                // Only Config signatures feed the global variables, which covers global variable
                // lists and the IO config mapping but not programs.
                foreach (KeyValuePair<string, ISignature> pouItem in _pous)
                {
                    ISignature pouSignature = pouItem.Value;
                    if (pouSignature.POUType == Operator.Config)
                    {
                        _globalVariables.Add(pouSignature);
                    }
                }
            }
        }

        /// <summary>Holds the information of a variable.</summary>
        private class GlobalVariables
        {
            /// <summary>
            /// The variables
            /// </summary>
            private Dictionary<string, PouInfo> _variables = new Dictionary<string, PouInfo>(StringComparer.OrdinalIgnoreCase);

            /// <summary>Adds the specified POU.</summary>
            /// <param name="pouSignature">The POU signature.</param>
            public void Add(ISignature pouSignature)
            {
                foreach (IVariable variable in pouSignature.All)
                {
                    string variableName = variable.Name;
                    if (!this.ContainsVariable(variableName))
                    {
                        // Names are case-insensitive here, like the lookups elsewhere.
                        _variables.Add(variableName, new PouInfo
                        {
                            Variable = variable,
                            Signature = pouSignature,
                        });
                    }
                    else
                    {
                        // A name declared in several lists keeps its first entry but is marked
                        // ambiguous, so callers can refuse to resolve it.
                        _variables[variableName].IsAmbiguous = true;
                    }
                }
            }

            /// <summary>Determines whether [contains variable] [the specified variable name].</summary>
            /// <param name="variableName">Name of the variable.</param>
            /// <returns><c>true</c> if [contains variable] [the specified variable name]; otherwise, <c>false</c>.</returns>
            public bool ContainsVariable(string variableName)
            {
                return _variables.ContainsKey(variableName);
            }

            /// <summary>Gets the pou information.</summary>
            /// <param name="variableName">Name of the variable.</param>
            /// <returns>The pou info.</returns>
            public PouInfo GetPouInfo(string variableName)
            {
                if (!this.ContainsVariable(variableName))
                {
                    return null;
                }

                return _variables[variableName];
            }
        }
    }
}
