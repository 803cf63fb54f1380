// Written for this build: the plug-in's structured text writer of a box tree (NWLLanguageSnippetProvider), which was not
// shipped; its callers (the network, the implementation object, the snippet helper) give its constructor and read its flags.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Writes one box tree of a network as structured text statements at the end of the given builder, when it is
    /// constructed. An assignment becomes one statement per output (":=", "S=", "R=", a conditional jump or return); a
    /// function block call becomes a call statement written before the statement that reads its output; operators are
    /// written infix or as calls; branches (demuxes) are kept in their implicit variables (__B&lt;var id&gt;).
    /// Elements without an operand or type are reported (an error pragma, when errors are wanted) and mark the tree as
    /// broken.
    /// </summary>
    public class NWLLanguageSnippetProvider
    {
        const string Placeholder = "???";

        readonly LStringBuilder _sb;
        readonly INWLImplementationObject _implObj;
        readonly bool _bErrors;
        readonly bool _bPositionPragmas;
        readonly bool _bImplicitVars;
        readonly bool _bIgnoreEnEno;
        readonly bool _bStopOnInstance;
        readonly string _stActionName;
        readonly IList<long> _idsAtOffset;
        readonly int _nOffset;

        /// <summary>Statements (with the ids of the items written in them) that must run before the current statement.</summary>
        readonly List<Text> _preStatements = new List<Text>();

        /// <summary>The demux variables already written in this tree.</summary>
        readonly HashSet<int> _writtenBranches = new HashSet<int>();

        /// <summary>
        /// sb: the builder the statements are appended to; ibt: the tree; idsAtOffset and nOffset: when a list is given,
        /// the ids of the items whose text covers that offset of the builder are added to it; implObj: the
        /// implementation the tree belongs to (its owner, when an action, prefixes implicit variable names); bStandalone:
        /// the tree is written on its own (for display or a search), so a missing operand is written as it is shown;
        /// bErrors: error pragmas are written; bPositionPragmas: each statement starts with the position of its item
        /// ({p id}); bImplicitVars: branches are kept in implicit variables (else the branch input is written again);
        /// bIgnoreEnEno: EN inputs and ENO outputs are left out; bStopOnInstance: a function block call is written as its
        /// instance only.
        /// </summary>
        public NWLLanguageSnippetProvider(LStringBuilder sb, IBoxTree ibt, IList<long> idsAtOffset, int nOffset, INWLImplementationObject implObj,
            bool bStandalone, bool bErrors, bool bPositionPragmas, bool bImplicitVars, bool bIgnoreEnEno, bool bStopOnInstance)
        {
            _sb = sb ?? throw new ArgumentNullException("sb");
            _implObj = implObj;
            Standalone = bStandalone;
            _bErrors = bErrors;
            _bPositionPragmas = bPositionPragmas;
            _bImplicitVars = bImplicitVars;
            _bIgnoreEnEno = bIgnoreEnEno;
            _bStopOnInstance = bStopOnInstance;
            _idsAtOffset = idsAtOffset;
            _nOffset = nOffset;
            if (implObj != null && implObj.OwnerObject is IActionObject && implObj.OwnerObject.MetaObject != null)
                _stActionName = implObj.OwnerObject.MetaObject.Name;

            if (ibt == null)
            {
                CriticalError = true;
                Inconsistent = true;
                return;
            }
            WriteTree(ibt);
        }

        /// <summary>The tree was written on its own (not as part of a POU's implementation).</summary>
        public bool Standalone { get; }

        /// <summary>An item of the tree is missing or of a kind that cannot be written.</summary>
        public bool CriticalError { get; private set; }

        /// <summary>An element has no operand or no type (a placeholder).</summary>
        public bool BrokenElement { get; private set; }

        /// <summary>The tree contradicts itself (e.g. a box with fewer inputs than its operator needs).</summary>
        public bool Inconsistent { get; private set; }

        #region Text with the ids of the items written in it

        /// <summary>A piece of structured text and where the items written in it are.</summary>
        class Text
        {
            public readonly StringBuilder Value = new StringBuilder();
            public readonly List<Tuple<int, int, long>> Spans = new List<Tuple<int, int, long>>();

            public Text Add(string st)
            {
                Value.Append(st);
                return this;
            }

            public Text Add(Text text)
            {
                int nStart = Value.Length;
                Value.Append(text.Value);
                foreach (Tuple<int, int, long> span in text.Spans)
                    Spans.Add(Tuple.Create(span.Item1 + nStart, span.Item2, span.Item3));
                return this;
            }

            /// <summary>Marks the whole text as the text of the item.</summary>
            public Text Of(INWLItem item)
            {
                if (item != null)
                    Spans.Add(Tuple.Create(0, Value.Length, item.Id));
                return this;
            }

            public override string ToString()
            {
                return Value.ToString();
            }
        }

        static Text T(string st)
        {
            return new Text().Add(st);
        }

        void Append(Text statement)
        {
            int nStart = _sb.Length;
            _sb.Append(statement.ToString());
            if (_idsAtOffset == null || _nOffset < 0)
                return;
            foreach (Tuple<int, int, long> span in statement.Spans)
            {
                if (_nOffset >= nStart + span.Item1 && _nOffset < nStart + span.Item1 + span.Item2 && !_idsAtOffset.Contains(span.Item3))
                    _idsAtOffset.Add(span.Item3);
            }
        }

        void WriteStatement(INWLItem item, Text statement)
        {
            foreach (Text pre in _preStatements)
                Append(pre);
            _preStatements.Clear();
            Text line = new Text();
            if (_bPositionPragmas && item != null)
                line.Add("{p " + item.Id.ToString(CultureInfo.InvariantCulture) + "}");
            line.Add(statement).Add(";\r\n");
            Append(line);
        }

        void WriteError(INWLItem item, string stMessage)
        {
            if (!_bErrors)
                return;
            Text line = new Text();
            if (_bPositionPragmas && item != null)
                line.Add("{p " + item.Id.ToString(CultureInfo.InvariantCulture) + "}");
            line.Add("{ error '" + stMessage.Replace("'", "$'") + "' }\r\n");
            Append(line);
        }

        #endregion

        void WriteTree(IBoxTree ibt)
        {
            IBoxTreeAssign assign = ibt as IBoxTreeAssign;
            if (assign != null)
            {
                WriteAssign(assign);
                return;
            }
            IBoxTreeBox box = ibt as IBoxTreeBox;
            if (box != null && !IsOperator(box))
            {
                // A call on its own: its outputs are assigned inside the call.
                Text call = Call(box, true);
                if (call != null)
                    WriteStatement(box, call);
                return;
            }
            IBoxTreeTerminator terminator = ibt as IBoxTreeTerminator;
            if (terminator != null)
            {
                if (terminator.Input != null)
                    WriteTree(terminator.Input);
                return;
            }
            // A value that goes nowhere (an operand, an operator, a branch) has no effect but its branch variables.
            Text value = Expression(ibt);
            foreach (Text pre in _preStatements)
                Append(pre);
            _preStatements.Clear();
            if (value == null)
                CriticalError = true;
        }

        void WriteAssign(IBoxTreeAssign assign)
        {
            if (assign.RValue == null)
            {
                Inconsistent = true;
                BrokenElement = true;
                WriteError(assign, Resources.NWLErrNoAssignmentSource);
                return;
            }
            Text value = Expression(assign.RValue);
            if (value == null)
                return;
            IFlags2 flags = assign.Flags as IFlags2;
            if (flags != null && flags.Negation2)
                value = T("NOT(").Add(value).Add(")");

            IOperand[] outputs = assign.Outputs.List.Where(o => o != null).ToArray();
            if (outputs.Length == 0)
            {
                BrokenElement = true;
                WriteError(assign, Resources.NWLErrOutputNotAssigned);
                return;
            }
            foreach (IOperand output in outputs)
            {
                string stTarget = output.OperandExpr;
                if (output.Flags.Jump)
                {
                    if (IsMissing(stTarget))
                    {
                        BrokenElement = true;
                        WriteError(output, Resources.NWLErrJumpTargetNotSpecified);
                        continue;
                    }
                    WriteStatement(output, T("JMP(").Add(value).Add(") ").Add(T(stTarget).Of(output)));
                    continue;
                }
                if (output.Flags.Return)
                {
                    WriteStatement(output, T("RETURN(").Add(value).Add(")"));
                    continue;
                }
                if (IsMissing(stTarget))
                {
                    BrokenElement = true;
                    WriteError(output, Resources.NWLErrNoAssignmentExpression);
                    continue;
                }
                IFlags2 outFlags = output.Flags as IFlags2;
                Text target = T(stTarget).Of(output);
                if (outFlags != null && outFlags.Reset)
                    WriteStatement(output, target.Add(" R= ").Add(value));
                else if (outFlags != null && outFlags.Set2)
                    WriteStatement(output, target.Add(" S= ").Add(value));
                else if (outFlags != null && outFlags.Negation2)
                    WriteStatement(output, target.Add(" := NOT(").Add(value).Add(")"));
                else
                    WriteStatement(output, target.Add(" := ").Add(value));
            }
        }

        /// <summary>The value of a tree as an expression; null when it cannot be written (then CriticalError is set).</summary>
        Text Expression(IBoxTree ibt)
        {
            if (ibt == null)
            {
                CriticalError = true;
                Inconsistent = true;
                return null;
            }
            IBoxTreeOperand operand = ibt as IBoxTreeOperand;
            if (operand != null)
                return Operand(operand, operand.Operand, operand.Flags);
            IBoxTreeBox box = ibt as IBoxTreeBox;
            if (box != null)
                return Box(box);
            IBoxTreeDemux demux = ibt as IBoxTreeDemux;
            if (demux != null)
                return Branch(demux);
            IBoxTreeMux mux = ibt as IBoxTreeMux;
            if (mux != null)
                return mux.Merger == null ? null : Expression(mux.Merger);
            IBoxTreeParallel parallel = ibt as IBoxTreeParallel;
            if (parallel != null)
                return Parallel(parallel);
            IBoxTreeAssign assign = ibt as IBoxTreeAssign;
            if (assign != null)
            {
                // An assignment inside a tree passes its value on after writing it.
                WriteAssign(assign);
                IOperand first = assign.Outputs.List.FirstOrDefault(o => o != null && !o.Flags.Jump && !o.Flags.Return);
                return first == null ? Expression(assign.RValue) : T(first.OperandExpr);
            }
            CriticalError = true;
            return null;
        }

        Text Operand(INWLItem item, IOperand operand, IFlags flags)
        {
            string stExpr = operand == null ? null : operand.OperandExpr;
            if (IsMissing(stExpr))
            {
                BrokenElement = true;
                if (!Standalone)
                    WriteError(item, Resources.NWLErrInvalidIdentifier);
                stExpr = stExpr ?? Placeholder;
            }
            Text text = T(stExpr.Trim()).Of(operand).Of(item);
            if (flags != null && (flags.Rtrig || flags.Ftrig))
                text = Trigger(item, text, flags.Rtrig);
            IFlags2 flags2 = flags as IFlags2;
            if (flags2 != null && flags2.Negation2)
                text = T("NOT(").Add(text).Add(")");
            return text;
        }

        /// <summary>An edge of a value: an R_TRIG or F_TRIG instance (an implicit variable) called before, its output read.</summary>
        Text Trigger(INWLItem item, Text value, bool bRising)
        {
            string stInstance = ImplVarList.GetImplicitTriggerVariableName(_stActionName, item.Id, bRising);
            _preStatements.Add(T(stInstance + "(CLK := ").Add(value).Add(");\r\n"));
            return T(stInstance + ".Q");
        }

        Text Branch(IBoxTreeDemux demux)
        {
            string stVariable = ImplVarList.GetImplicitBranchVariableName(_stActionName, demux.VarId);
            if (demux.Input == null)
                return T(stVariable).Of(demux);
            Text input = Expression(demux.Input);
            if (input == null)
                return null;
            if (!_bImplicitVars)
                return input;
            if (_writtenBranches.Add(demux.VarId))
                _preStatements.Add(T(stVariable + " := ").Add(input).Add(";\r\n").Of(demux));
            return T(stVariable).Of(demux);
        }

        Text Parallel(IBoxTreeParallel parallel)
        {
            Text input = parallel.Input == null ? null : Expression(parallel.Input);
            IBoxTree[] trees = parallel.Trees ?? new IBoxTree[0];
            Text branches = new Text();
            for (int i = 0; i < trees.Length; i++)
            {
                Text tree = Expression(trees[i]);
                if (tree == null)
                    return null;
                branches.Add(i == 0 ? "(" : " OR (").Add(tree).Add(")");
            }
            if (trees.Length == 0)
                return input;
            if (input == null)
                return branches.Of(parallel);
            return T("(").Add(input).Add(") AND (").Add(branches).Add(")").Of(parallel);
        }

        bool IsOperator(IBoxTreeBox box)
        {
            return !IsInstanceCall(box) && Common.GetOperator(box) != null;
        }

        /// <summary>A call of a function block (or program) instance: the box names an instance, or its call type is one.</summary>
        static bool IsInstanceCall(IBoxTreeBox box)
        {
            if (box.Instance != null && !IsMissing(box.Instance.OperandExpr))
                return true;
            // (The plain call type FunctionBlock is the value a new box has before anything sets it, so it does not count.)
            switch (box.CallType)
            {
                case Operator.FBInstance:
                case Operator.FB_Invocation:
                case Operator.FunctionBlockCall:
                case Operator.ExecFBInvocation:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The inputs of the box that are written (without EN when it is left out or handled apart).</summary>
        IEnumerable<int> InputIndexes(IBoxTreeBox box)
        {
            int nStart = Common.GetEnByPropertyOrParam(box) ? 1 : 0;
            for (int i = nStart; i < box.InputItemList.Length; i++)
                yield return i;
        }

        Text Input(IBoxTreeBox box, int nIndex)
        {
            Text input = Expression(box.InputItemList[nIndex]);
            if (input == null)
                return null;
            IBoxTreeBox6 box6 = box as IBoxTreeBox6;
            if (box6 != null && box6.InputFlags != null && nIndex < box6.InputFlags.Length && box6.InputFlags[nIndex] != null && box6.InputFlags[nIndex].Negation2)
                input = T("NOT(").Add(input).Add(")");
            return input;
        }

        Text Box(IBoxTreeBox box)
        {
            if (IsMissing(box.BoxType))
            {
                BrokenElement = true;
                WriteError(box, Resources.NWLErrUnknownBoxType);
                return T(Placeholder).Of(box);
            }
            Text value;
            OperatorInfo info = IsInstanceCall(box) ? null : Common.GetOperator(box);
            if (info != null)
                value = OperatorExpression(box, info);
            else
            {
                // A call: written as a statement first; its main output is the value.
                Text call = Call(box, false);
                if (call == null)
                    return null;
                if (IsInstanceCall(box))
                {
                    _preStatements.Add(T("").Add(call).Add(";\r\n"));
                    string stOutput = MainOutputName(box);
                    value = stOutput == null ? T(box.Instance.OperandExpr) : T(box.Instance.OperandExpr + "." + stOutput);
                    value.Of(box);
                }
                else
                    value = call;
            }
            if (value == null)
                return null;
            IFlags2 flags = box.Flags as IFlags2;
            if (flags != null && flags.Negation2)
                value = T("NOT(").Add(value).Add(")");
            return value;
        }

        Text OperatorExpression(IBoxTreeBox box, OperatorInfo info)
        {
            List<Text> inputs = new List<Text>();
            foreach (int i in InputIndexes(box))
            {
                Text input = Input(box, i);
                if (input == null)
                    return null;
                inputs.Add(input);
            }
            if (inputs.Count < info.MinInputPinCount || inputs.Count > info.MaxInputPinCount)
            {
                Inconsistent = true;
                WriteError(box, string.Format(CultureInfo.InvariantCulture, "{0}: {1} inputs", info.Name, inputs.Count));
            }
            Text text = new Text();
            if (info.Name == ":=")
            {
                // MOVE passes its one input on.
                return inputs.Count == 0 ? T(Placeholder).Of(box) : inputs[0];
            }
            if (info.Infix && inputs.Count > 1)
            {
                text.Add("(");
                for (int i = 0; i < inputs.Count; i++)
                {
                    if (i > 0)
                        text.Add(" " + info.Name + " ");
                    text.Add(inputs[i]);
                }
                return text.Add(")").Of(box);
            }
            text.Add(info.Name + "(");
            for (int i = 0; i < inputs.Count; i++)
            {
                if (i > 0)
                    text.Add(", ");
                text.Add(inputs[i]);
            }
            return text.Add(")").Of(box);
        }

        /// <summary>
        /// A call of the box: an instance call "inst(IN := x, Q => y)", or a function call "F(x, y)" (formal when the
        /// box knows its parameter names). bStatement: the call stands alone, so its main output, when connected to
        /// an operand, is assigned too.
        /// </summary>
        Text Call(IBoxTreeBox box, bool bStatement)
        {
            bool bInstance = IsInstanceCall(box);
            string stCallee = bInstance ? (box.Instance.OperandExpr ?? string.Empty).Trim() : (box.BoxType ?? string.Empty).Trim();
            if (IsMissing(stCallee))
            {
                BrokenElement = true;
                WriteError(box, Resources.NWLErrUnknownBoxType);
                stCallee = Placeholder;
            }
            if (bInstance && _bStopOnInstance)
                return T(stCallee).Of(box);

            string[] inputNames = box.InputParams == null ? new string[0] : box.InputParams.Names;
            string[] outputNames = box.OutputParams == null ? new string[0] : box.OutputParams.Names;
            List<Text> arguments = new List<Text>();
            bool bFormal = bInstance || InputIndexes(box).All(i => i < inputNames.Length && !string.IsNullOrEmpty(inputNames[i]));
            if (Common.GetEnByPropertyOrParam(box) && !_bIgnoreEnEno && box.InputItemList.Length > 0)
            {
                Text en = Input(box, 0);
                if (en == null)
                    return null;
                arguments.Add(T("EN := ").Add(en));
            }
            foreach (int i in InputIndexes(box))
            {
                Text input = Input(box, i);
                if (input == null)
                    return null;
                if (bFormal && i < inputNames.Length && !string.IsNullOrEmpty(inputNames[i]))
                    arguments.Add(T(inputNames[i] + " := ").Add(input));
                else
                    arguments.Add(input);
            }
            IOperand[] outputs = box.Outputs == null ? new IOperand[0] : box.Outputs.List;
            for (int i = 0; i < outputs.Length; i++)
            {
                IOperand output = outputs[i];
                if (output == null || IsMissing(output.OperandExpr) || i >= outputNames.Length || string.IsNullOrEmpty(outputNames[i]))
                    continue;
                if (Common.GetEnoByPropertyOrParam(box) && i == 0 && _bIgnoreEnEno)
                    continue;
                arguments.Add(T(outputNames[i] + " => ").Add(T(output.OperandExpr.Trim()).Of(output)));
            }
            Text call = T(stCallee + "(");
            for (int i = 0; i < arguments.Count; i++)
            {
                if (i > 0)
                    call.Add(", ");
                call.Add(arguments[i]);
            }
            call.Add(")").Of(box);
            if (bStatement && !bInstance)
            {
                // A function call on its own: its value goes to the operand at its main output, if any.
                int? nMain = Common.GetBoxMainOutputIndex(box);
                IOperand main = outputs.FirstOrDefault(o => o != null && !IsMissing(o.OperandExpr));
                if (nMain == null && main != null && outputNames.Length == 0)
                    return T(main.OperandExpr.Trim()).Of(main).Add(" := ").Add(call);
            }
            return call;
        }

        static string MainOutputName(IBoxTreeBox box)
        {
            int? nMain = Common.GetBoxMainOutputIndex(box);
            string[] names = box.OutputParams == null ? new string[0] : box.OutputParams.Names;
            if (nMain != null && nMain.Value < names.Length && !string.IsNullOrEmpty(names[nMain.Value]))
                return names[nMain.Value];
            return null;
        }

        static bool IsMissing(string st)
        {
            return string.IsNullOrEmpty(st) || st.Trim().Length == 0 || st.Trim() == Placeholder;
        }
    }
}
