/*
 * Reorders a block's parameters and the matching call sites after a reorder-variables refactoring.
 * For graphical boxes, Process(IBoxTreeBox) rebuilds the box's input and output parameter lists in
 * the requested order. It then moves the wired input items and output operands the same way, using
 * a list of (old index, new index) pairs built by CalculateIndices. For IL calls,
 * Process(IILStatement) finds the parameter lines after the call's head statement, removes them
 * and reinserts them in the new order with fresh separators. Structured text goes to the base
 * ProcessSnippet with the owning object's Guid, and each path that changes something sets
 * _bModified.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PELTELOR.ElreVia.NWLObject
{
    internal class NWLRefactorReorderVariables : AbstractNWLRefactorer
    {
        /// <summary>
        /// Guid of the object whose variables are reordered; it is only forwarded to
        /// ProcessSnippet.
        /// </summary>
        private Guid _owningObjectGuid = Guid.Empty;

        /// <summary>
        /// Variables carrying Input or InOut go on the box's input side; any other variable is then
        /// checked against VARFLAG_OUTPUTS.
        /// </summary>
        private readonly VarFlag VARFLAG_INPUTS = VarFlag.Input 
            | VarFlag.InOut;

        private readonly VarFlag VARFLAG_OUTPUTS = VarFlag.Output;

        /// <summary>
        /// Operand ids of IL head statements already handled, so a call whose parameter lines each
        /// reach Process(IILStatement) is reordered only once per refactorer instance.
        /// </summary>
        private LList<long> _alreadyConsumedCrossRefs = new LList<long>();

        internal NWLRefactorReorderVariables(IDictionary<long, ICrossRefCollection> dict, Guid owningObjectGuid) 
            : base(dict, null)
        {
            _owningObjectGuid = owningObjectGuid;
        }

        protected override void Process(IBoxTreeBox ibtb)
        {
            // When Common.GetEnByPropertyOrParam is true, input slot 0 stays in place and all
            // reordering starts at index 1; the output offset works the same way.
            int nInputOffset = Common.GetEnByPropertyOrParam(ibtb) ? 1 : 0;
            int nOutputOffset = Common.GetEnoByPropertyOrParam(ibtb) ? 1 : 0;

            var crossRefs = GetCrossReferencesByBox(ibtb);
            if (crossRefs == null)
            {
                return;
            }

            foreach (ICrossReferenceNode crossRefNode in crossRefs)
            {
                var refactoringOp = crossRefs[crossRefNode];
                var reorderVarOp = refactoringOp as IRefactoringReorderVariablesOperation;

                var paramListInputOriginal = (IParamList)ibtb.InputParams;
                var paramListOutputOriginal = ibtb.OutputParams;

                // Each pair holds the variable's index in the original parameter list and its new
                // index counted from the offset; e.g. original inputs A,B,C, NewOrder C,A,B and no
                // offset give (2,0),(0,1),(1,2).
                var indexMappingInput = new LList<Tuple<int,int>>();
                var indexMappingOutput = new LList<Tuple<int,int>>();

                int nNewInputIndex = nInputOffset;
                int nNewOutputIndex = nOutputOffset;

                var newInputParams = (IParamList)new ParamList();
                var newOutputParams = (IParamList)new ParamList();

                // Variables not found in the original list are skipped by CalculateIndices, but
                // the post-increment of the new index still happens.
                for (int i = 0; i < reorderVarOp.NewOrder.Count; i++)
                {
                    IVariable variableNewPos = reorderVarOp.NewOrder[i];
                  

                    if(variableNewPos.HasFlag(VARFLAG_INPUTS))
                    {
                        this.CalculateIndices(variableNewPos.OrgName, paramListInputOriginal, newInputParams, indexMappingInput, nNewInputIndex++);
                    }
                    else if (variableNewPos.HasFlag(VARFLAG_OUTPUTS))
                    {
                        this.CalculateIndices(variableNewPos.OrgName, paramListOutputOriginal, newOutputParams, indexMappingOutput, nNewOutputIndex++);
                    }
                }

                // Each slot is replaced in place: the parameter at i plus offset is removed and
                // the i-th reordered one is inserted there. The list length stays the same, and
                // parameters past the reordered range are untouched.
                for(int i = 0; i < newInputParams.Names.Count(); i++)
                {
                    paramListInputOriginal.RemoveParam(i + nInputOffset);
                    paramListInputOriginal.InsertParam(i + nInputOffset, newInputParams.Names[i], newInputParams.Types[i]);
                }

                for (int i = 0; i < newOutputParams.Names.Count(); i++)
                {
                    paramListOutputOriginal.RemoveParam(i + nOutputOffset);
                    paramListOutputOriginal.InsertParam(i + nOutputOffset, newOutputParams.Names[i], newOutputParams.Types[i]);
                }

                // All items are collected by their old index before any removal, because the
                // removals below shift the old positions.
                var newInputs = new LList<IBoxTree>(indexMappingInput.Count);

                indexMappingInput.ForEach(p =>
                {
                    newInputs.Add(ibtb.InputItemList[p.Item1]);
                });

                for (int i = 0; i < newInputs.Count; i++)
                {
                    ibtb.RemoveInputItem(i + nInputOffset);
                    ibtb.InsertInputItem(i + nInputOffset, newInputs[i]);
                }

                // Outputs follow the same collect-then-replace steps as the inputs, using
                // indexMappingOutput.
                var newOutputs = new LList<IOperand>(indexMappingOutput.Count);

                indexMappingOutput.ForEach(p =>
                {
                    newOutputs.Add(ibtb.Outputs.List[p.Item1]);
                });

                for (int i = 0; i < newOutputs.Count; i++)
                {
                    ibtb.Outputs.RemoveOutputItem(i + nOutputOffset);
                    ibtb.Outputs.InsertOutputItem(i + nOutputOffset, newOutputs[i]);
                }

                _bModified = true;
            }
        }

        private void CalculateIndices(string stCurrentVariable, IParamList paramListOriginal, IParamList newParamsList, LList<Tuple<int, int>> indexList, int nIndex)
        {
            // Exact, case-sensitive search by original name; a name not in the list gives -1 and
            // adds nothing to either list.
            int nPos = Array.IndexOf(paramListOriginal.Names, stCurrentVariable);
            if(nPos >= 0)
            {
                string stType = paramListOriginal.Types[nPos];

                indexList.Add(new Tuple<int, int>(nPos, nIndex));                        
                newParamsList.AppendParam(stCurrentVariable, stType);
            }            
        }


        protected override void Process(ISTSnippet snippet)
        {
            this.ProcessSnippet(snippet, _owningObjectGuid);
        }

        protected override void Process(IILStatement iILStatement)
        {
            // The head statement's operand id marks a call as done, so later lines of the same
            // call return here.
            if(_ilHeadStatement != null && _alreadyConsumedCrossRefs.Contains(_ilHeadStatement.Operand.Id))
            {
                return;
            }

            ICrossRefCollection crossRefs = null;            
            // The current line must be a parameter line, meaning its operator is a valid IEC
            // identifier, and the dictionary must hold cross references for the head's operand.
            if(_ilHeadStatement != null && Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.TryGetValue(_ilHeadStatement.Operand.Id, out crossRefs))
            {
                HandleIlStatement(crossRefs);
                _alreadyConsumedCrossRefs.Add(_ilHeadStatement.Operand.Id);
            }
        }


        private void HandleIlStatement(ICrossRefCollection crossRefs)
        {
            var nextILNetwork = _currentNetwork as INetworkWithIL;
            string stInputPrefix = ":=", stOutputPrefix = "=>";

            if (nextILNetwork == null || !nextILNetwork.ILActive || _ilHeadStatement == null || crossRefs == null)
            {
                return;
            }
            foreach (ICrossReferenceNode crossRefNode in crossRefs)
            {
                var refactoringOp = crossRefs[crossRefNode];
                var reorderVarOp = refactoringOp as IRefactoringReorderVariablesOperation;
                // Captures the statement objects before any lines are removed, so they can be
                // reinserted below.
                var ilCallList = GetILCallStatements(nextILNetwork);

                LList<Tuple<int, int>> indexMapping = new LList<Tuple<int, int>>();

                // i counts only parameters actually found in the call, so it is the new position
                // among the call's lines.
                int i = 0;
                for (int j = 0; j < reorderVarOp.NewOrder.Count; j++)
                {
                    IVariable currentVariable = reorderVarOp.NewOrder[j];

                    // Calculate index of find match of il param with current variable of new order at the same time
                    // also keep the current variable index since it could be that the variable is not found in the IL Call
                    if (currentVariable.HasFlag(VARFLAG_INPUTS))
                    {
                        // Input lines are matched by the ":=" prefix and output lines by "=>",
                        // with the operator compared to the original name ignoring case; only the
                        // first match is used.
                        var ilStatement = ilCallList.FirstOrDefault(p => p.PreFix == stInputPrefix && p.Operator.Equals(currentVariable.OrgName, StringComparison.InvariantCultureIgnoreCase));
                        var nIlCallIndex = ilStatement != null ? ilCallList.IndexOf(ilStatement) : -1;
                        if (nIlCallIndex >= 0)
                        {
                            indexMapping.Add(new Tuple<int, int>(nIlCallIndex, i++));
                        }
                    }
                    else if (currentVariable.HasFlag(VARFLAG_OUTPUTS))
                    {
                        var ilStatement = ilCallList.FirstOrDefault(p => p.PreFix == stOutputPrefix && p.Operator.Equals(currentVariable.OrgName, StringComparison.InvariantCultureIgnoreCase));
                        var nIlCallIndex = ilStatement != null ? ilCallList.IndexOf(ilStatement) : -1;
                        if(nIlCallIndex >= 0)
                        {
                            indexMapping.Add(new Tuple<int, int>(nIlCallIndex, i++));
                        }
                    }
                }

                // Delete IL call parameters
                for (int j = indexMapping.Count + _nIlHeadStatementIndex; j > _nIlHeadStatementIndex; j--)
                {
                    nextILNetwork.RemoveILLine(j);
                }

                for (int j = 0; j < indexMapping.Count; j++)
                {
                    var currentIndex = indexMapping[j];
                    var ilStatement = ilCallList[currentIndex.Item1];

                    // Every parameter but the last gets "," and the last gets ")", so the
                    // reordered list still closes the call.
                    if (j < indexMapping.Count - 1)
                    {
                        ilStatement.PostFix = ",";
                    }
                    else if (j == indexMapping.Count - 1)
                    {
                        ilStatement.PostFix = ")";
                    }

                    // New positions run from 0 to Count-1 in insertion order, so each insert lands
                    // right after the previous one; in the example above they go to 6, 7 and 8.
                    nextILNetwork.InsertILLine(_nIlHeadStatementIndex + 1 + currentIndex.Item2, ilStatement);
                }

                _bModified = true;
            }
        }

        private IList<IILStatement> GetILCallStatements(INetworkWithIL network)
        {
            LList<IILStatement> listILCallStatements = new LList<IILStatement>();
            // Collects everything after the head statement up to, but excluding, the first line
            // whose operator is not a valid IEC identifier, or up to the end of the network.
            for (int i = _nIlHeadStatementIndex + 1; i < network.ILLineCount; i++)
            {
                var ilLine = network.GetILLine(i);
                if (!Common.IsValidIECIdentifier(ilLine.Operator))
                {
                    break;
                }
                listILCallStatements.Add(ilLine);
            }
            return listILCallStatements;
        }        
    }
}
