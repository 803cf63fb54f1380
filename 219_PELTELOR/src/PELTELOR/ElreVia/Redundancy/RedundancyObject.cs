/*
 * Supports a redundancy feature in several parts. The first is a helper that adds or removes a
 * task and program for an application and loads a library when no reference to it exists. The
 * second is a set of language-model utilities that decide instance relativity, look up signatures
 * with a fresh scope, list every index of an array and join instance names. The third is a memory
 * allocation callback that moves variables of registered signatures into the retain segment. The
 * last are a statement visitor that splices new statements after the statements that produced
 * them, and message and source position types for the host interfaces.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Reflection;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;


//################################################################################
// Helper methods
//################################################################################

#region helper

namespace PELTELOR.ElreVia.Redundancy
{
    #region Helper

    /// <summary>
    /// Static helpers for setting up the task, program and library of a redundancy object in its
    /// application.
    /// </summary>
    internal class Helper
    {
        #region Internals

        /// <summary>
        /// Task name that AddTask creates; TaskHandle only ever removes the program, so this task
        /// stays after removal.
        /// </summary>
        private static readonly string TASK_NAME = "VISU_REDUNDANCY_TASK";
        /// <summary>
        /// Program call that AddTask binds to the task and that RemovePou removes again.
        /// </summary>
        private static readonly string TASK_CALL = "VisuRedundancy.VisuRedundancy_Prg";

        /// <summary>
        /// Display name parsed by ParseDisplayName; FindCorrelatingLibIf compares only its parsed
        /// name and company, so the version part never decides whether an existing reference
        /// counts.
        /// </summary>
        private static readonly string VISUREDUND_LIB = "VisuRedundancy, * (System)";
        private static readonly string VISUREDUND_LIB_PLACEHOLDER = "VisuRedundancy";

        /// <summary>
        /// With redundObj set, the task utilities are anchored at the redundancy object inside its
        /// application. Otherwise, with e set, they are anchored at the parent of the removed
        /// object. With neither, the method returns without doing anything. addPou then chooses
        /// between adding task, program and library, or removing only the program.
        /// </summary>
        internal static void TaskHandle(IRedundancyObject redundObj, ObjectRemovedEventArgs e, bool addPou)
        {
            try
            {
                IMetaObjectStub appChild = null;
                IMetaObjectStub app = null;

                ITaskConfigUtilities3 tus = APEnvironment.CreateTaskConfigUtilities();

                // Get the app
                if (redundObj != null)
                {  // We use the TaskConfigUtilities instance
                    // Re-reads the stub from the object manager by handle and guid, so the walk
                    // below works on stub data.
                    appChild = APEnvironment.ObjectMgr.GetMetaObjectStub(redundObj.MetaObject.ProjectHandle, redundObj.MetaObject.ObjectGuid);
                    app = GetApplicationObj(appChild);
                    // Initialized with the application's project handle but the redundancy
                    // object's own guid.
                    tus.Initialize(app.ProjectHandle, appChild.ObjectGuid);
                }
                else if (e != null)
                {
                    // The removed object is addressed through its parent guid.
                    tus.Initialize2(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
                }
                else
                    return;

                if (addPou)
                {
                    tus.AddTask(TASK_CALL, TASK_NAME, "visuredundancy", 20, false, true);
                    // app is the application found from redundObj in the first branch; the library
                    // is referenced at application level.
                    LoadLibrary(app.ProjectHandle, app.ObjectGuid, VISUREDUND_LIB_PLACEHOLDER, VISUREDUND_LIB);
                }
                else
                {
                    // Remove just program, not the task
                    tus.RemovePou(TASK_CALL, true);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Collects references at project level (Guid.Empty) and, if an application is given, at
        /// application level too. It loads only when none of them has the same name and company. A
        /// null placeholder loads a system library. Otherwise it loads a placeholder library and,
        /// if the loader supports ILibraryLoader13, also proposes the default resolution.
        /// </summary>
        private static void LoadLibrary(int nProjectHandle, Guid appGuid, string stPlaceholder, string stDefaultResolutionDisplayName)
        {
            List<string> stLibs = new List<string>();
            stLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, Guid.Empty, null, null));
            // Without an application guid only the project-level list is used, so the project
            // references are not queried twice.
            if (appGuid != Guid.Empty)
            {
                stLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, appGuid, null, null));
            }

            if (FindCorrelatingLibIf(stDefaultResolutionDisplayName, stLibs) == null)
            {
                if (stPlaceholder == null)
                {
                    APEnvironment.LibraryLoader.LoadSystemLibrary(stDefaultResolutionDisplayName, nProjectHandle, appGuid);
                }
                else
                {
                    APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholder, stDefaultResolutionDisplayName, nProjectHandle, appGuid, Guid.Empty, true);

                    // The proposal step needs the newer loader interface; loaders without it just
                    // skip this step.
                    var loader13 = APEnvironment.LibraryLoader as ILibraryLoader13;
                    if (loader13 != null)
                    {
                        loader13.ProposeUnboundPlaceholderResolution(nProjectHandle, appGuid, stPlaceholder, stDefaultResolutionDisplayName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first current library whose parsed name and company equal those of
        /// stLibtoLoad, ignoring the version. It returns null if stLibtoLoad does not parse, the
        /// list is empty or nothing matches. Example: a current entry with the same name and
        /// company but another version is returned, and LoadLibrary then loads nothing.
        /// </summary>
        private static string FindCorrelatingLibIf(string stLibtoLoad, IEnumerable<string> stsCurrentLibs)
        {
            string stNameT;
            string stVersionT;
            string stCompanyT;

            string stLibToLoadRet = null;

            if (APEnvironment.LibraryLoader.ParseDisplayName(stLibtoLoad, out stNameT, out stVersionT, out stCompanyT))
            {
                foreach (string stCurrentLib in stsCurrentLibs)
                {
                    string stName;
                    string stVersion;
                    string stCompany;
                    // Entries that fail to parse are skipped rather than aborting the search.
                    if (APEnvironment.LibraryLoader.ParseDisplayName(stCurrentLib, out stName, out stVersion, out stCompany))
                    {
                        if (stCompany == stCompanyT && stName == stNameT)
                        {
                            stLibToLoadRet = stCurrentLib;
                            break;
                        }
                    }
                }
            }
            return stLibToLoadRet;
        }

        /// <summary>
        /// Walks up the parent chain until it reaches a stub whose ObjectType implements
        /// IApplicationObject. A stub that already is an application is returned as is. It returns
        /// null for null input, or when a stub with an empty parent guid is reached without finding
        /// an application.
        /// </summary>
        internal static IMetaObjectStub GetApplicationObj(IMetaObjectStub mosAppChild)
        {
            IMetaObjectStub  mosWalk = null;
            if (mosAppChild != null)
            {
                mosWalk = mosAppChild;
                while (mosWalk != null && !typeof(IApplicationObject).IsAssignableFrom(mosWalk.ObjectType))
                {
                    if (mosWalk.ParentObjectGuid != Guid.Empty)
                    {
                        // Each step fetches the parent's stub from the same project.
                        mosWalk = APEnvironment.ObjectMgr.GetMetaObjectStub(mosWalk.ProjectHandle, mosWalk.ParentObjectGuid);
                    }
                    else
                        mosWalk = null;
                }
            }
            return mosWalk;
        }

        #endregion // Internals
    }

    #endregion // Helper


    #region LmmUtils

    /// <summary>
    /// Static utilities over the language model used by the redundancy code.
    /// </summary>
    public static class LmmUtils
    {
        #region udp

        /// <summary>
        /// The checks run in a fixed order, so a static field counts as instance-relative even when
        /// it is a property. A non-static property never counts. After that the POU type decides.
        /// For a method or function block it depends on the FunctionBlock flag; for a class it
        /// depends on a check with FunctionBlock and Method combined. A module method always
        /// counts, and any other POU type never does.
        /// </summary>
        public static bool IsInstanceRelative(_ISignature sign, _IVariable field)
        {
            if (field.HasFlag(VarFlag.Static))
                return true;

            if (field.IsProperty)
                return false;

            if ((sign.POUType == Operator.Method) || (sign.POUType == Operator.FunctionBlock))
                return field.HasFlag(VarFlag.FunctionBlock);

            if (sign.POUType == Operator.Class)
                return field.HasFlag(VarFlag.FunctionBlock | VarFlag.Method);

            if (sign.POUType == Operator.ModuleMethod)
                return true;

            return false;
        }

        /// <summary>
        /// Looks the expression up globally. If a signature is found, newScope is a fresh
        /// precompile scope created from that signature's precompile context with Guid.Empty. If
        /// none is found, both the return value and newScope are null.
        /// </summary>
        public static _ISignature FindSignatureAndScope(_IPrecompileScope scope, IExpression expression, out _IPrecompileScope newScope)
        {
            _ISignature signature = (_ISignature)scope.FindSignatureGlobal(expression);
            if (signature != null)
            {
                newScope = (_IPrecompileScope)APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(signature).CreatePrecompileScope(Guid.Empty);
            }
            else
            {
                newScope = null;
            }
            return signature;
        }

        /// <summary>
        /// Evaluates each dimension's bounds in the given scope and returns null, not an empty
        /// sequence, as soon as any bound can't be evaluated. An upper bound below the lower one
        /// gives an empty range through Math.Max, which makes the whole result empty. The first
        /// dimension varies slowest. Example: bounds 1..2 and 0..1 give "1, 0", "1, 1", "2, 0", "2,
        /// 1". The strings are produced lazily.
        /// </summary>
        public static IEnumerable<string> AllArrayIndices(IArrayType type, IPrecompileScope scope)
        {
            var indexRanges = new List<IEnumerable<int>>();
            foreach (IArrayDimension dimensionOut in type.Dimensions)
            {
                _IArrayDimension dimension = (_IArrayDimension)dimensionOut;
                bool evaluated;
                var min = dimension.LowerBorderInt(out evaluated, scope);
                if (!evaluated)
                    return null;
                var max = dimension.UpperBorderInt(out evaluated, scope);
                if (!evaluated)
                    return null;
                indexRanges.Add(Enumerable.Range(min, Math.Max(0, max - min + 1)));
            }

            return CartesianProduct(indexRanges).Select(x => String.Join(", ", x));
        }

        public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(IEnumerable<IEnumerable<T>> sequences)
        {
            // Seeding with one empty sequence makes the first fold produce single-element lists.
            // With no input sequences the result is one empty combination, which AllArrayIndices
            // turns into a single empty string.
            IEnumerable<IEnumerable<T>> emptyProduct = new[] { Enumerable.Empty<T>() };
            // Each fold pairs every prefix built so far with every item of the next sequence,
            // appending the item at the end.
            return sequences.Aggregate(
                emptyProduct,
                (accumulator, sequence) =>
                    from accseq in accumulator
                    from item in sequence
                    select accseq.Concat(new[] { item }));
        }

        /// <summary>
        /// An empty or null part is dropped instead of leaving a stray dot: ("a", "b") gives "a.b",
        /// ("", "b") gives "b", ("a", null) gives "a". When both are empty, b is returned
        /// unchanged.
        /// </summary>
        public static string CombineInstanceNames(string a, string b)
        {
            if (String.IsNullOrEmpty(a))
                return b;
            if (String.IsNullOrEmpty(b))
                return a;
            return a + "." + b;
        }

        #endregion // udp
    }

    #endregion LmmUtils

    #region RedundancyMemoryAllocationCallback

    /// <summary>
    /// Compiler callback that assigns data segments; only variable and GVL-subsequent requests are
    /// changed, every other request keeps the default.
    /// </summary>
    [TypeGuid("{06AEDF43-5D0B-4D83-9B43-BEEC766E4CC4}")]
    public class RedundancyMemoryAllocationCallback : IMemoryAllocationCallback
    {
        #region udp

        /// <summary>
        /// Reads the guid from this class's TypeGuid attribute by reflection on every access.
        /// </summary>
        internal static Guid TypeGuid
        {
            get
            {
                return ((TypeGuidAttribute)typeof(RedundancyMemoryAllocationCallback).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }


        /// <summary>
        /// Nothing has to happen before code allocation.
        /// </summary>
        public void OnBeforeCodeAllocation(List<ICompiledPOU4> cpous, ICompileContext6 comcon)
        {
            return;
        }

        /// <summary>
        /// Gets the flag which segment the code should be placed in
        /// </summary>
        /// <param name="cpou">The cpou.</param>
        /// <param name="sign">The sign.</param>
        /// <param name="comcon">The comcon.</param>
        /// <param name="dsDefault">The ds default.</param>
        public DataSegmentFlags GetDataSegmentFlagForCode(ICompiledPOU4 cpou, ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return dsDefault;
        }

        /// <summary>
        /// Variables and subsequent GVL data share the signature-based rule; code, function
        /// pointers and virtual function tables keep dsDefault.
        /// </summary>
        public DataSegmentFlags GetDataSegmentFlagForVariable(IVariable3 var, ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return GetDataSegmentFlagForSignature(sign, comcon, dsDefault);
        }

        public DataSegmentFlags GetDataSegmentFlagForGVLSubsequent(ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return GetDataSegmentFlagForSignature(sign, comcon, dsDefault);
        }

        public DataSegmentFlags GetDataSegmentFlagForFunctionPointer(ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return dsDefault;
        }

        public DataSegmentFlags GetDataSegmentFlagForVirtualFunctionTable(ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return dsDefault;
        }

        /// <summary>
        /// Returns Retain only when all of the following hold: the signature has a non-empty guid
        /// that exists in the primary project; the compiled application has a redundancy object;
        /// that object's library name is not the placeholder; and its OrderedRegisteredAreas
        /// contains the signature's guid. In every other case dsDefault is passed through. The
        /// project handle comes from the primary project, while the application guid comes from the
        /// compile context.
        /// </summary>
        DataSegmentFlags GetDataSegmentFlagForSignature(ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid appGuid = comcon.ApplicationGuid;

            if (sign.ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, sign.ObjectGuid))
            {
                Guid guidRedu = RedundancyObjectHelper.GetRedundancyObject(nProjectHandle, appGuid);
                if (guidRedu != Guid.Empty)
                {
                    // An object that does not implement IRedundancyObject4 casts to null, so the
                    // default flag is returned.
                    IRedundancyObject redundObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidRedu).Object as IRedundancyObject4;
                    if (redundObj != null)
                    {
                        // If not already placholder (that means already converted)
                        if (redundObj.LibraryName != RedundancyObjectHelper.REDUNDANCYLIB_LIBRARY_PLACEHOLDER)
                        {
                            if (redundObj.OrderedRegisteredAreas != null && redundObj.OrderedRegisteredAreas.Contains(sign.ObjectGuid))
                            {
                                return DataSegmentFlags.Retain;
                            }
                        }
                    }
                }
            }
            return dsDefault;
        }

        #endregion udp
    }

    #endregion RedundancyMemoryAllocationCallback


    #region RedundancyExprVisitor for AddVfInitCalls

    /// <summary>
    /// Visitor that adds function block initialcalls to functions:
    /// variables.FunctionBlockVariableDepr(); ==> variables.FunctionBlockVariableDepr(); FunctionBlockVariableDepr_Init(this,true);
    /// </summary>
    class RedundancyExprVisitor : IExprVisitor2
    {
        #region udp

        /// <summary>
        /// Private: instances are only made through AddVfInitCalls, which checks the instance list
        /// first.
        /// </summary>
        RedundancyExprVisitor(ICompileContext10 comcon, ICompiledPOU cpou, LList<string> lstFunctionBlockInstances)
        {
            _comcon = comcon;
            _cpou = cpou;
            _lstFunctionBlockInstances = lstFunctionBlockInstances;

            _bModified = false;
        }

        bool Modified
        {
            get { return _bModified; }
        }

        /// <summary>
        /// Returns false without walking the tree when the list is null or empty. Otherwise it
        /// visits the POU's parse tree and reports whether any statement was inserted.
        /// </summary>
        public static bool AddVfInitCalls(ICompileContext10 comcon, ICompiledPOU cpou, LList<string> lstFunctionBlockInstances)
        {
            if (lstFunctionBlockInstances == null || (lstFunctionBlockInstances != null && lstFunctionBlockInstances.Count == 0))
                return false;

            RedundancyExprVisitor v = new RedundancyExprVisitor(comcon, cpou, lstFunctionBlockInstances);
            cpou.ParseTree.AcceptVisitor(v);

            if (v.Modified)
                return true;
            return false;
        }
        #endregion // udp

        #region IExprVisitor2 Members

        /// <summary>
        /// The bodies of while, repeat, for and case statements are not walked, so only statements
        /// reached through sequences and IF branches can receive insertions.
        /// </summary>
        public void visit(IWhileStatement whilst)
        {
        }

        public void visit(IRepeatStatement repeat)
        {
        }

        public void visit(IForStatement forloop)
        {
        }

        public void visit(IExitStatement exit)
        {
        }

        public void visit(IContinueStatement cont)
        {
        }

        /// <summary>
        /// New statements are gathered per statement while the list is being enumerated, and
        /// inserted only after enumeration ends, so the list is never changed during the loop.
        /// </summary>
        public void visit(ISequenceStatement seq)
        {
            var seqimpl = (ISequenceStatement3)seq;
            var newItems = new LList<Tuple<int, IStatement[]>>();
            int nIndex = 0;
            foreach (IStatement stat in seqimpl.StatementList)
            {
                // Cleared before each statement, so the statements collected afterwards belong to
                // that statement alone.
                this._newStatements.Clear();    // clean up receiver
                stat.AcceptVisitor(this);
                if (_newStatements.Count > 0)
                {
                    newItems.Add(new Tuple<int, IStatement[]>(nIndex, _newStatements.ToArray()));
                    this._newStatements.Clear();
                }
                ++nIndex;
            }

            // Going from the last recorded index to the first keeps the earlier indices valid
            // while inserting. Inserting each group's items back to front at the same index keeps
            // them in their collected order. Example: statements [A, B] recorded after index 0 are
            // inserted as B at 1, then A at 1, giving S0, A, B.
            for (int i = newItems.Count - 1; i >= 0; i--)
            {
                for (int j = newItems[i].Item2.Length - 1; j >= 0; j--)
                {
                    seqimpl.InsertStatement(newItems[i].Item1 + 1, newItems[i].Item2[j]);
                    _bModified = true;
                }
            }
        }

        public void visit(IAssignmentExpression assign)
        {
            // nothing to do
        }

        /// <summary>
        /// Walks the THEN branch, each ELSIF branch and the ELSE branch if there is one; the
        /// conditions themselves are not visited.
        /// </summary>
        public void visit(IIfStatement ifst)
        {
            ifst.IfThen.AcceptVisitor(this);
            foreach (IElseIf elif in ifst.ElseIf)
                elif.Controlled.AcceptVisitor(this);
            if (ifst.IfElse != null)
                ifst.IfElse.AcceptVisitor(this);
        }

        public void visit(IReturnStatement returnst)
        {
        }

        public void visit(IJumpStatement gotost)
        {
        }

        public void visit(ILabelStatement label)
        {
        }

        public void visit(ICommentStatement comment) { } // this build: the host's visitor interface also visits comments

        public void visit(IPragmaStatement pragma)
        {
        }

        /// <summary>
        /// Forwards to the expression's own visit method; the call-expression visit below does
        /// nothing.
        /// </summary>
        public void visit(IExpressionStatement expstat)
        {
            expstat.Expr.AcceptVisitor(this);
        }

        public void visit(ICallExpression call)
        {
            // not visited, call only super common syntax (and not a.b.c).
        }

        public void visit(IOperatorExpression op)
        {
        }

        public void visit(IConversionExpression conv)
        {
        }

        public void visit(IThisExpression thisexp)
        {
        }

        public void visit(IBaseExpression baseexp)
        {
        }

        public void visit(ILiteralExpression literal)
        {
        }

        public void visit(IAddressExpression address)
        {
        }

        public void visit(IVariableExpression variable)
        {
        }

        public void visit(IIndexAccessExpression indexaccess)
        {
        }

        public void visit(ICompoAccessExpression compo)
        {
        }

        public void visit(IDeRefAccessExpression deref)
        {
        }

        public void visit(IGlobalScopeExpression globexp)
        {
        }

        public void visit(IEmptyStatement empty)
        {
        }

        public void visit(ICaseRangeExpression caserange)
        {
        }

        public void visit(ICaseLabelStatement caselabel)
        {
        }

        public void visit(ICaseStatement casest)
        {
        }

        public void visit(IBreakPointStatement bpstate)
        {
        }

        public void visit(IDefineReference defref)
        {
        }

        public void visit(IVariableReference varref)
        {
        }

        public void visit(ITypeReference typeref)
        {
        }

        public void visit(IPouReference pouref)
        {
        }

        public void visit(IDefinedExpression defexp)
        {
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
        }

        public void visit(IPragmaIfStatement pifst)
        {
        }

        public void visit(IDefineStatement defstate)
        {
        }

        public void visit(IHasTypeExpression hastype)
        {
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
        }

        public void visit(IHasValueExpression hasvalue)
        {
        }

        public void visit(IPragmaAssertion assertion)
        {
        }

        public void visit(IHasConstantValueExpression hasvalue)
        {
        }

        #endregion

        #region Fields

        ICompileContext10 _comcon;
        ICompiledPOU _cpou;
        LList<string> _lstFunctionBlockInstances;
        bool _bModified;
        /// <summary>
        /// Receiver for the statements to insert after the statement currently being visited;
        /// visit(ISequenceStatement) drains it after every statement.
        /// </summary>
        LList<IStatement> _newStatements = new LList<IStatement>();
        #endregion
    }
    #endregion

    #region RedundancyMessage

    /// <summary>
    /// RAM target message
    /// </summary>
    [TypeGuid( "{011C3CCD-D8EA-417C-B217-5262DCD930B6}" )] // joined with 218's copy: this one is built, 218's is left out
    public class RedundancyMessage : IMessage
    {
        // 218's constructors (its checker's messages): project handle -1, located by object guid and position.
        public RedundancyMessage() : this(null, default(Severity), Guid.Empty, 0L) { }
        /// <summary>
        /// Chains to the full constructor with offset 0 and length 0.
        /// </summary>
        public RedundancyMessage(string stMessage, Severity severity, Guid objectGuid, long lPosition)
            : this(-1, objectGuid, lPosition, 0, 0, stMessage, severity) { }
        public RedundancyMessage(int nProjectHandle, Guid objGuid, long nPosition, short nPositionOffset, short nLength,
            string stText, Severity severity)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objGuid;
            Position = nPosition;
            PositionOffset = nPositionOffset;
            Length = nLength;
            Text = stText;
            Severity = severity;
        }
        /// <summary>
        /// Copies all location data from position, so position must not be null.
        /// </summary>
        public RedundancyMessage(ISourcePosition position, string stText, Severity severity)
            : this(position.ProjectHandle, position.ObjectGuid, position.Position, position.PositionOffset,
            position.Length, stText, severity)
        {
        }
        #region IMessage Members

        /// <summary>
        /// Get-only properties, each set once in the constructor.
        /// </summary>
        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public long Position { get; }
        public short PositionOffset { get; }
        public short Length { get; }
        public string Text { get; }
        public Severity Severity { get; }

        #endregion
    }

    #endregion RedundancyMessage

    #region MySourcePosition

    /// <summary>
    /// Immutable source position that stores the position and offset packed together, and unpacks
    /// them on every read.
    /// </summary>
    public class MySourcePosition : ISourcePosition
    {
        /// <summary>
        /// A project handle of -1 is resolved. An empty LibraryPath selects the primary project.
        /// Otherwise the first project whose Id equals LibraryPath is used, and the handle stays -1
        /// if none matches. An empty object guid falls back to the signature's MessageGuid. The
        /// packed position and the length are copied unchanged.
        /// </summary>
        public static ISourcePosition FromPositionAndSign(ISourcePosition pos, ISignature sign)
        {
            var projectHandle = pos.ProjectHandle;
            if (projectHandle == -1)
            {
                if (sign.LibraryPath.Length == 0)
                {
                    projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }
                else
                {
                    foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
                    {
                        if (proj.Id == sign.LibraryPath)
                        {
                            projectHandle = proj.Handle;
                            break;
                        }
                    }
                }
            }

            var guid = pos.ObjectGuid == Guid.Empty ? sign.MessageGuid : pos.ObjectGuid;

            return new MySourcePosition(projectHandle, guid, pos.PositionCombination, pos.Length);
        }

        public MySourcePosition(int nProjectHandle, Guid objectGuid, long positionCombination, short length)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            PositionCombination = positionCombination;
            Length = length;
        }

        public short Length { get; }

        /// <summary>
        /// Unpacks PositionCombination through PositionHelper on each read and keeps only the
        /// position part; PositionOffset below does the same for the offset part.
        /// </summary>
        public long Position
        {
            get
            {
                long ret;
                short noffset;
                PositionHelper.SplitPosition(this.PositionCombination, out ret, out noffset);
                return ret;
            }
        }

        public Guid ObjectGuid { get; }

        public short PositionOffset
        {
            get
            {
                long npos;
                short noffset;
                PositionHelper.SplitPosition(this.PositionCombination, out npos, out noffset);
                return noffset;
            }
        }

        /// <summary>
        /// Packed position and offset exactly as passed in; Position and PositionOffset are derived
        /// from it.
        /// </summary>
        public long PositionCombination { get; }

        public int ProjectHandle { get; }
    }
    #endregion MySourcePosition
}
#endregion // helper
