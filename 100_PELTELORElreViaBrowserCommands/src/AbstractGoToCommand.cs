/*
 * Runs context-menu browsing commands against a logged-in application of the primary project, and
 * opens the editor of a selected declaration, optionally with an online instance preselected.
 * IsVisible chains cheap environment checks, the online login check and the subclass selection
 * check. OpenEditorOfSignature sends the signature either to the primary project or to the project
 * of its source library, and OpenEditor wraps the view opening in a begin/end preselection
 * bracket. The four protected fields form one monitoring state: RegisterInterfaceMonitoringVarref
 * clears it through ReleaseInterfaceMonitoringVarrefs before creating a new interface var ref.
 * RegisterTemporaryWatchVarOnlineVarRef reads _signInstance, which that release resets to null.
 */
namespace PELTELOR.ElreVia.BrowserCommands
{
    using System;
    using System.Drawing;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.OnlineUI;
    using PELTELOR.ElreVia.WatchList;

    public abstract class AbstractGoToCommand
    {
        #region aggregated variables

        /// <summary>
        /// Returned unchanged by Category, so every derived command reports the same command
        /// category.
        /// </summary>
        private static readonly Guid GUID_BROWSINGCOMMANDCATEGORY = new Guid("{17416da3-1630-4ab1-b220-0325594825f3}");

        /// <summary>
        /// Signature of the current instance.
        /// </summary>
        protected ISignature _signInstance = null;

        /// <summary>
        /// Built by RegisterTemporaryWatchVarOnlineVarRef from the instance address and the current
        /// _signInstance, and set to null again by ReleaseInterfaceMonitoringVarrefs.
        /// </summary>
        protected IDynamicInterfaceInstanceWatchVarDescription _dynamicInterfaceInstanceWatchVarDescription;

        /// <summary>
        /// Temporary watch reference whose Changed event is routed to OnOnlineVarRefTempVarChanged;
        /// it is suspended, released and nulled by ReleaseInterfaceMonitoringVarrefs.
        /// </summary>
        protected ITemporaryWatchVarOnlineVarRef _ovrTmpVar;

        /// <summary>
        /// Interface reference created by RegisterInterfaceMonitoringVarref; it raises
        /// ReferencedInstanceAvailable to the handler the caller passed in.
        /// </summary>
        protected IInterfaceOnlineVarRef _itfOvr;

        #endregion aggregated variables

        #region abstract propertys & methods

        public abstract string Description { get; }

        public abstract Icon SmallIcon { get; }

        /// <summary>
        /// Evaluated last in IsVisible, so derived code runs only once a project, frame, active
        /// view and logged-in application exist.
        /// </summary>
        protected abstract bool CurrentSelectionIsValid();

        /// <summary>
        /// Receives every Changed event of _ovrTmpVar, and is also called directly once when the
        /// reference is already monitoring right after it is resumed.
        /// </summary>
        protected abstract void OnOnlineVarRefTempVarChanged(IOnlineVarRef onlineVarRef);

        #endregion abstract propertys & methods

        #region virtual

        public Guid Category
        {
            get { return GUID_BROWSINGCOMMANDCATEGORY; }
        }

        public virtual string ToolTipText
        {
            get { return Description; }
        }

        /// <summary>
        /// The command appears only in context menus. Because &amp;&amp; short-circuits, the engine
        /// null checks run before the online manager lookup, and the subclass selection check runs
        /// only when both pass.
        /// </summary>
        public virtual bool IsVisible(bool bContextMenu)
        {
            return bContextMenu
                && PreconditionsAreMet()
                && ApplicationIsOnline()
                && CurrentSelectionIsValid();
        }

        /// <summary>
        /// Always true; IsVisible is the only gate on whether the command can be used.
        /// </summary>
        public virtual bool Enabled
        {
            get { return true; }
        }

        #endregion

        #region Implementation of ICommand

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        #endregion Implementation of ICommand

        #region Implementation of IBatchableCommand

        /// <summary>
        /// Empty, which matches ExecuteBatchPreprocessingChecks rejecting any batch argument count
        /// other than zero.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        #endregion Implementation of IBatchableCommand

        #region helper methods

        /// <summary>
        /// Gets the active engine application.
        /// </summary>
        /// <value>The active application guid.</value> 
        protected Guid ActiveApplication
        {
            get
            {
                // With no primary project the getter yields Guid.Empty, and the other helpers
                // treat that value as "no active application".
                if (null != APEnvironment.Engine.Projects.PrimaryProject)
                {
                    return APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                }

                return Guid.Empty;
            }
        }

        /// <summary>
        /// Gets the engine handle to the primary project.
        /// </summary>
        /// <value>The primary project.</value> 
        protected IProject PrimaryProject
        {
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject;
            }
        }

        /// <summary>
        /// Determines whether the primary project application is online.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the application is online; otherwise, <c>false</c>.
        /// </returns>
        protected bool ApplicationIsOnline()
        {
            IOnlineApplication online = null;
            online = APEnvironment.OnlineMgr.GetApplication(ActiveApplication);
            if (null == online)
            {
                return false;
            }

            // Requires a login. The base IsValidApplicationState accepts every state, so only an
            // override can narrow visibility by application state.
            return (online.IsLoggedIn && IsValidApplicationState(online.ApplicationState));
        }


        /// <summary>
        /// Determines whether defined application state is valid.
        /// </summary>
        /// <param name="eApplicationState">State of the application.</param>
        /// <returns>
        /// 	<c>true</c> if defined application state is in proper state; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool IsValidApplicationState(ApplicationState eApplicationState)
        {
            // Overridable hook; returning false here hides the command even while logged in.
            return true;
        }
        
        /// <summary>
        /// Determines whether the preconditions are met.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if preconditions are met; otherwise, <c>false</c>.
        /// </returns>
        protected bool PreconditionsAreMet()
        {
            // Frame is tested before Frame.ActiveView so the second test never dereferences a null
            // frame.
            return (ActiveApplication != Guid.Empty &&
                    null != PrimaryProject &&
                    null != APEnvironment.Engine.Frame &&
					null != APEnvironment.Engine.Frame.ActiveView);
        }

		/// <summary>
		/// Gets the selection.
		/// </summary>
		/// <param name="ExpFound">The found expression.</param>
		/// <param name="stExpression">The ST expression.</param>
		/// <param name="ObjectGuid">The object GUID.</param>
		/// <param name="pcc">The precompile context.</param>
		protected void GetSelection(out IExpression6 ExpFound, out string stExpression, out Guid ObjectGuid, out IPreCompileContext pcc)
		{
			// Always searches for the declaration of the selected item, and yields no instance
			// path.
			APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.Declaration, out ExpFound, out stExpression, out ObjectGuid, out pcc);
		}

        /// <summary>
        /// Gets the selected expression, the pre compile context and the instance path of the last found dynamic instance.
        /// </summary>
        /// <param name="ExpFound">The found expression.</param>
        /// <param name="stExpression">The ST expression.</param>
        /// <param name="ObjectGuid">The object GUID.</param>
        /// <param name="pcc">The precompile context.</param>
        /// <param name="stLastFoundCompleteInstancePath">Last found instance path</param>
        protected void GetSelection(out IExpression6 ExpFound, out string stExpression, out Guid ObjectGuid, out IPreCompileContext pcc, out string stLastFoundCompleteInstancePath)
        {
            // Only a GetEditorSelectionHelper can report an instance path; any other helper leaves
            // the path null, so OpenEditor later skips instance preselection.
            GetEditorSelectionHelper GetEditorSelection = APEnvironment.BrowserCommandHelper as GetEditorSelectionHelper;
            if (GetEditorSelection != null)
                GetEditorSelection.GetCurrentSelectionWithInstancePath(WhatToFind.Declaration, out ExpFound, out stExpression, out ObjectGuid, out pcc, out stLastFoundCompleteInstancePath);
            else
            {
                APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.Declaration, out ExpFound, out stExpression, out ObjectGuid, out pcc);
                stLastFoundCompleteInstancePath = null;  
            }
        }

        /// <summary>
        /// Checks, if the given selection is located on the calling stack as local variable.
        /// </summary>
        /// <param name="signPou"></param>
        /// <param name="exp"></param>
        /// <returns>true, if the selection is on the calling stack and located as local variable; else false.</returns>
        protected bool SelectionIsOnStack(ISignature signPou, IExpression6 exp)
        {
            // Resolves the expression in a scope built from the POU signature and the active
            // application; an expression that resolves to no variable counts as not on the stack.
            IScope5 scope = APEnvironment.LanguageModelMgr.CreateScope(signPou, ActiveApplication) as IScope5;
            IVariable var = exp.GetVariable(scope);
            if (var != null && var.GetFlag(VarFlag.Local))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns, if the POU containing the user selection is pre compiled.
        /// </summary>
        /// <param name="signatureOfSelection"></param>
        /// <returns>True, if the POU of the user selection is pre compiled; else false.</returns>
        protected bool SelectionIsCompiledLib(ISignature7 signatureOfSelection)
        {
            // Fetches the signature again from the precompile context that owns the selection, by
            // object guid, and reads the compiled-library flag from that copy.
            ISignature7 sign = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(signatureOfSelection).GetSignature(signatureOfSelection.ObjectGuid) as ISignature7;
            if (sign.IsCompiledLibraryObject)
                return true;
            else
                return false;
        }

        /// <summary>
        /// A null signature opens nothing. A non-empty LibraryPath routes to the library's own
        /// project, and any other signature opens in the primary project.
        /// </summary>
        protected void OpenEditorOfSignature(ISignature7 signatureOfSelection, string stInstancePath, bool bDynamicInstance)
        {
            if (signatureOfSelection != null)
            {
                if (SelectionIsLocatedInSourceLibrary(signatureOfSelection))
                    OpenSourceLibrary(signatureOfSelection, stInstancePath, bDynamicInstance);
                else
                    OpenEditor(PrimaryProject.Handle, signatureOfSelection, stInstancePath, bDynamicInstance);
            }
        }

        private static bool SelectionIsLocatedInSourceLibrary(ISignature7 SignatureOfSelection)
        {
            return SignatureOfSelection.LibraryPath != string.Empty;
        }

        private void OpenSourceLibrary(ISignature7 SignatureOfSelection, string stInstancePath, bool bDynamicInstance)
        {
            // When no loaded project matches the library id, the method returns without opening an
            // editor.
            IProject ProjectOfLib = Helper.GetProjectByLibraryId(SignatureOfSelection.LibraryPath);
            if (null == ProjectOfLib)
                return;

            OpenEditor(ProjectOfLib.Handle, SignatureOfSelection, stInstancePath, bDynamicInstance);
        }

        private void OpenEditor(int ProjectHandle, ISignature7 signatureOfSelection, string stInstancePath, bool bDynamicInstance)
        {
            try
            {
                // The online state is preselected before the view opens so the new editor starts
                // on that instance; the finally block ends it under the same condition.
                if (!string.IsNullOrEmpty(stInstancePath))
                {
                    OnlineState onState = new OnlineState();
                    onState.OnlineApplication = ActiveApplication;
                    onState.InstancePath = stInstancePath;
                    APEnvironment.OnlineUIMgr.BeginPreselectOnlineState(onState);
                }

                IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, signatureOfSelection.ObjectGuid);
                // If the opened view does not support instance preselection, the cast yields null
                // and no dynamic instance name is set.
                ISupportOnlineInstancePreselection2 itfSetInstancePath = APEnvironment.Engine.Frame.OpenEditorView(moStub, Guid.Empty, null) as ISupportOnlineInstancePreselection2;

                if (itfSetInstancePath != null && !string.IsNullOrEmpty(stInstancePath) && bDynamicInstance)
                {
                    string stDynInstanceName = string.Empty;
                    // Function block declarations get a name describing the method or property
                    // accessor; any other POU type gets the plain dynamic-instance text.
                    if (Operator.FbDecl == signatureOfSelection.POUType)
                    {
                        if (signatureOfSelection.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                        {
                            // Property accessors carry a five-character prefix in OrgName, so
                            // OrgName must be at least five characters long. For example
                            // "__getSpeed" splits into "__get" and "Speed" and picks the getter
                            // text; any other prefix picks the setter text.
                            string stPropertyPart = signatureOfSelection.OrgName.Substring(0, 5);
                            string stPropertyName = signatureOfSelection.OrgName.Substring(5);
                            string stResName = "__get" == stPropertyPart ? "DynamicInstancePropertyGetter" : "DynamicInstancePropertySetter";
                            stDynInstanceName = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stResName), stPropertyName);
                        }
                        else
                        {
                            // Non-property methods insert their full OrgName into the resource
                            // format.
                            stDynInstanceName = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DynamicInstanceMethod"), signatureOfSelection.OrgName);
                        }
                    }
                    else
                    {
                        stDynInstanceName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DynamicInstance");
                    }

                    // Runs only for dynamic instances with a non-empty path and a view that
                    // supports preselection.
                    itfSetInstancePath.SetInstancePath(stDynInstanceName, false);
                }
            }
            finally
            {
                // Sits in finally so EndPreselectOnlineState pairs with BeginPreselectOnlineState
                // even when opening the view throws.
                if (!string.IsNullOrEmpty(stInstancePath))
                {
                    APEnvironment.OnlineUIMgr.EndPreselectOnlineState();
                }
            }
        }
        /// <summary>
        /// Gets the name of the qualified application object.
        /// </summary>
        /// <value>The name of the qualified application.</value> 
        protected string QualifiedApplicationName
        {
            get
            {
                // Stays empty when there is no active application, so callers then build names
                // that start with "." from an empty prefix.
                string stLongNamePoint = string.Empty;
                Guid gdActiveApplication = ActiveApplication;
                if (Guid.Empty != gdActiveApplication)
                {
                    int nHandle = PrimaryProject.Handle;
                    IMetaObjectStub moApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, gdActiveApplication);
                    stLongNamePoint = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(moApp);
                }
                return stLongNamePoint;
            }
        }

        /// <summary>
        /// Executes generic batch preprocessing checks.
        /// </summary>
        /// <param name="batchCommand">Batch command.</param>
        /// <param name="arguments">Respective command arguments.</param>
        /// <returns>True if preconditions for command execution are met, false if not.</returns>
        protected bool ExecuteBatchPreprocessingChecks(string[] batchCommand, string[] arguments)
        {
            // A null array throws ArgumentNullException, any argument throws
            // BatchTooManyArgumentsException with zero expected, and a missing frame throws
            // BatchInteractiveException. Only after these does the result depend on
            // PreconditionsAreMet.
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(batchCommand, arguments.Length, 0);
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(batchCommand);
            return PreconditionsAreMet();
        }

        protected void ReleaseInterfaceMonitoringVarrefs()
        {
            if (_itfOvr != null)
            {
                // Monitoring is suspended before the reference is released. The fields are nulled
                // in every case, so a second call only clears fields.
                _itfOvr.SuspendMonitoring();
                _itfOvr.Release();
            }
            _itfOvr = null;

            if (_ovrTmpVar != null)
            {
                _ovrTmpVar.SuspendMonitoring();
                _ovrTmpVar.Release();
            }
            _ovrTmpVar = null;

            // Also clears the instance signature and the watch description so nothing from an
            // earlier registration carries into the next one.
            _signInstance = null;
            _dynamicInterfaceInstanceWatchVarDescription = null;
        }

        protected bool RegisterInterfaceMonitoringVarref(string stExpression, ISignature signatureOfOwningPou, Guid guidOfOwningPou, OnlineVarRefEventHandler eventHandler)
        {
            bool bOk = false;

            // Clearing first keeps at most one interface reference and one temporary watch
            // reference alive per command.
            ReleaseInterfaceMonitoringVarrefs();

            Guid gdActiveApplication = ActiveApplication;

            if (Guid.Empty != gdActiveApplication)
            {
                IVarRef itfOnlineVarRef = null;
                int nHandle = PrimaryProject.Handle;

                // When a watch list view has focus, its selected expression replaces the
                // stExpression argument, whatever foundExpression reports.
                IWatchListView4 itfWatchListView = Helper.GetFocusedWatchListView4();
                if (itfWatchListView != null)
                {
                    bool foundExpression = false;
                    stExpression = itfWatchListView.GetSelectedExpression(false, out foundExpression);
                    // For FB body or declaration POUs, the watch list instance path is prepended
                    // unless the expression already starts with it; for example path
                    // "App.PLC_PRG.fb1" and expression "x" give "App.PLC_PRG.fb1.x".
                    if(signatureOfOwningPou.POUType == Operator.FbBody || signatureOfOwningPou.POUType == Operator.FbDecl)
                    {
                        if ((itfWatchListView.InstancePath != null) &&
                            (!stExpression.StartsWith(itfWatchListView.InstancePath)))
                        {
                            string instanceExpression = itfWatchListView.InstancePath + "." + stExpression;
                            itfOnlineVarRef = APEnvironment.LanguageModelMgr.GetVarReference(gdActiveApplication, itfWatchListView.InstancePath, instanceExpression, nHandle, guidOfOwningPou);
                        }
                    }
                }

                // Fallback qualification by application and POU name: application "Dev.App", POU
                // "FB_A" and expression "itf" give type "Dev.App.FB_A" and expression
                // "Dev.App.FB_A.itf".
                if (itfOnlineVarRef == null)
                {
                    string stQualifiedApplicationName = QualifiedApplicationName;
                    string stQualifiedInstanceTypeName = string.Format("{0}.{1}", stQualifiedApplicationName, signatureOfOwningPou.OrgName);
                    string stQualifiedInstanceExpression = string.Format("{0}.{1}", stQualifiedInstanceTypeName, stExpression);
                    itfOnlineVarRef = APEnvironment.LanguageModelMgr.GetVarReference(gdActiveApplication, stQualifiedInstanceTypeName, stQualifiedInstanceExpression, nHandle, guidOfOwningPou);
                }

                // The data area addresses are read before the helper is handed to the interface
                // reference in Initialize.
                IInterfaceMonitoringHelper itfMonitoringHelper = APEnvironment.CreateInterfaceMonitoringHelper();
                itfMonitoringHelper.ReadAllDataAreaAddresses(gdActiveApplication);

                _itfOvr = APEnvironment.CreateInterfaceOnlineVarRef();
                _itfOvr.Initialize(itfMonitoringHelper, itfOnlineVarRef, gdActiveApplication);
                // The handler is attached before ResumeMonitoring, so it is already in place when
                // monitoring starts.
                _itfOvr.ReferencedInstanceAvailable += eventHandler;
                _itfOvr.ResumeMonitoring();
                // The result is false only when there is no active application; in that case
                // nothing is registered and the earlier references stay released.
                bOk = true;
            }

            return bOk;
        }


        /// <summary>
        /// ulAddressInstance is passed into the watch description together with the application,
        /// its qualified name, _signInstance and the text of varRef's expression.
        /// </summary>
        protected void RegisterTemporaryWatchVarOnlineVarRef(IOnlineVarRef varRef, ulong ulAddressInstance)
        {
            Guid gdActiveApplication = ActiveApplication;
            string stQualifiedName = QualifiedApplicationName;

            _dynamicInterfaceInstanceWatchVarDescription = APEnvironment.CreateDynamicInterfaceInstanceWatchVarDescription();
            _dynamicInterfaceInstanceWatchVarDescription.Initialize(gdActiveApplication, stQualifiedName, ulAddressInstance, false, _signInstance, varRef.Expression.ToString());

            _ovrTmpVar = APEnvironment.CreateTemporaryWatchVarOnlineVarRef();
            _ovrTmpVar.Initialize(gdActiveApplication, _dynamicInterfaceInstanceWatchVarDescription);

            _ovrTmpVar.Changed += new OnlineVarRefEventHandler(OnOnlineVarRefTempVarChanged);
            _ovrTmpVar.ResumeMonitoring();
            // A reference that is already in Monitor state right after resuming gets one direct
            // handler call, so the derived command sees the current value without waiting for a
            // Changed event.
            if (_ovrTmpVar.State == VarRefState.Monitor)
                OnOnlineVarRefTempVarChanged(_ovrTmpVar);
        }
    #endregion methods
    }

}
