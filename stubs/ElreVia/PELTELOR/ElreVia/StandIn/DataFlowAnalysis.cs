// Stand-in of the host (IDE core): the data-flow analysis of the static analysis over the stand-in's parse trees; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.StaticAnalysis;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// Reaching definitions of the variables of a POU over the parse tree of its structured text (the last precompile):
    /// each variable has a definition when the POU starts (no expression: its value comes from outside); an assignment
    /// to the variable itself replaces the definitions that reach, a write of a part of it (a component, an element), a
    /// call of it (an instance) or an output of a call adds one and reads it too. IF and CASE join their branches; a loop
    /// is walked until the definitions reaching its start no longer grow. A variable that keeps its value after the POU
    /// (not VAR_TEMP; of a function or method only its outputs and result) has a use when the POU ends (no expression).
    /// EXIT, CONTINUE and RETURN are followed as if the statements went on (the definitions only grow from that).
    /// </summary>
    [TypeGuid("{88E6575C-C43C-4429-BA5A-6DEDFD2F13CA}")]
    public class DataFlowAnalysis : IDataFlowAnalysis
    {
        public ISymbolUseDefData CreateUseDefData(int nPrecompileId)
        {
            var languageModelMgr = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>() as LanguageModelManager;
            PreCompileContext context = languageModelMgr == null ? null : languageModelMgr.PrecompiledContext;
            PrecompileSignature signature = context == null ? null : context.FindSignatureById(nPrecompileId);
            if (signature == null)
                throw new ArgumentException(string.Format("No precompiled POU has the id {0}.", nPrecompileId), "nPrecompileId");
            var data = new UseDefData(signature);
            ICompiledPOU pou = context.GetCompiledPOU(signature.ObjectGuid);
            State state = data.EntryState();
            if (pou != null)
                state = data.Walk(pou.ParseTree, state);
            data.Exit(state);
            return data;
        }

        /// <summary>The definitions that reach a point, per variable id.</summary>
        sealed class State
        {
            public readonly Dictionary<int, HashSet<Definition>> Reaching = new Dictionary<int, HashSet<Definition>>();

            public State Copy()
            {
                var copy = new State();
                foreach (KeyValuePair<int, HashSet<Definition>> entry in Reaching)
                    copy.Reaching[entry.Key] = new HashSet<Definition>(entry.Value);
                return copy;
            }

            public State Join(State other)
            {
                State joined = Copy();
                foreach (KeyValuePair<int, HashSet<Definition>> entry in other.Reaching)
                {
                    HashSet<Definition> set;
                    if (!joined.Reaching.TryGetValue(entry.Key, out set))
                        joined.Reaching[entry.Key] = set = new HashSet<Definition>();
                    set.UnionWith(entry.Value);
                }
                return joined;
            }

            public bool SameAs(State other)
            {
                return Reaching.Count == other.Reaching.Count
                    && Reaching.All(e => other.Reaching.TryGetValue(e.Key, out HashSet<Definition> set) && set.SetEquals(e.Value));
            }
        }

        sealed class Symbol : IAnalysedSymbol
        {
            public Symbol(PrecompileVariable variable, bool bKeepsValue)
            {
                Variable = variable;
                KeepsValue = bKeepsValue;
            }

            public PrecompileVariable Variable { get; }

            public bool KeepsValue { get; }

            public int VariableId
            {
                get { return Variable.PrecompileId; }
            }

            public override string ToString()
            {
                return Variable.Name;
            }
        }

        sealed class Definition : ISymbolDefinition
        {
            public readonly List<ISymbolUse> UseList = new List<ISymbolUse>();

            public IExpression DefExpr { get; set; }

            public IAnalysedSymbol DefinedSymbol { get; set; }

            public ISymbolUse[] Uses
            {
                get { return UseList.ToArray(); }
            }
        }

        sealed class Use : ISymbolUse
        {
            public readonly List<ISymbolDefinition> DefineList = new List<ISymbolDefinition>();

            public IExpression UseExpr { get; set; }

            public IAnalysedSymbol UsedSymbol { get; set; }

            public ISymbolDefinition[] Defines
            {
                get { return DefineList.ToArray(); }
            }

            public void Reached(Definition definition)
            {
                if (DefineList.Contains(definition))
                    return;
                DefineList.Add(definition);
                definition.UseList.Add(this);
            }
        }

        sealed class UseDefData : ISymbolUseDefData
        {
            readonly PrecompileSignature _signature;
            readonly Dictionary<int, Symbol> _symbols = new Dictionary<int, Symbol>();
            readonly List<Definition> _defs = new List<Definition>();
            readonly List<Use> _uses = new List<Use>();
            // one definition / use per expression (a loop is walked more than once)
            readonly Dictionary<IExpression, Definition> _defOf = new Dictionary<IExpression, Definition>(PELTELOR.ElreVia.Utilities.ReferenceEqualityComparer<IExpression>.Instance);
            readonly Dictionary<IExpression, Use> _useOf = new Dictionary<IExpression, Use>(PELTELOR.ElreVia.Utilities.ReferenceEqualityComparer<IExpression>.Instance);

            public UseDefData(PrecompileSignature signature)
            {
                _signature = signature;
                bool bFunction = signature.POUType == Operator.FUNCTION || signature.POUType == Operator.METHOD;
                foreach (PrecompileVariable variable in signature.Variables)
                {
                    bool bKeeps = bFunction
                        ? variable.GetFlag(VarFlag.Output) || variable.GetFlag(VarFlag.InOut) || variable.GetFlag(VarFlag.Return)
                        : !variable.GetFlag(VarFlag.Temp);
                    _symbols[variable.PrecompileId] = new Symbol(variable, bKeeps);
                }
            }

            public ISymbolDefinition[] Defs
            {
                get { return _defs.ToArray(); }
            }

            public ISymbolUse[] Uses
            {
                get { return _uses.ToArray(); }
            }

            public IAnalysedSymbol[] AnalysedSymbols
            {
                get { return _symbols.Values.ToArray(); }
            }

            /// <summary>Each variable with its definition when the POU starts.</summary>
            public State EntryState()
            {
                var state = new State();
                foreach (Symbol symbol in _symbols.Values)
                {
                    var definition = new Definition { DefinedSymbol = symbol };
                    _defs.Add(definition);
                    state.Reaching[symbol.VariableId] = new HashSet<Definition> { definition };
                }
                return state;
            }

            /// <summary>The uses when the POU ends of the variables that keep their value.</summary>
            public void Exit(State state)
            {
                foreach (Symbol symbol in _symbols.Values.Where(s => s.KeepsValue))
                {
                    var use = new Use { UsedSymbol = symbol };
                    _uses.Add(use);
                    foreach (Definition definition in state.Reaching[symbol.VariableId])
                        use.Reached(definition);
                }
            }

            public State Walk(IStatement statement, State state)
            {
                switch (statement)
                {
                    case null:
                        return state;
                    case ISequenceStatement seq:
                        foreach (IStatement inner in seq.Statements)
                            state = Walk(inner, state);
                        return state;
                    case IExpressionStatement expstat:
                        return Expression(expstat.Expr, state);
                    case IIfStatement ifst:
                        state = Expression(((_IIfStatement)ifst)._Condition, state);
                        State joined = Walk(ifst.IfThen, state.Copy());
                        State rest = state;
                        foreach (IElseIf elseIf in ifst.ElseIf)
                        {
                            rest = Expression(((_IElseIf)elseIf)._Condition, rest.Copy());
                            joined = joined.Join(Walk(elseIf.Controlled, rest.Copy()));
                        }
                        return joined.Join(ifst.IfElse != null ? Walk(ifst.IfElse, rest.Copy()) : rest);
                    case ICaseStatement casest:
                        state = Expression(casest.Switch, state);
                        State cases = casest.Else != null ? Walk(casest.Else, state.Copy()) : state.Copy();
                        foreach (ICase oneCase in casest.Cases)
                            cases = cases.Join(Walk(oneCase.Controlled, state.Copy()));
                        return cases;
                    case IWhileStatement whilst:
                        return Loop(state, s => Expression(whilst.Condition, s), s => Walk(whilst.Controlled, s));
                    case IRepeatStatement repeat:
                        // the body runs at least once: the state after the last run of the body and the condition
                        State atRepeat = Loop(state, s => s, s => Expression(repeat.Condition, Walk(repeat.Controlled, s)));
                        return Expression(repeat.Condition, Walk(repeat.Controlled, atRepeat.Copy()));
                    case IForStatement forloop:
                        state = Expression(forloop.CounterStart, state);
                        state = Expression(forloop.UpperBound, state);
                        state = Expression(forloop.By, state);
                        // the body, then the counter stepped (read and written)
                        return Loop(state, s => s, s => Step(forloop.Counter, Walk(forloop.Controlled, s)));
                    default:
                        return state;
                }
            }

            /// <summary>A loop: the head, then the body, until what reaches the head no longer grows; the state after the head (where a WHILE or FOR loop ends).</summary>
            State Loop(State entry, Func<State, State> head, Func<State, State> body)
            {
                State atHead = entry;
                for (int n = 0; n < 100; n++)
                {
                    State afterHead = head(atHead.Copy());
                    State next = entry.Join(body(afterHead.Copy()));
                    if (next.SameAs(atHead))
                        return afterHead;
                    atHead = next;
                }
                return head(atHead.Copy());
            }

            State Step(IExpression counter, State state)
            {
                var accesses = new List<Tuple<IVariableExpression, AccessFlag>>();
                StandardTreeTraversal.VisitVariables(counter, (v, a) => accesses.Add(Tuple.Create(v, AccessFlag.HardWrite)));
                return Apply(accesses, state);
            }

            /// <summary>The variables of the expression: first all it reads, then all it writes.</summary>
            State Expression(IExpression expression, State state)
            {
                if (expression == null)
                    return state;
                var accesses = new List<Tuple<IVariableExpression, AccessFlag>>();
                StandardTreeTraversal.VisitVariables(expression, (v, a) => accesses.Add(Tuple.Create(v, a)));
                return Apply(accesses, state);
            }

            State Apply(List<Tuple<IVariableExpression, AccessFlag>> accesses, State state)
            {
                foreach (Tuple<IVariableExpression, AccessFlag> access in accesses)
                {
                    Symbol symbol = SymbolOf(access.Item1);
                    if (symbol != null && access.Item2 != AccessFlag.Write)
                    {
                        Use use = UseOf(access.Item1, symbol);
                        foreach (Definition definition in state.Reaching[symbol.VariableId])
                            use.Reached(definition);
                    }
                }
                foreach (Tuple<IVariableExpression, AccessFlag> access in accesses)
                {
                    Symbol symbol = SymbolOf(access.Item1);
                    if (symbol == null || access.Item2 == AccessFlag.Read)
                        continue;
                    Definition definition = DefOf(access.Item1, symbol);
                    if (access.Item2 == AccessFlag.Write)
                        state.Reaching[symbol.VariableId] = new HashSet<Definition> { definition };
                    else
                        state.Reaching[symbol.VariableId].Add(definition);
                }
                return state;
            }

            Symbol SymbolOf(IVariableExpression expression)
            {
                var variable = expression as _IVariableExpression;
                Symbol symbol;
                if (variable == null || variable.PrecompileSignatureId != _signature.PrecompileId || !_symbols.TryGetValue(variable.PrecompileVariableId, out symbol))
                    return null;
                return symbol;
            }

            Use UseOf(IExpression expression, Symbol symbol)
            {
                Use use;
                if (!_useOf.TryGetValue(expression, out use))
                {
                    _useOf[expression] = use = new Use { UseExpr = expression, UsedSymbol = symbol };
                    _uses.Add(use);
                }
                return use;
            }

            Definition DefOf(IExpression expression, Symbol symbol)
            {
                Definition definition;
                if (!_defOf.TryGetValue(expression, out definition))
                {
                    _defOf[expression] = definition = new Definition { DefExpr = expression, DefinedSymbol = symbol };
                    _defs.Add(definition);
                }
                return definition;
            }
        }
    }
}
