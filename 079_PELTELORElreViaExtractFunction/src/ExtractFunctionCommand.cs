/*
 * Implements the extract-function refactoring as a standard command that moves a selected range of
 * statements into a new function or method and leaves a call in its place. The interactive path
 * captures the focused IEC text editor's project handle, object guid and absolute selection as
 * four strings. ExecuteBatch parses them back, saves editors, finishes precompile checks,
 * validates the selection into a configuration, lets the dialog refine it and then performs the
 * extraction. The new object and the text replacement are recorded in one compound undo action.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.StaticAnalysis;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.ExtractFunction.Dialog;

namespace PELTELOR.ElreVia.ExtractFunction {
    [TypeGuid("{AF7938BE-E59D-4998-83A9-4C85F67DEF23}")]
    [AssociatedOnlineHelpTopic("elrevia_static_analysis.chm::/_san_cmd_extract_function.htm")]
    public class ExtractFunctionCommand : IStandardCommand {

        /// <summary>
        /// Command words under which batch execution is registered; BatchCommand returns them and
        /// the argument-count exceptions report them.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[]{"refactor", "extractfunction"};
        private static readonly Guid GUID_POUNAMESPACE       = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
        private static readonly Guid GUID_REFACTORING_CATERGORY = new Guid("{B0461969-9735-498F-B05D-4520385BEDE5}");

        #region batch support
        /// <summary>
        /// Produces the strings in the order ExecuteBatch(string[]) reads them. For example, a
        /// range mapped to position 120 with length 40 in project 3 gives {"3", guid, "120", "40"}.
        /// </summary>
        public String[] CreateBatchArguments() {
            IIECTextEditor focused = GetFocusedIECTextEditView();

            Guid objectGuid = focused.Editor.ObjectGuid;
            int projectHandle = focused.Editor.ProjectHandle;
            Core.Views.SourceRange range = GetSelectedSourceRange(projectHandle, focused, objectGuid);

            return new[]{
                    projectHandle.ToString(),
                    objectGuid.ToString(),
                    range.Position.ToString(),
                    range.Length.ToString()
            };
        }

        public string[] BatchCommand {
            get {return BATCH_COMMAND;}
        }

        /// <summary>
        /// Exactly four arguments are accepted, and fewer or more raise the batch exceptions with
        /// an expected count of 4. Each parse throws on malformed text. The offset is read as long
        /// and the length as int, matching the SourceRange constructor.
        /// </summary>
        public void ExecuteBatch(string[] arguments) {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length < 4)
                throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 4);
            if (arguments.Length > 4)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 4);

            int projectHandle = int.Parse(arguments[0]);
            Guid objectGuid = Guid.Parse(arguments[1]);
            long rangeOffset = long.Parse(arguments[2]);
            int rangeLength = int.Parse(arguments[3]);

            ExecuteBatch(projectHandle, objectGuid, new SourceRange(rangeOffset, rangeLength));
        }

        /// <summary>
        /// This call does not return until the refactoring is done.
        /// </summary>
        public void ExecuteBatch(int projectHandle, Guid objectGuid, Core.Views.SourceRange sourceRange) {
            // flush all unsaved changes to editor files ...
            ((Core.IEngine)APEnvironment.Engine).EditorManager.SaveAllEditors( true );

            // make precom as up to date as possible
            ((ILanguageModelManager22)APEnvironment.LanguageModelMgr).FinishPrecompileChecks();

            // The precompile context is keyed by the application that contains the object, so the
            // application guid is looked up first.
            Guid poug = Helper.GetApplicationGuid(projectHandle, objectGuid);
            IPreCompileContext2 preComCon   = (IPreCompileContext2) ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(poug);

            // A null configuration means validation failed and CreateConfiguration already showed
            // the error, so nothing more is reported here.
            ExtractFunctionConfiguration config = CreateConfiguration(projectHandle, preComCon, objectGuid, sourceRange);
            if (config == null)
                return; /// user likely cancelled.

            // Any result other than OK discards the configuration. On OK, the dialog model's final
            // configuration replaces the initial one and is what gets performed.
            using (var dialog = new ExtractFunctionDialog(config, preComCon)) {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
                    config = null;
                }else {
                    config = dialog.Model.FinalConfiguration;
                }
            }
            if (config == null)
                return; /// user likely cancelled.

            PerformExtractFunction(config);
        }

#endregion

        /// <summary>
        /// Returns null, if not possible and a message was shown
        /// </summary>
        public ExtractFunctionConfiguration CreateConfiguration(int projectHandle, IPreCompileContext2 preComCon, Guid objectGuid, Core.Views.SourceRange sourceRange) {
            // The validator returns either an Okay result holding the adjusted selection and
            // statements, or a failure; anything that is not Okay is handled as
            // ExtractionValidationResult_Failed.
            var result = ExtractionPerformer.ValidateAndChooseExtraction(projectHandle, preComCon, objectGuid, sourceRange);

            var okay = result as ExtractionValidationResult_Okay;
            if (okay == null) {
                var message = (ExtractionValidationResult_Failed) result;
                // The error is shown here, which is why callers treat a null return as already
                // reported.
                APEnvironment.MessageService.Error(message.LocalicedMessage, result.ToString(), Array.Empty<object>());
                return null;
            }

            // The dialog starts from these defaults: the validator's updated selection instead of
            // the raw one, no pool placement, formal parameter assignment, parameters in default
            // order, and a name derived from the signature and the found parameters.
            var sig = (ISignature7) preComCon.GetSignature(objectGuid);
            var parameters = ExtractionPerformer.FindParameters(preComCon, sig, okay.SelectedStatements);
            return new ExtractFunctionConfiguration {
                Signature       = sig,
                PreCom          = preComCon,
                ProjectHandle   = projectHandle,
                SourceRange     = okay.UpdatedSelection,
                PlaceInPool     = false,
                FormalAssignParameters  = true,

                Parameters = ExtractionPerformer.DefaultOrderParameters(preComCon, sig, parameters),
                NewName         = ExtractionPerformer.GetDefaultExtractName(sig, parameters)
            };
        }

        private void PerformExtractFunction(ExtractFunctionConfiguration config) {

            // Perform produces the new interface, implementation and call text. The caller's meta
            // object is read for its parent and as the target of the replacement.
            var result = ExtractionPerformer.Perform(config);
            var callerMo = APEnvironment.ObjectMgr.GetObjectToRead(config.ProjectHandle, config.PouGuid);

            Core.Objects.IObject newPOU;
            Guid parentGuid;
            // The new object and its parent are decided before the undo action opens, so an
            // unknown result type throws before any compound action starts.
            CreateNewPOU(result, callerMo, out newPOU, out parentGuid);

            // The replacement covers config.SourceRange with result.NewCall; it is only applied
            // when Redo runs below.
            var replaceText = UndoableReplaceTextAction.FromSourceRange(callerMo, config.SourceRange, result.NewCall);

            var undoManager = APEnvironment.ObjectMgr.GetUndoManager(config.ProjectHandle);
            try {
                // Adding the object and replacing the text form one compound action, so a single
                // undo reverts both. The finally block ends the compound action even if either
                // step throws.
                undoManager.BeginCompoundAction(string.Empty);

                APEnvironment.ObjectMgr.AddObject(config.ProjectHandle, parentGuid, Guid.NewGuid(), newPOU, config.NewName, -1);

                replaceText.Redo(); // also updates editor ..
                // Registering the already applied action lets the undo manager reverse the text
                // change.
                undoManager.AddAction(replaceText);
            }finally {
                undoManager.EndCompoundAction();
            }
        }

        /// <summary>
        /// Method results (FunctionBlockCall) are placed under the caller when its signature is a
        /// function block or program, and under that signature's parent object otherwise. Function
        /// results go under the caller's parent object, or get Guid.Empty as parent when
        /// PlaceInPool is set.
        /// </summary>
        private void CreateNewPOU(ExtractFunctionResult result, IMetaObject callerMo, out Core.Objects.IObject newPOU, out Guid parentGuid) {
            if (result.ResultPouType == Operator.FunctionBlockCall) {
                newPOU = Helper.CreatePOUMethodObject(result.NewInterface, result.NewImplementation);
                var config = result.OriginalConfig;

                // get pou for the owner

                ISignature7 pou = (ISignature7) APEnvironment.LanguageModelMgr.FindSignature(config.PouGuid);

                if (pou.POUType == Operator.FunctionBlock || pou.POUType == Operator.Program) {
                    parentGuid = pou.ObjectGuid;
                }else {
                    parentGuid = pou.ParentObjectGuid;
                }
            }else if (result.ResultPouType == Operator.Function) {
                newPOU = Helper.CreatePOUFunctionObject(result.NewInterface, result.NewImplementation);

                if (result.OriginalConfig.PlaceInPool) {
                    parentGuid = Guid.Empty;
                }else {
                    parentGuid = callerMo.ParentObjectGuid;
                }
            }else {
                // Only method (FunctionBlockCall) and Function results are handled; any other type stops before any
                // object is added.
                throw new InvalidOperationException($"Unkown extract type: {result.ResultPouType}");
            }
        }

        #region FindCaller
        /// <summary>
        /// Returns null when there is no engine, frame, active view or pane list, or when no
        /// focused pane is an IIECTextEditor. Otherwise it returns the first focused pane of that
        /// type.
        /// </summary>
        private static IIECTextEditor GetFocusedIECTextEditView() {
            IView activeView = ((Core.IEngine)APEnvironment.Engine)?.Frame?.ActiveView;
            if (activeView == null)
                return null;
            var panes = activeView.Panes;
            if (panes == null)
                return null;
            return panes.Where(p => p.ContainsFocus).OfType<IIECTextEditor>().FirstOrDefault();
        }

        /// <summary>
        /// The editor reports its selection as a position and length. GetAbsoluteSourceRange maps
        /// it through a position-offset mapping over the object's implementation text document,
        /// giving the absolute range that CreateBatchArguments passes on.
        /// </summary>
        private static SourceRange GetSelectedSourceRange(int projectHandle, IIECTextEditor focused, Guid objectGuid) {
            var implText = Helper.GetPOUImplementationTextdocument(APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object);
            long selectionPos;
            int selectionLen;
            focused.GetSelection(out selectionPos, out selectionLen);

            var sourceRange = new SourceRange(selectionPos, selectionLen);
            sourceRange = Helper.GetAbsoluteSourceRange(new PositionOffsetMappingTextDocument(implText), sourceRange);
            return sourceRange;
        }

        #endregion

        #region IStandardCommand-Implementation

        public void AddedToUI() {}

        public void RemovedFromUI() {}

        /// <summary>
        /// Outside the context menu the command is always visible; in the context menu it appears
        /// only while Enabled is true.
        /// </summary>
        public bool IsVisible(bool bContextMenu) {return !bContextMenu || Enabled;}

        /// <summary>
        /// Checks run in this order and return false at the first failure: a focused IEC text
        /// editor, a non-empty selection, a project without the read-only attribute, a readable
        /// underlying object, and a POU type that ExtractionPerformer supports.
        /// </summary>
        public bool Enabled {
            get {
                IIECTextEditor focused = GetFocusedIECTextEditView();

                if (focused == null)
                    return false;
                // hide the command when there is nothing selected
                long selectionPos;
                int selectionLen;
                focused.GetSelection( out selectionPos, out selectionLen );
                if ( selectionLen == 0 )
                    return false;

                // hide the command for read-only projects
                int projectHandle = focused.Editor.ProjectHandle;
                if (((Core.IEngine)APEnvironment.Engine).Projects.GetProjectByHandle(projectHandle).HasAttribute(ProjectAttributes.ReadOnly))
                    return false;

                var type =
                    focused.GetObjectToRead()?.Object?.GetType();

                if (type == null)
                    return false; // can not evaluate underlying object to check


                // hide command when POU type is not supported
                if (!ExtractionPerformer.IsPOUTypeSupported(type))
                    return false;

                return true;
            }
        }

        public String Name {
            get {return Resources.ExtractCommandName;}
        }

        public String ToolTipText {
            get {return Name;}
        }

        public String Description {
            get {return Resources.ExtractDescription;}
        }

        public System.Drawing.Icon SmallIcon {
            get {return null;}
        }

        public System.Drawing.Icon LargeIcon {
            get {return SmallIcon;}
        }

        public Guid Category {
            get {return GUID_REFACTORING_CATERGORY;}
        }

        #endregion
    }
}
