/*
 * Applies rename refactorings to the items of a network. IL statements, graphical operands,
 * structured-text snippets and box-tree boxes each get a Process override. Each override looks up
 * the item's cross-reference collection in the shared id-keyed dictionary and rewrites the
 * affected text. Operand and IL text goes through Change, which walks the reference nodes and
 * picks a replacement strategy for each node, while box types and parameter lists are edited in
 * Process(IBoxTreeBox) and HandleOutputParams. Snippets first have their document-scoped
 * references remapped to line ids by UpdateReferenceDict and are then patched from the back to the
 * front, so offsets stay valid. Each Process override sets _bModified to true only when it
 * actually changed something.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Text;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Declares no instance fields of its own; the cross-reference dictionary, id generator,
    /// current network, IL head statement and modified flag it works with all come from
    /// AbstractNWLRefactorer.
    /// </summary>
    internal class NWLRefactorRenamer : AbstractNWLRefactorer
    {
        /// <summary>
        /// Position component combined with an item id by NWLElementPosition.Combine. Change
        /// compares the result with node positions to recognise the network's creation reference,
        /// and Process(IOperand) uses it as a second lookup key.
        /// </summary>
        private const long ElementPosition = 246290604621824L;

        internal NWLRefactorRenamer(IDictionary<long, ICrossRefCollection> dict, IUniqueIdGenerator idGenerator) : base(dict, idGenerator) { }

        #region Changing operands
        /// <summary>
        /// Returns st with each applicable rename from the collection stored under lId applied, and
        /// reports through bChanged whether any node altered it. bShiftAllowed is passed on to
        /// DoTextChangeIfPossible, bSimplyChangeText swaps the whole string instead of patching at
        /// the node offset, and bOperand enables the signature-rename checks for operands of the
        /// current network. When lId has no collection, st comes back unchanged.
        /// </summary>
        private string Change(long lId, string st, bool bShiftAllowed, bool bSimplyChangeText, bool bOperand, out bool bChanged)
        {
            bool ntr = true;
            string result = st;
            bChanged = false;

            if (_dict.TryGetValue(lId, out ICrossRefCollection col))
            {
                foreach (ICrossReferenceNode node in col)
                {
                    // The collection is indexed by its own nodes to get the refactoring operation
                    // attached to each reference.
                    IRefactoringOperation refOp = col[node];
                    IRefactoringRenameOperation rename = refOp as IRefactoringRenameOperation;

                    if (bOperand && _currentNetwork != null)
                    {
                        if (refOp is IRefactoringRenameSignatureOperation sigOp)
                        {
                            // handle signature class rename here..
                            INWLItem item = _currentNetwork.GetItemById(lId);
                            IOperand4 op4 = item as IOperand4;
                            // For an instance operand, only a node with instance access qualifies,
                            // and its precompiled referenced signature must have the same object
                            // guid as the renamed signature; every other node is skipped.
                            if (op4 != null && op4.IsInstance)
                            {
                                // internal address
                                IAccessInfo accinfo = node.AccessInfo;
                                if (accinfo == null || accinfo.Access != AccessFlag.Instance)
                                {
                                    continue;
                                }
                                IPrecompileCrossReferenceNode2 preCompileNode2 = node as IPrecompileCrossReferenceNode2;
                                if (preCompileNode2 == null || ((ISignature)preCompileNode2.ReferencedSignature).ObjectGuid != sigOp.Signature.ObjectGuid)
                                {
                                    continue;
                                }

                                // The old name is replaced starting at offset 0 over its full
                                // length. The method returns after the first qualifying node, so
                                // later nodes in the collection are not processed.
                                bChanged |= this.DoTextChangeIfPossible(ref result, sigOp.NewName, sigOp.OldName, (short)0, sigOp.OldName.Length, true);
                                return result;
                            }
                            else
                            {

                                // For a non-instance operand, text equal (ignoring case) to one of
                                // the signature's members leaves the operand unchanged, unless the
                                // signature's POU type is CALL or JMP; in that case processing
                                // falls through to the plain rename below.
                                var sig = sigOp.Signature as ISignature;

                                if (sig != null && sig.All != null && sig.All.Length > 0 && sig.All.Any(p => p.OrgName.Equals(st, StringComparison.OrdinalIgnoreCase)))
                                {
                                    //it was a invocation of the operand which is OK
                                    if (sig.POUType != Operator.CALL && sig.POUType != Operator.JMP)
                                    {
                                        return result;
                                    }
                                }
                            }
                        }
                    }



                    if (refOp is IRefactoringRenameOperation)
                    {
                        string newText = rename.NewName;
                        string oldText = rename.OldName;
                        short startOffset = node.PositionOffset;
                        int length = node.Length;

                        // References located inside comments are never rewritten.
                        if (node.AccessInfo.Access == AccessFlag.Comment)
                        {
                            continue;
                        }

                        // The skip needs both the combined element position and Create access; a
                        // node at that position with any other access is still renamed.
                        if (NWLElementPosition.Combine(lId, ElementPosition) == node.Position && node.AccessInfo.Access == AccessFlag.Create)
                        {
                            // it's the creation of the network. Don't change!
                            continue;
                        }

                        var crossReferenceNode = node as ICrossReferenceNode2;
                        // Shadowed nodes carry their own old and new texts, which take precedence
                        // over the operation's names. A shadowed node without a new text changes
                        // nothing and does not fall back to the BeginsWith path.
                        if (crossReferenceNode is ICrossReferenceNode2 nodeV2 && nodeV2.Shadowed)
                        {
                            string newShadowedText;
                            if ((newShadowedText = nodeV2.ShadowedNewText) != null && !string.IsNullOrEmpty(newShadowedText))
                            {
                                bChanged |= DoTextChangeIfPossible(ref result, newShadowedText, nodeV2.ShadowedOldText, startOffset, length, bShiftAllowed);
                            }
                        }
                        else if (node.MatchType.HasFlag(CrossReferenceMatchType.BeginsWith))
                        {
                            // In simple mode the whole string is replaced only when it equals the
                            // old name ignoring case. For example, st "OldVar" with a rename from
                            // oldVar to NewVar yields "NewVar"; partial matches are left alone.
                            if (bSimplyChangeText)
                            {
                                if (st.Equals(oldText, StringComparison.OrdinalIgnoreCase))
                                {
                                    result = newText;
                                    bChanged |= ntr;
                                }
                            }
                            else
                            {
                                // Otherwise the node's offset and length locate the old name
                                // inside the expression, and DoTextChangeIfPossible decides
                                // whether the replacement can be applied.
                                bChanged |= DoTextChangeIfPossible(ref result, newText, oldText, startOffset, length, bShiftAllowed);
                            }
                        }
                    }
                }
            }
            // In the offset-based path each DoTextChangeIfPossible call edits result by reference,
            // so replacements from several nodes compound on the same string.
            return result;
        }

        #region Protected methods

        /// <summary>
        /// Rewrites the operator text of an IL statement. When a head statement is set and the
        /// operator is a valid IEC identifier with references under the head's operand id, the
        /// operator is matched whole against that operand's renames. Otherwise the statement's own
        /// id is looked up and the operator is patched at node offsets. Shifting is never allowed
        /// here.
        /// </summary>
        protected override void Process(IILStatement iILStatement)
        {
            bool bChanged = false;
            string newText = string.Empty;

            if (this._ilHeadStatement != null && Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.ContainsKey(this._ilHeadStatement.Operand.Id))
            {

                newText = Change(this._ilHeadStatement.Operand.Id, iILStatement.Operator, false, true, false, out bChanged);

            }
            else if (!Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.ContainsKey(iILStatement.Id))
            {
                newText = Change(iILStatement.Id, iILStatement.Operator, false, false, false, out bChanged);
            }
            else if (_dict.ContainsKey(iILStatement.Id))
            {
                // Valid identifiers without usable head-operand references end up here and get the
                // same offset-based change against the statement's own references as invalid ones.
                newText = Change(iILStatement.Id, iILStatement.Operator, false, false, false, out bChanged);
            }

            // An empty replacement is never written back, even when Change reports a change.
            if (bChanged && !string.IsNullOrEmpty(newText))
            {
                iILStatement.Operator = newText;
                this._bModified = true;
            }
        }

        /// <summary>
        /// Renames an operand expression, first through references keyed by the operand id and then
        /// through those keyed by its combined element position. If neither changes the text, the
        /// operand may be an output of a box in the current network, so that box's output parameter
        /// list is renamed instead.
        /// </summary>
        protected override void Process(IOperand iop)
        {
            // Shifting is permitted only in a textual language model and only when
            // Common.BracketsRequired says the expression needs brackets.
            bool bShiftAllowed = this._bTextualLanguageModel && Common.BracketsRequired(iop.OperandExpr);

            string newText;
            bool bChanged;

            newText = Change(iop.Id, iop.OperandExpr, bShiftAllowed, false, true, out bChanged);
            if (!bChanged)
            {
                newText = Change(NWLElementPosition.Combine(iop.Id, ElementPosition), iop.OperandExpr, bShiftAllowed, false, true, out bChanged);
            }
            if (bChanged)
            {
                iop.OperandExpr = newText;
                this._bModified = true;
            }
            else
            {
                //handle output parameters of the box

                ICrossRefCollection col = null;
                if (!_dict.TryGetValue(iop.Id, out col) || col == null)
                {
                    return;
                }

                // The visitor predicate selects boxes whose output list contains this very
                // operand; non-box items and boxes without an output list are rejected.
                CollectItemsVisitor visitor = new CollectItemsVisitor(psido => {
                    IBoxTreeBox ibtb = psido as IBoxTreeBox;
                    if (ibtb == null)
                    {
                        return false;
                    }
                    if (ibtb.Outputs.List == null || !ibtb.Outputs.List.Contains(iop))
                    {
                        return false;
                    }
                    return true;
                });
                if (this._currentNetwork != null)
                {
                    this._currentNetwork.Accept(visitor);
                }
                // Every rename in the operand's collection is tried against every matching box.
                // Signature renames also pass their signature, so HandleOutputParams can leave a
                // parameter named like the signature untouched.
                foreach (INWLItem nwit in visitor.Result)
                {
                    if (nwit is IBoxTreeBox)
                    {
                        IBoxTreeBox ibtb = nwit as IBoxTreeBox;
                        foreach (ICrossReferenceNode c in col)
                        {
                            IRefactoringOperation refOp = col[c];
                            IRefactoringRenameOperation rename = refOp as IRefactoringRenameOperation;
                            ISignature signature = null;
                            if (rename is IRefactoringRenameSignatureOperation sigOp)
                            {
                                signature = sigOp.Signature;
                            }

                            if (rename is IRefactoringRenameOperation op)
                            {
                                string oldName = rename.OldName;
                                string newName = rename.NewName;

                                _bModified |= HandleOutputParams(newName, oldName, ibtb, signature);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames the first output parameter whose name equals stOldName ignoring case, keeping
        /// its type and index by removing it and reinserting it at the same position. With a
        /// signature, a parameter named like the signature is skipped unless the signature's POU
        /// type is CALL. Example: outputs [Q, OldOut] renamed from OldOut to NewOut become [Q,
        /// NewOut] and true is returned; without a match the result is false.
        /// </summary>
        private bool HandleOutputParams(string stNewName, string stOldName, IBoxTreeBox ibtb, ISignature signature)
        {
            bool bChanged = false;

            for (int i = 0; i < ibtb.OutputParams.Names.Length; i++)
            {
                string name = ibtb.OutputParams.Names[i];
                string type = ibtb.OutputParams.Types[i];
                if (signature != null)
                {
                    if (signature.OrgName.Equals(name, StringComparison.OrdinalIgnoreCase) && signature.POUType != Operator.CALL)
                    {
                        continue;
                    }
                }
                if (string.Equals(name, stOldName, StringComparison.OrdinalIgnoreCase))
                {
                    ibtb.OutputParams.RemoveParam(i);
                    ibtb.OutputParams.InsertParam(i, stNewName, type);
                    bChanged |= true;
                    break;
                }
            }
            return bChanged;
        }

        /// <summary>
        /// Turns document-scoped references into a dictionary keyed by text line ids, so
        /// Process(ISTSnippet) can find them line by line. The original dictionary is returned
        /// unchanged in three cases: the first entry's first node is not document-scoped, the first
        /// node of value is not, or the document has no lines.
        /// </summary>
        private IDictionary<long, ICrossRefCollection> UpdateReferenceDict(IDictionary<long, ICrossRefCollection> originalDict, ITextDocument textDocument, ICrossRefCollection value)
        {
            if (originalDict.ToList()[0].Value.ToList()[0].ScopeType != CrossReferenceScopeType.Document)
            {
                return originalDict;    //it's already up to date
            }

            if (value != null && value.ToList()[0].ScopeType != CrossReferenceScopeType.Document)
            {
                return originalDict;    //it's already up to date
            }

            Dictionary<long, ICrossRefCollection> newLineIdsDict = new Dictionary<long, ICrossRefCollection>();
            if (textDocument.LineCount <= 0)
            {
                return originalDict;
            }
            // Each line gets at most one entry: the first remaining collection holding a node
            // whose name occurs in that line. Entries whose position in the dictionary's
            // enumeration is below the number of lines already mapped are skipped, so collections
            // are consumed roughly in line order.
            for (int index = 0; index < textDocument.LineCount; ++index)
            {
                bool bFound = false;
                foreach (var pair in originalDict)
                {
                    if (originalDict.ToList().IndexOf(pair) <= newLineIdsDict.Count - 1)
                    {
                        continue;
                    }

                    foreach (ICrossReferenceNode node in pair.Value)
                    {
                        // The lookarounds make this a whole-word match: the name "x" matches the
                        // line "x := 1;" but not "max := 1;". Regex.Escape keeps dots and other
                        // special characters in the name literal, and the match is case-sensitive.
                        var truePattern = @"(?<!\w)" + Regex.Escape(node.NameText) + @"(?!\w)";
                        if (!Regex.IsMatch(textDocument.GetLineText(index), truePattern))
                        {
                            continue;
                        }

                        // The collection is stored under the line's id rather than its index;
                        // Process(ISTSnippet) later resolves that id back to a line through
                        // FindLineById.
                        long key = textDocument.GetLineId(index);
                        newLineIdsDict.Add(key, pair.Value);
                        bFound = true;
                        break;
                    }
                    if (bFound)
                    {
                        break;
                    }
                }
            }
            return newLineIdsDict;
        }

        /// <summary>
        /// Renames inside a structured-text snippet. References from the snippet's own id and from
        /// each line id of the remapped dictionary are merged into one collection and converted to
        /// absolute text offsets. They are then applied to a local copy of the text from the end
        /// backwards, and the document text is assigned once at the end, only if something changed.
        /// </summary>
        protected override void Process(ISTSnippet snippet)
        {
            bool bModified = false;
            ICrossRefCollection col = null;

            if (!_dict.TryGetValue(snippet.Id, out col))
            {
                col = null;
            }

            ISTImplementationObject impl = snippet.Snippet;

            IDictionary<long, ICrossRefCollection> NewLineIdsAndCols = UpdateReferenceDict(_dict, impl.TextDocument, col);

            for (int index = 0; index < impl.TextDocument.LineCount; ++index)
            {
                long id = impl.TextDocument.GetLineId(index);
                ICrossRefCollection colTemp = null;
                // A null collection on either side is replaced by the other; otherwise the two are
                // merged with GetUnion.
                if (NewLineIdsAndCols.TryGetValue(id, out colTemp))
                {
                    //add col
                    col = (col == null || colTemp == null) ? colTemp : col.GetUnion(colTemp);
                }
            }

            if (col != null)
            {
                string text = snippet.Snippet.TextDocument.Text;

                Dictionary<short, ICrossReferenceNode> dict = new Dictionary<short, ICrossReferenceNode>();
                foreach (ICrossReferenceNode item in col)
                {
                    short key = item.PositionOffset;
                    // FirstOrDefault on key/value pairs yields key 0 when no remapped entry
                    // contains the node, so such nodes get no entry in dict and are not renamed.
                    long id = NewLineIdsAndCols.Where(x => x.Value.Contains(item)).FirstOrDefault().Key;
                    int Index;
                    if (id > 0)
                    {
                        Index = snippet.Snippet.TextDocument.FindLineById(id);
                        if (Index >= 0)
                        {
                            // Node offsets are relative to their line, and adding the line's start
                            // offset makes them absolute. Example: a node at offset 4 on a line
                            // starting at 120 gets the key 124.
                            short num = (short)snippet.Snippet.TextDocument.GetLineStartOffset(Index);
                            key += num;
                        }
                        dict.Add(key, item);
                    }
                }

                // Applying changes from the highest offset down keeps lower offsets valid. With
                // nodes at 10 and 40, renaming at 40 first cannot move the text at 10, whereas the
                // reverse order would shift it whenever the old and new names differ in length.
                foreach (KeyValuePair<short, ICrossReferenceNode> keyValuePair in dict.OrderByDescending(p => p.Key))
                {
                    ICrossReferenceNode node = keyValuePair.Value;

                    IRefactoringOperation refOp = col[node];
                    IRefactoringRenameOperation rename = refOp as IRefactoringRenameOperation;
                    if (rename != null)
                    {
                        string oldText = rename.OldName;
                        string newText = rename.NewName;
                        string stPos = string.Empty;

                        snippet.Snippet.TextDocument.SetUniqueIdGenerator(_idGenerator);
                        short offsetL = keyValuePair.Key;

                        ICrossReferenceNode2 crossReferenceNode = node as ICrossReferenceNode2;

                        // A shadowed node supplies its own new text and a plain BeginsWith node
                        // uses the operation's new name. Any other node leaves stPos empty and is
                        // not applied.
                        if (crossReferenceNode != null && crossReferenceNode.Shadowed)
                        {
                            stPos = crossReferenceNode.ShadowedNewText;
                        }
                        else if (node.MatchType.HasFlag(CrossReferenceMatchType.BeginsWith))
                        {
                            stPos = newText;
                        }

                        if (!string.IsNullOrEmpty(stPos))
                        {
                            // ChangeTextPossible is checked first, and the change is then made
                            // without shifting, on the local copy of the text.
                            if (ChangeTextPossible(text, oldText, offsetL, node.Length))
                            {
                                bModified |= this.DoTextChangeIfPossible(ref text, stPos, oldText, offsetL, node.Length, false);
                            }
                        }
                    }
                }
                if (bModified)
                {
                    snippet.Snippet.TextDocument.Text = text;
                }
            }

            if (bModified)
            {
                this._bModified = bModified;
            }
        }


        /// <summary>
        /// Renames a box in a graphical network: its type name and its input and output parameters.
        /// Each rename operation outside comments in the box's references is applied in turn, so
        /// several operations can act on the same box.
        /// </summary>
        protected override void Process(IBoxTreeBox ibtb)
        {
            bool bModified = false;
            ICrossRefCollection col = this.GetCrossReferencesByBox(ibtb);

            if (col != null)
            {
                foreach (ICrossReferenceNode c in col)
                {
                    IRefactoringOperation refOp = col[c];
                    IRefactoringRenameOperation rename = refOp as IRefactoringRenameOperation;
                    ISignature signature = null;
                    if (rename is IRefactoringRenameSignatureOperation sigOp)
                    {
                        signature = sigOp.Signature;
                    }

                    if (rename != null)
                    {
                        string oldName = rename.OldName;
                        string newName = rename.NewName;

                        if (c.AccessInfo.Access != AccessFlag.Comment)
                        {
                            bool renameSignature = false;
                            string boxType = ibtb.BoxType;

                            // A dot in the box type marks a qualified name. This lets a partial
                            // match count and allows renaming even when the new name already
                            // occurs in the type.
                            bool fbCreate = boxType.Contains(".");

                            // The box type is renamed only for a signature rename, for a qualified
                            // type that contains the old name, or for a type equal to the old
                            // name, all compared ignoring case.
                            renameSignature = rename is IRefactoringRenameSignatureOperation || ((fbCreate && ibtb.BoxType.ToLowerInvariant().Contains(oldName.ToLowerInvariant())) || ibtb.BoxType.ToLowerInvariant() == oldName.ToLowerInvariant());

                            ICrossReferenceNode2 crossReferenceNode = c as ICrossReferenceNode2;
                            if (crossReferenceNode != null && crossReferenceNode.Shadowed && renameSignature)
                            {
                                string newShadowedText;
                                if ((newShadowedText = crossReferenceNode.ShadowedNewText) != null && !string.IsNullOrEmpty(newShadowedText) && string.Equals(boxType, crossReferenceNode.ShadowedOldText, StringComparison.OrdinalIgnoreCase))
                                {
                                    ibtb.BoxType = newShadowedText;
                                    bModified |= true;
                                }
                            }
                            else if (c.MatchType.HasFlag(CrossReferenceMatchType.BeginsWith))
                            {
                                if (string.Equals(boxType, oldName, StringComparison.OrdinalIgnoreCase) && renameSignature)
                                {
                                    //it was a box with no direct text in the network. The Matchtype is wrong. Correct it!
                                    ibtb.BoxType = newName;
                                    bModified |= true;
                                }
                                else if ((boxType.ToLowerInvariant().Contains(oldName.ToLowerInvariant()) && (!boxType.ToLowerInvariant().Contains(newName.ToLowerInvariant()) || fbCreate)) && renameSignature)
                                {
                                    if (ChangeTextPossible(boxType, oldName, c.PositionOffset, c.Length))
                                    {
                                        bModified |= this.DoTextChangeIfPossible(ref boxType, newName, oldName, c.PositionOffset, c.Length, false);
                                        ibtb.BoxType = boxType;
                                    }
                                    else
                                    {
                                        if (!boxType.Equals(newName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            string temp = boxType;

                                            int index = boxType.IndexOf(oldName, StringComparison.OrdinalIgnoreCase);
                                            if (index >= 0)
                                            {
                                                temp = temp.Remove(index, oldName.Length);
                                                temp = temp.Insert(index, newName);

                                                ibtb.BoxType = temp;
                                                bModified |= true;
                                            }
                                        }
                                    }
                                }
                            }

                            // Input parameters are renamed like outputs: the first whose name
                            // equals the old name keeps its type and index. Unlike
                            // HandleOutputParams, a parameter named like the signature is always
                            // skipped, whatever the POU type. This loop runs for every non-comment
                            // rename, whether or not the box type was renamed.
                            for (int index = 0; index < ibtb.InputParams.Names.Length; ++index)
                            {
                                string name = ibtb.InputParams.Names[index];
                                string type = ibtb.InputParams.Types[index];
                                if (signature != null)
                                {
                                    if (signature.OrgName.Equals(name, StringComparison.OrdinalIgnoreCase))
                                    {
                                        continue;
                                    }
                                }
                                if (String.Equals(name, oldName, StringComparison.OrdinalIgnoreCase))
                                {
                                    ibtb.InputParams.RemoveParam(index);
                                    ibtb.InputParams.InsertParam(index, newName, type);
                                    bModified |= true;
                                    break;
                                }
                            }

                            bModified |= HandleOutputParams(newName, oldName, ibtb, signature);
                        }
                    }
                }
            }

            if (bModified)
            {
                this._bModified = bModified;
            }
        }

        #endregion Protected methods

        #endregion Changing rename
    }
}
