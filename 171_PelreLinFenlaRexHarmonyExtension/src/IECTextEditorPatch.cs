/*
 * Turns toolbox items dropped onto the IEC text editor into structured-text snippets:
 * control-statement items become fixed templates, and function or function block items become a
 * call text built from the signature found in the language model, optionally prefixed with an
 * auto-declared instance name. The Harmony prefix pulls the drop event args from the patched
 * handler's arguments and sets TextToDrop from IntelligentInputInfoCreator.GetDropText. Function
 * lookups load the item's library, find the enclosing application, resolve the signature and any
 * alias, then format arguments with the editor's input-assistant formatters. APEnvironment and
 * DependencyBag form a lazily built service locator whose providers are filled by the component
 * model on first use.
 */
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls.Controls;
using QueryTextToDropEventArgs = PELTELOR.ElreVia.Controls.Controls.QueryTextToDropEventArgs;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.DataRepository;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Progress;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Settings;
using PELTELOR.ElreVia.ToolBox;
using PelreLin.FenlaRex.EvvoLia.Itf;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.ToolBoxItemLibraryLoadService;


namespace PelreLin.FenlaRex.HarmonyExtension.IECTextEditorPatch
{
    /// <summary>
    /// Provides access to application wide instances.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Provides access to application wide instances.
        /// </summary>
        /// <remarks>A.K.A. Service Locator Pattern.</remarks>
        static System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());


        /// <summary>
        /// Initializes the application runtime.
        /// </summary>
        public static void Initialize()
        {
            ;
        }


        /// <summary>
        /// Gets the ELREVIA Object Manager instance.
        /// </summary>
        /// <value>An object implementing the <see cref="PELTELOR.ElreVia.Core.Objects.IObjectManager20"/> interface.</value>
        public static PELTELOR.ElreVia.Core.Objects.IObjectManager20 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;


        /// <summary>
        /// Gets the ELREVIA engine instance.
        /// </summary>
        /// <value>An object implementing the <see cref="PELTELOR.ElreVia.Core.IEngine"/> interface.</value>
        public static PELTELOR.ElreVia.Core.IEngine Engine => s_bag.Value.ElreViaEngineProvider.Value;

        /// <summary>
        /// Unlike the shared-provider properties, which return Value, this property calls the
        /// provider's Create on every read.
        /// </summary>
        public static IToolBoxItemLibraryLoadHelper CreateToolBoxItemLibraryLoadHelper => s_bag.Value.ToolBoxItemLibraryLoadHelperProvider.Create();

        public static ILanguageModelManager17 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static IAutoDeclareService CreateAutoDeclareService()
        {
            return s_bag.Value.AutoDeclareServiceProvider.Create();
        }

        public static IAutoNameServiceProvider CreateAutoNameService()
        {
            return s_bag.Value.AutoNameServiceProvider.Create();
        }
    }
    /// <summary>
    /// The constructor asks the component model to fill the attributed properties; providers marked
    /// Shared = true are read through Value, the others through Create.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // The provider properties stay null until this call returns, so no APEnvironment
            // accessor may be used before the bag is constructed.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #region IDependencyInjectable members
        public void InjectionComplete()
        {
            ;
        }
        #endregion

        /// <summary>
        /// Gets the shared instance of Object Manager provider.
        /// </summary>
        /// <value>An object that implements the <see cref="PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider&lt;IObjectManager&gt;"/> interface.</value>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager20> ObjectMgrProvider { get; private set; }


        /// <summary>
        /// Gets the shared instance of ELREVIA engine provider.
        /// </summary>
        /// <value>An object that implements the <see cref="PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider&lt;IEngine&gt;"/> interface.</value>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> ElreViaEngineProvider { get; private set; }

        /// <summary>
        /// Gets the shared instance of the language model manager provider.
        /// </summary>
        /// <value>An object that implements the <see cref="PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17"/> interface.</value>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// These providers are not shared and are used only through Create in APEnvironment.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IToolBoxItemLibraryLoadHelper> ToolBoxItemLibraryLoadHelperProvider { get; private set; }
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IAutoDeclareService> AutoDeclareServiceProvider { get; private set; }
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IAutoNameServiceProvider> AutoNameServiceProvider
        {
            get; private set;
        }
    }
    /// <summary>
    /// Targets IECTextEditor.OnTextAreaQueryTextToDrop; the identifier string is passed through
    /// unchanged.
    /// </summary>
    [DiaAutoHarmonyPatchAttribute("{5E1DBCAF-BEE6-4189-BA51-8819A5EA437C}", "PELTELOR.ElreVia.IECTextEditor.IECTextEditor", "OnTextAreaQueryTextToDrop")]
    public static class IECTextEditorPatch
    {
        /// <summary>
        /// Harmony prefix: returning true lets the original drop handler run, returning false skips
        /// it after TextToDrop has been set; every early exit returns true so unexpected editors or
        /// arguments keep the default behaviour.
        /// </summary>
        static bool Prefix(object __instance, object[] __args)
        {
            var iecTextEditor = __instance as IIECTextEditor;
            if (iecTextEditor == null)
                return true;

            QueryTextToDropEventArgs Qe;
            // The event args are read from the second argument; fewer than two arguments or a
            // different type defer to the original handler.
            if (__args != null && __args.Length >= 2)
            {
                Qe = __args[1] as QueryTextToDropEventArgs;
                if (Qe == null)
                    return true;
            }
            else
                return true;
            // Only the extended args expose DataObject, and only drops carrying the toolbox data
            // format are handled here; other drops fall through to the original.
            var qe2 = Qe as QueryTextToDropEventArgs2;
            if (qe2 != null && qe2.DataObject != null &&

                qe2.DataObject.GetDataPresent(DeltaToolBoxData.DeltaToolBoxDataFormat))
            {
                var inputAssistantTarget = iecTextEditor as IInputAssistantTarget3;
                // In a declaration editor, or one without the input-assistant interface, the drop
                // is consumed with empty text so the toolbox item inserts nothing.
                if (inputAssistantTarget == null || inputAssistantTarget.IsDeclarationEditor())
                {
                    Qe.TextToDrop = string.Empty;
                    return false;
                }
                // The payload in this format is cast directly, so data of another type would throw
                // InvalidCastException.
                ICalleTiaItem calleTiaItem = (ICalleTiaItem)qe2.DataObject.GetData(DeltaToolBoxData.DeltaToolBoxDataFormat);
                Qe.TextToDrop = IntelligentInputInfoCreator.GetDropText(iecTextEditor, calleTiaItem);
                return false;
            }
            return true;
        }
    }

    public static partial class IntelligentInputInfoCreator
    {
        /// <summary>
        /// Templates use "\n" line breaks and tab indents; the TRUE conditions and placeholders
        /// such as expression, label1, finalvalue and increment are inserted as-is for the user to
        /// replace.
        /// </summary>
        private const string IF_STATEMENT = "IF TRUE THEN" + "\n" +
           "\t;" + "\n" +
           "ELSE" + "\n" +
           "\t;" + "\n" +
           "END_IF";

        private const string CASE_STATEMENT = "CASE expression OF" + "\n" +
                        "\t" + "label1 :;" + "\n" +
                        "ELSE" + "\n" +
                        "\t;" + "\n" +
                        "END_CASE";

        private const string FOR_STATEMENT = "FOR i:=0 TO finalvalue BY increment DO" + "\n" +
                       "\t;" + "\n" +
                       "END_FOR";

        private const string WHILE_STATEMENT = "WHILE TRUE DO" + "\n" +
                    "\t;" + "\n" +
                    "END_WHILE";

        private const string REPEAT_STATEMENT = "REPEAT" + "\n" +
                        "\t;" + "\n" +
                        "UNTIL TRUE" + "\n" +
                        "END_REPEAT";
        /// <summary>
        /// Cached on first use by the LanguageModelUtilities property below.
        /// </summary>
        static PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities _languageModelUtilities;
        /// <summary>
        /// A null item gives an empty string, functions and function blocks get a computed call
        /// text, the five control statements get their templates, and any other operator yields an
        /// empty string.
        /// </summary>
        public static string GetDropText(IIECTextEditor editor, ICalleTiaItem calleTiaItem)
        {
            if (calleTiaItem == null)
                return string.Empty;
            switch (calleTiaItem.Operator)
            {
                case Operator.Function:
                case Operator.FunctionBlock:
                    return GetIntelligentInputInfo(editor, calleTiaItem);

                case Operator.If:
                    return IF_STATEMENT;
                case Operator.For:
                    return FOR_STATEMENT;
                case Operator.While:
                    return WHILE_STATEMENT;
                case Operator.Case:
                    return CASE_STATEMENT;
                case Operator.Repeat:
                    return REPEAT_STATEMENT;
                default:
                    return string.Empty;

            }
        }
        /// <summary>
        /// The item's library is loaded before the signature lookup so its types can be found; the
        /// result is a prefix plus the formatted argument list with CRLF turned into LF to match
        /// the templates, e.g. if AutoDeclareVariable returns a name, that name replaces
        /// calleTiaItem.Name as the prefix.
        /// </summary>
        private static string GetIntelligentInputInfo(IIECTextEditor editor, ICalleTiaItem calleTiaItem)
        {
            if (editor == null)
                return string.Empty;
            // The result of TryLoadLibrary is not checked; ApplicationGuid yields Guid.Empty when
            // no application ancestor exists.
            APEnvironment.CreateToolBoxItemLibraryLoadHelper.TryLoadLibrary(ApplicationGuid(editor), calleTiaItem.LibTitle);




            var inputAssistantTarget = editor as IInputAssistantTarget3;
            if (inputAssistantTarget == null)
                return string.Empty;
            bool isInstance;
            ISignature signature = GetSignature(editor, calleTiaItem.Name, out isInstance);
            // Alias resolution runs before the null check because ResolveAlias itself ignores a
            // null signature.
            ResolveAlias(ref signature, editor);
            if (signature == null)
                return string.Empty;
            if (!(editor is IInputAssistantTarget))
                return string.Empty;

            // A formatter exists only for Function and FunctionBlock POU types, so any other
            // signature ends in an empty string.
            var inputFormatter = GetInputFormatter(signature, inputAssistantTarget);
            if (inputFormatter == null)
                return string.Empty;

            string autoDeclareVariable = AutoDeclareVariable(editor, signature, isInstance);
            if (!string.IsNullOrEmpty(autoDeclareVariable))
                return autoDeclareVariable + inputFormatter.FormatString(signature).Replace("\r\n", "\n");
            else
                return calleTiaItem.Name + inputFormatter.FormatString(signature).Replace("\r\n", "\n");
        }

        /// <summary>
        /// A name is produced only for a function block type that is not already an instance: the
        /// auto-name service proposes a name from signature.OrgName and the auto-declare service
        /// declares it; functions, instances or a missing IAutoDeclareService3 give an empty string
        /// so the caller falls back to the item name.
        /// </summary>
        internal static string AutoDeclareVariable(IIECTextEditor editor, ISignature signature, bool isInstance)
        {
            if (signature == null)
                return string.Empty;

            string autoVarName = string.Empty;
            if (!isInstance && signature.POUType == Operator.FunctionBlock)
            {
                string autoName = APEnvironment.CreateAutoNameService().AutoNameSerice.GetNameProposal(editor.ProjectHandle, editor.ObjectGuid, signature.OrgName);
                var autoDeclareService = APEnvironment.CreateAutoDeclareService() as IAutoDeclareService3;

                if (autoDeclareService != null)
                {
                    var autoDeclare = autoDeclareService.Invoke(editor, signature.Name, autoName);
                    // A null declaration result also gives an empty string rather than null.
                    autoVarName = autoDeclare == null ? string.Empty : autoDeclare.Name;
                }
            }
            return autoVarName;
        }

        /// <summary>
        /// Walks up the parent chain from the editor's object and returns the first ancestor whose
        /// ObjectType is assignable to IApplicationObject; the editor's own object is never tested,
        /// and reaching a parent that does not exist returns Guid.Empty.
        /// </summary>
        internal static Guid ApplicationGuid(IEditor editor)
        {
            var objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, editor.ObjectGuid);
            while (true)
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(editor.ProjectHandle, objectStub.ParentObjectGuid))
                    return Guid.Empty;
                else
                {
                    objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, objectStub.ParentObjectGuid);
                    if (typeof(IApplicationObject).IsAssignableFrom(objectStub.ObjectType))
                        return objectStub.ObjectGuid;
                }
            }
        }

        /// <summary>
        /// Only signatures flagged as Alias are replaced, by the one resolved in a precompile scope
        /// created for the editor's object; without a precompile context the signature is left
        /// unchanged.
        /// </summary>
        static void ResolveAlias(ref ISignature signature, IEditor textEditor)
        {
            if (signature != null && signature.GetFlag(SignatureFlag.Alias))
            {
                Guid applicationGuid = ApplicationGuid(textEditor);
                var preComp = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);
                if (preComp != null)
                {
                    var scope = preComp.CreatePrecompileScope(textEditor.ObjectGuid) as IPrecompileScope6;

                    var preCompUtilities = LanguageModelUtilities.PreCompileUtils as PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities7;
                    signature = preCompUtilities.ResolveAlias(signature, scope);
                }
            }
        }
        /// <summary>
        /// isInstance is set to false before any exit; the result is null when there is no editor
        /// or no precompile context for the enclosing application.
        /// </summary>
        private static ISignature GetSignature(IEditor textEditor, string typeOrInstance, out bool isInstance)
        {
            isInstance = false;
            if (textEditor == null)
                return null;


            Guid applicationGuid = ApplicationGuid(textEditor);

            var preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);
            if (preCompileContext == null)
                return null;

            return Getsig(textEditor, preCompileContext, typeOrInstance, out isInstance);
        }

        /// <summary>
        /// The name is first looked up as an identifier relative to the editor's object, using only
        /// the first match: a variable means the name is an instance and ObtainSignature fills the
        /// signature, otherwise the identifier's own signature is used.
        /// </summary>
        private static ISignature Getsig(IEditor textEditor, IPreCompileContext precompileContext, string typeOrInstance, out bool isInstance)
        {
            isInstance = false;
            ISignature signature = null;


            // Lookups here use the primary project's handle, not the editor's ProjectHandle.
            int primaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid objectGuid = textEditor.ObjectGuid;

            var identifierInfo = precompileContext.GetIdentifierInfo(objectGuid, typeOrInstance);

            if (identifierInfo != null && identifierInfo.Length > 0)
            {
                var idInfo = identifierInfo[0] as PELTELOR.ElreVia.Core.LanguageModel.IIdentifierInfo2;
                if (idInfo.Variable != null)
                {
                    isInstance = true;
                    ObtainSignature(idInfo, primaryProject, objectGuid, ref signature);
                }
                else
                {
                    signature = idInfo.Signature;
                }
            }
            // Falls back to a name search in the language model manager when the identifier lookup
            // gave nothing, again taking only the first result; null is returned if both fail.
            if (signature == null)
            {
                ISignature[] elements = APEnvironment.LanguageModelMgr.FindSignaturesByName(primaryProject, objectGuid, typeOrInstance);
                if (elements != null && elements.Length > 0)
                {
                    signature = elements[0];
                }
            }
            return signature;
        }


        private static IInputAssistantArgumentsFormatter GetInputFormatter(ISignature signature, IInputAssistantTarget inputAssistantTarget)
        {
            switch (signature.POUType)
            {
                case Operator.Function:
                    return inputAssistantTarget.FunctionArgumentsFormatter;
                case Operator.FunctionBlock:
                    return inputAssistantTarget.FunctionBlockArgumentsFormatter;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Fetches the system instance on first read and keeps it in the static field for later
        /// calls.
        /// </summary>
        private static ILanguageModelUtilities LanguageModelUtilities
        {
            get
            {
                _languageModelUtilities = _languageModelUtilities ?? ComponentManager.Singleton.GetSystemInstance<ILanguageModelUtilities>();
                return _languageModelUtilities;
            }
        }
    }
}
