/*
 * Gathers the implicit variables that code generated from a graphical network needs and turns them
 * into declaration statements. The traversal overrides record branch, assignment, parallel-branch,
 * edge-trigger and IL variables in two ImplVarList collections. _implVars holds ordinary implicit
 * variables and _implStaticVars holds trigger variables that go into a static declaration. Result
 * reads both lists and appends a declaration to Res for each non-empty one, so it reflects only
 * what was collected before it is read. No expressions are produced, so CurrentExpression is null.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    internal class NWLStructuredDeclarationSnippetProvider : AbstractNWLStructuredSnippetProvider
    {
        private ImplVarList _implVars;
        private ImplVarList _implStaticVars;
        /// <summary>
        /// Set once any trigger variable receives the instancevar attribute and never cleared;
        /// exposed through AttributeInstanceVarDeclared.
        /// </summary>
        private bool _bInstanceVarAttributeDeclared;

        internal new ISequenceStatement Result
        {
            get
            {
                // Avoid declaration of not used variables
                if (_implVars.List.Count > 0)
                {
                    // For actions the object name is passed to the builder; otherwise null is
                    // passed.
                    IVariableDeclarationListStatement varListStm = ((INWLLanguageModelBuilder)Builder).CreateImplicitVariableDeclarations(_implVars.List, IsAction ? ObjectName : null);
                    Res.AddStatement(varListStm);
                }

                // Static declarations are added only when the builder passes
                // IsNWLLanguageModelBuilder3; otherwise the collected static variables are not
                // declared.
                if (_implStaticVars.List.Count > 0 && AdVanguardNWLLanguageModelBuilder.IsNWLLanguageModelBuilder3((INWLLanguageModelBuilder)Builder))
                    Res.AddStatement(AdVanguardNWLLanguageModelBuilder.CreateStaticImplicitVariableDeclarationSnippet((INWLLanguageModelBuilder)Builder, _implStaticVars.List));
                return Res;
            }
        }

        public bool AttributeInstanceVarDeclared
        {
            get
            {
                return _bInstanceVarAttributeDeclared;
            }
        }

        public override IExpression CurrentExpression
        {
            get { return null; }
        }

        internal NWLStructuredDeclarationSnippetProvider(ILanguageModelBuilder5 builder5, IObject owner, SnippetParams snippetParams)
            : base(builder5, owner, snippetParams)
        {
            _implVars = new ImplVarList(ObjectName);
            _implStaticVars = new ImplVarList(ObjectName);
        }

        protected override void Process(IBoxTreeDemux ibtdm, IExpression expression)
        {
            // A demultiplexer without an input gets no branch variable.
            if (ibtdm.Input != null)
                _implVars.AddBranch(ibtdm.VarId);
        }

        protected override void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
        {
            var opList = ibta.Outputs.List;
            // The assignment itself gets an implicit variable at index 0 when it has more than one
            // output or sits below the top level.
            if (opList.Length > 1 || !bIsTopLevel)
                _implVars.Add(ibta.Id, 0);
            for (int i = 0; i < opList.Length; i++)
            {
                var op = opList[i];
                // Return and jump outputs never get a variable; any other output whose expression
                // IsWrongIdentifier flags gets one keyed by its operand id and position.
                if (op.Flags.Return || op.Flags.Jump) continue;
                if (IsWrongIdentifier(op.OperandExpr))
                    _implVars.Add(op.Id, i);
            }
        }

        protected override void Process(INetwork inw)
        {
            INetworkWithIL inwil = inw as INetworkWithIL;
            // Only networks with active IL contribute; their implicit variable names come from
            // AdapterILCode and are added unchanged.
            if (inwil == null || !inwil.ILActive) return;
            IList<ImplicitVariable> implicitVariables = new AdapterILCode().GetImplicitVariables(inwil);
            foreach (ImplicitVariable iv in implicitVariables)
                _implVars.AddVerbatim(iv.Name);
        }

        protected override void Process(IBoxTreeParallel ibtp, ISequenceStatement seqInput, IExpression exprInput, IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees, IList<int> boxed, IList<int> wired, bool bIsTopLevel, IList<IStatement> seqInitializations, IList<IStatement> seqAssignments)
        {
            // When any branch is boxed, two variables are added for the parallel box, one for each
            // boolean value.
            if (boxed.Count > 0)
            {
                _implVars.AddParallelBranch(ibtp.Id, true);
                _implVars.AddParallelBranch(ibtp.Id, false);
            }
        }

        protected override void Trigger(IBoxTree ibt)
        {
            // Only rising or falling edges need a trigger variable.
            if (!ibt.Flags.Rtrig && !ibt.Flags.Ftrig)
                return;

             if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30))
             {
                 if (IsFunction)
                     return;

                 if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20) && !IsParentAFunctionBlock && (IsPouMethod || IsPropertyAccessor || IsTransition))
                 {
                     _implStaticVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                     return;
                 }

                 if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && !IsParentAFunctionBlock && IsPouMethod)
                 {
                     _implStaticVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                     return;
                 }

                 ImplicitVariable iv = _implVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                 if ((IsPouMethod || IsPropertyAccessor || IsTransition) && (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) || IsParentAFunctionBlock || (!IsPropertyAccessor && !IsTransition)) && iv != null)
                 {
                     iv.AddAttribute(new Attribute("instancevar", null));
                     _bInstanceVarAttributeDeclared = true;
                 }
             }
             else
             {
                 ImplicitVariable iv = _implVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                 if (IsPouMethod && iv != null)
                 {
                     iv.AddAttribute(new Attribute("instancevar", null));
                     _bInstanceVarAttributeDeclared = true;
                 }
             }
        }

        protected override void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression)
        {
            if (ibtb == null)
                throw new System.ArgumentNullException("ibtb");
            // A pin index past the flag array is ignored rather than treated as an error.
            if (nInputPinIndex >= ibtb.InputFlags.Length)
                return;
            var flags = ibtb.InputFlags[nInputPinIndex];
            if (!flags.Rtrig && !flags.Ftrig)
                return;

            // The version rules are the same as in Trigger(IBoxTree), with the variable keyed by
            // box id and input pin index.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30))
            {
                if (IsFunction)
                    return;

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20) && !IsParentAFunctionBlock && (IsPouMethod || IsTransition || IsPropertyAccessor))
                {
                    _implStaticVars.AddTrigger(ibtb.Id, nInputPinIndex, flags.Rtrig);
                    return;
                }

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && !IsParentAFunctionBlock && IsPouMethod)
                {
                    _implStaticVars.AddTrigger(ibtb.Id, nInputPinIndex, flags.Rtrig);
                    return;
                }

                ImplicitVariable iv = _implVars.AddTrigger(ibtb.Id, nInputPinIndex, flags.Rtrig);

                if ((IsPouMethod || IsPropertyAccessor || IsTransition) && (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) || IsParentAFunctionBlock || (!IsPropertyAccessor && !IsTransition)) && iv != null)
                {
                    iv.AddAttribute(new Attribute("instancevar", null));
                    _bInstanceVarAttributeDeclared = true;
                }
            }
            else
            {
                ImplicitVariable iv = _implVars.AddTrigger(ibtb.Id, nInputPinIndex, flags.Rtrig);
                if (IsPouMethod && iv != null)
                {
                    iv.AddAttribute(new Attribute("instancevar", null));
                    _bInstanceVarAttributeDeclared = true;
                }
            }
        }

        protected override void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
        {
            // Only a non-null operand at a split point adds a legacy branch variable; & evaluates
            // both operands, but OperandExpr is read only when both are true.
            if (iop != null & bSplitPoint) _implVars.AddLegacyBranch(iop.OperandExpr);
        }
    }
}
