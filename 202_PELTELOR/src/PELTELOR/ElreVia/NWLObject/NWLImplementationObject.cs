/*
 * Holds an ordered list of networks and turns it into declaration and implementation text,
 * structured language-model snippets, position labels, search and replace text, refactoring edits
 * and localizable texts. Most operations send a visitor over the tree through Accept and read its
 * result. Setting OwnerObject is the step that makes item ids usable: it checks and assigns ids,
 * takes the owner's id generator, and marks the ids valid. After that, network add, insert and
 * replace calls give the new items ids and new branch numbers. A static list, filled elsewhere and
 * drained when the primary project finishes loading, re-publishes language models of objects whose
 * signature starts with EN or ENO.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.ProjectLocalization;
using System.Linq;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Implementation object with NWL source code.
	/// </summary>
	[TypeGuid("{25E509DE-33D4-4447-93F8-C9E4EA381C8B}")]
	[StorageVersion("3.3.0.0")]
	public partial class NWLImplementationObject : GenericObject2, INWLImplementationObject2, ILanguageModelSnippetProvider, ISignatureAttribute, IFindReplace2, IConsistent, IStructuredLanguageModelSnippetProvider, ISupportRefactoring, IEditorSupportsUpdatePins, ISupportLocalization
	{
        /// <summary>
        /// Si serialization
        /// </summary>
        [DefaultSerialization("NetworkListComment")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stNWLComment = "";
        
        /// <summary>
        /// Si serialization
        /// </summary>
        [DefaultSerialization("DefaultViewMode")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stDefaultViewMode = "Fbd";
        
        /// <summary>
        /// Si serialization
        /// </summary>
        [DefaultSerialization("NetworkList")]
        [StorageVersion("3.3.0.0"), StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private LList<INetwork> _networkList = new LList<INetwork>();
        
        /// <summary>
        /// Si serialization
        /// </summary>
        [DefaultSerialization("BranchCounter")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private int _nBranchCounter = 1;
        
        /// <summary>
        /// Si serialization
        /// </summary>
        [DefaultSerialization("ValidIds")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private bool _bValidIds;
        
        /// <summary>
        /// Id generator taken from the owner when OwnerObject is set to a non-null value; it stays
        /// null before that. The id adder in the network add, insert and replace methods uses it,
        /// as do the rename and add/remove variable refactorings.
        /// </summary>
        private IUniqueIdGenerator _idGenerator = null;
        
        /// <summary>
        /// Owner back-reference. Its non-null assignment drives id setup, and ActionName, the
        /// localization methods and some refactorings read its MetaObject.
        /// </summary>
        private IObject _ownerObject = null;
        
        /// <summary>
        /// Set to true by GetDeclarationSnippet or GetStructuredDeclarationSnippet when they meet
        /// an instance variable attribute, and not cleared by them. SignatureAttributes only
        /// reports the attribute after one of those methods has run.
        /// </summary>
        private bool _bInstanceVarAttributeDeclared = false;
        /// <summary>
        /// Stores whether NWL Object is consistent.
        /// </summary>
        private bool _bInconsistent = false;
        /// <summary>
        /// Looked up through the environment on each access rather than cached, so it follows
        /// whatever refactoring service is current.
        /// </summary>
        private static IRefactoringHelper RefactoringHelper { get { return APEnvironment.RefactoringService.Helper; } }

        /// <summary>
        /// List of Actions which need update of instance variables.
        /// </summary>
        public static LList<ObjectToCheckAfterProjectLoad> ObjectsToCheckAfterLoad = new LList<ObjectToCheckAfterProjectLoad>();

        /// <summary>
        /// Flag, set to true when project was loaded completely
        /// </summary>
        public static bool ProjectLoadAlreadyFinished = false;

		#region ***** Contution *****

		/// <summary>
		/// Updates id of this object.
		/// </summary>
		public IObject OwnerObject
		{
			get
			{
				return _ownerObject;
			}
			// Setting null only stores null. A non-null owner runs a fixed sequence of visitor
			// passes that repair or assign ids before anything else uses them.
			set
			{
				_ownerObject = value;
				if (_ownerObject != null)
				{
					// If some Item missing Id -> Change valid Id, to generate new and valid ones
					NWLItemIdVerifier verifier = new NWLItemIdVerifier();
					// A verification pass over every item. If any item is found corrupted, the
					// stored "ids valid" flag is dropped so that all ids are assigned again below.
					Accept((INWLItemVisitor) new NWLItemVisitor(verifier));
                    if (verifier.Corrupted)
					{
						_bValidIds = false;
					}
                    // The generator must be taken before the id passes below, because both the
                    // setter and the initializer visitor are built with it.
                    _idGenerator = _ownerObject.UniqueIdGenerator;
                    // Invalid ids, whether from storage or from the corruption check, are replaced
                    // wholesale. Valid ids are kept, and the generator is only handed to an
                    // initializer visitor.
                    if (!_bValidIds)
                    {
						// Assign item Ids
                        Accept((INWLItemVisitor)new NWLItemVisitor(new NWLItemIdSetter(_idGenerator)));
                    }
                    else
                    {
                        Accept((INWLItemVisitor)new NWLItemVisitor(new NWLItemIdGeneratorInitalizer(_idGenerator)));
                    }
                    // To have valid begin/end positions, repair boxes with missing item ids
                    Accept((INWLItemVisitor)new NWLItemVisitor(new NWLItemBoxRepair()));

                    // Runs after the id passes and box repair, so it sees items that already have
                    // their final ids.
                    Accept((INWLItemVisitor)new NWLInstanceOperandVisitor());
                    
                    // From here on the network add, insert and replace methods give incoming
                    // networks ids from _idGenerator. Serializing this flag as true lets the next
                    // load keep the ids instead of reassigning them.
                    _bValidIds = true;
				}
			}
		}

		public string NWLComment
		{
			get
			{
				return _stNWLComment;
			}
			set
			{
				_stNWLComment = value;
			}
		}

		public string DefaultViewMode
		{
			get
			{
				return _stDefaultViewMode;
			}
			set
			{
				_stDefaultViewMode = value;
			}
		}

		/// <summary>
		/// Returns a fresh array, so changing it does not touch the stored list. Changes must go
		/// through the add, insert, replace and remove methods, which also keep back-references and
		/// raise Changed.
		/// </summary>
		public INetwork[] NetworkList
		{
			get
			{
				return _networkList.ToArray();
			}
		}


        /// <summary>
        /// Yields the owner's name only when the owner is an action object, otherwise null.
        /// GetDeclarationSnippet uses it to add an action attribute and a name suffix to hidden
        /// split-point variables.
        /// </summary>
        internal string ActionName
        {
            get
            {
                if (_ownerObject != null && typeof(ActionObject.IActionObject).IsAssignableFrom(_ownerObject.GetType()))
                {
                    return _ownerObject.MetaObject.Name;
                }
                return null;
            }
        }

        /// <summary>
        /// Reads all attributes that come directly before/after the signature of the POU.
        /// </summary>
        public string SignatureAttributes
        {
            // Yields the instancevar attribute text or an empty string, never null. The result
            // depends on a declaration snippet method having already set the flag.
            get
            {
                string stAttributes = string.Empty;
                if (_bInstanceVarAttributeDeclared)
                {
                    stAttributes += "{attribute 'instancevar'}";
                }
                return stAttributes;
            }
        }

        /// <summary>
        /// Gets value which indicates whether project is consistent / compiles without error messages in any compiler version.
        /// See NWL doc to read more about "consistent projects".
        /// </summary>
        public bool IsConsistent { get { return !_bInconsistent; } }

		/// <summary>
		/// Raised through OnChanged after each add, insert, replace and remove, with the network
		/// id, index and operation.
		/// </summary>
		public event NetworkEventHandler Changed;

        /// <summary>
        /// Sets ImplObj property of given network, if implObj != null and network implements INetwork3.
        /// </summary>
        private static void SetImplObjOfNetwork(INetwork network, INWLImplementationObject implObj)
        {
            // The type test also rejects null, because a null reference is never INetwork3.
            if (network != null && network is INetwork3)
            {
                ((INetwork3)network).ImplObj = implObj;
            }
        }

		#endregion

        /// <summary>
        /// The static constructor runs once for the type, so one process-wide handler for
        /// project-load completion is registered, not one per instance.
        /// </summary>
        static NWLImplementationObject()
        {
            APEnvironment.ObjectMgr.ProjectLoadFinished += OnProjectLoadFinished;
        } 

        /// <summary>
        /// Drains the static ObjectsToCheckAfterLoad list once the primary project has loaded,
        /// reloading language models for queued objects whose signature has EN/ENO parameters.
        /// </summary>
        private static void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {            
            // A finished load of any other project returns early without clearing the queue, so
            // queued entries survive until the primary project finishes.
            if (APEnvironment.Engine.Projects.PrimaryProject == null || e.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                return;
            }
            // ProjectLoadAlreadyFinished is raised only when there was something queued. An empty
            // queue leaves the static flag untouched.
            if (ObjectsToCheckAfterLoad.Count > 0)
            {
                ProjectLoadAlreadyFinished = true;
                IPreCompileContext context = null;
                
                foreach (ObjectToCheckAfterProjectLoad otc in ObjectsToCheckAfterLoad)
                {
                    // The lookup also reports the precompile context the signature came from. It
                    // is reused across loop iterations, so a null from one lookup is replaced by
                    // the application context below.
                    ISignature sig = APEnvironment.LanguageModelMgr.FindSignature(otc.ObjectGuidSignature, out context);
                    if (context == null)
                    {
                        // Local return -> plugin of class runs in application context!
                        context = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
                    }
                    if (context != null && sig != null)
                    {
                        IVariable[] AllInputVarsSignature = sig.AllInputs;
                        IVariable[] AllOutputVarsSignature = sig.Outputs;
                        // Compares the first input and first output names case-insensitively after
                        // trimming. For example, an input named " en " matches, while an object
                        // whose first input is "IN" is not reloaded unless its first output is
                        // ENO.
                        if ((AllInputVarsSignature.Length > 0 && AllInputVarsSignature[0].OrgName.ToUpperInvariant().Trim() == "EN")
                            || (AllOutputVarsSignature.Length > 0 && AllOutputVarsSignature[0].OrgName.ToUpperInvariant().Trim() == "ENO"))
                        {
                            // Read again to get new LanguageModel (EN / ENO signature)
                            IMetaObject objTmp = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, otc.ObjectGuidToLoad);
                            // Only objects that provide a language model are re-published; the
                            // false argument is passed through unchanged.
                            if (objTmp.Object is ILanguageModelProvider)
                            {
                                APEnvironment.LanguageModelMgr.PutLanguageModel((ILanguageModelProvider)(objTmp.Object), false);
                            }
                        }
                    }
                }
            }
            // Clearing here makes every queued entry run at most once per primary project load,
            // whether or not it was reloaded.
            ObjectsToCheckAfterLoad.Clear();
        }

		#region ***** Methods *****

        /// <summary>
        /// Networks are deep-duplicated, so the copies still point at the source object. Each one
        /// is re-linked to this clone as its implementation object.
        /// </summary>
        public override void AfterClone()
        {
            base.AfterClone();

            foreach (var net in _networkList)
            {
                SetImplObjOfNetwork(net, this);
            }
        }

        /// <summary>
        /// Deserialized networks get their implementation-object back-reference restored here.
        /// </summary>
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();

            foreach (var net in _networkList)
            {
                SetImplObjOfNetwork(net, this);
            }
        }

		/// <summary>
		/// Gets the position as text.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			// Builds a label such as "Network 3 / <operand label> 'Motor'" for an encoded
			// position. It finds the element by id with a visitor that also tracks which network
			// it was found in.
			string stPositionText = string.Empty;

            // Negative positions give null, while valid positions whose element cannot be found
            // give "Unknown Position".
            if (nPosition < 0)
            {
                return null;
            }

			long nPositionId = 0;
			short nOffset = 0;
			// The combined position holds an element position id and a character offset. Only the
			// id part is needed for a label.
			PositionHelper.SplitPosition(nPosition, out nPositionId, out nOffset);
            
			long nElementId = 0;
			long nTypeMask = 0;
			// The position id is split further into the element id and a type mask. The mask is
			// only checked below to prefix EN/ENO labels on boxes.
			NWLElementPosition.Split(nPositionId, out nElementId, out nTypeMask);

			// The collector records the item with this id and also gathers ST snippets in visit
			// order. The snippet list is what gives the 1-based snippet numbers below.
			NWLSTSnippetCollector stCollector = new NWLSTSnippetCollector(nElementId);
			NWLItemVisitor visitor = new NWLItemVisitor(stCollector);
			Accept((INWLItemVisitor) visitor);
			
			if (stCollector.Item != null)
			{
				// CurrentNetwork is zero-based, and the custom format keeps the letters literally.
				// Index 0 becomes "Network 1", and index 11 becomes "Network 12".
				string stNetPosText = (visitor.CurrentNetwork + 1).ToString("Network #####");
				string stItemPosText = string.Empty;
				
				if (stCollector.Item is IOperand)
				{
					IOperand pOperand = (IOperand) stCollector.Item;

					// A real operand expression is shown as is. The "???" placeholder is replaced
					// by RETURN or JUMP when the operand carries that flag, otherwise "???" itself
					// is shown.
					stItemPosText = pOperand.OperandExpr != "???" ? Resources.NWLOperand + " '" + ((IOperand) stCollector.Item).OperandExpr + "'" :
						(pOperand.Flags.Return ? Resources.NWLOperand + " 'RETURN'" :
						(pOperand.Flags.Jump ? Resources.NWLOperand + " 'JUMP'" :
						Resources.NWLOperand + " '" + ((IOperand) stCollector.Item).OperandExpr + "'"));
				}
				else if (stCollector.Item is IBoxTreeOperand)
				{
					stItemPosText = Resources.NWLOperand + " '" + ((IBoxTreeOperand) stCollector.Item).Operand.OperandExpr + "'";
				}
				else if (stCollector.Item is IBoxTreeBox)
				{
					// The box kind is checked in a fixed order: function block, operator-like
					// call, function, program, action, method, box with ST snippet, plain box. A
					// box matching several checks gets the first label.
					if (((BoxTreeBox) stCollector.Item).CallType == Operator.FunctionBlock)
					{
						string stInstance = string.Empty;
						if (((BoxTreeBox) stCollector.Item).Instance != null)
						{
							stInstance = ((BoxTreeBox) stCollector.Item).Instance.OperandExpr;
						}
						// Function block labels read "instance:Type"; a box with no instance
						// operand gives ":Type".
						stItemPosText = Resources.NWLFunctionBlock + " '" + stInstance + ":" + ((BoxTreeBox) stCollector.Item).BoxType + "'";
					}
					else if (Common.OperatorLikeCall((IBoxTreeBox)stCollector.Item) && Common.GetOperator((IBoxTreeBox)stCollector.Item) != null)
					{
						stItemPosText = Resources.NWLOperator + " '" + ((BoxTreeBox) stCollector.Item).BoxType + "'";
					}
					else if (((BoxTreeBox) stCollector.Item).CallType == Operator.Function)
					{
						stItemPosText = Resources.NWLFunction + " '" + ((BoxTreeBox) stCollector.Item).BoxType + "'";
					}
					else if (((BoxTreeBox) stCollector.Item).CallType == Operator.Program)
					{
						stItemPosText = Resources.NWLProgram + " '" + ((BoxTreeBox) stCollector.Item).BoxType + "'";
					}
					else if (((BoxTreeBox) stCollector.Item).CallType == Operator.Action)
					{						
						stItemPosText = Resources.NWLAction + " '" + ((BoxTreeBox) stCollector.Item).BoxType + "'";
					}
					else if (((BoxTreeBox) stCollector.Item).CallType == Operator.Method)
					{						
						stItemPosText = Resources.NWLMethod + " '" + ((BoxTreeBox) stCollector.Item).BoxType + "'";
					}
					else if (stCollector.Item is IBoxTreeBox8 && ((IBoxTreeBox8) stCollector.Item).ProvidesSTSnippet)
					{
						// 1-based index of this box's ST snippet among those collected; a snippet
						// not in the list gives IndexOf -1 and shows as 0.
						int nSt = stCollector.STSnippets.IndexOf(((IBoxTreeBox7)stCollector.Item).STSnippet) + 1;

						stItemPosText = Resources.NWLBox + " '" + ((BoxTreeBox) stCollector.Item).BoxType + 
							string.Format(" ({0})'", nSt);
					}
					else
					{
						stItemPosText = Resources.NWLBox + " '" + ((BoxTreeBox) stCollector.Item).BoxType + "'";
					}
					// For this one type-mask value the label gets the EN/ENO assignment prefix in
					// front of the box text already built.
					if (nTypeMask == 211106232532992L)
					{
						stItemPosText = Resources.NWLEnEnoAssignment + " " + stItemPosText;
					}
				}
				else if (stCollector.Item is IBoxTreeAssign)
				{
					string stOutputs = string.Empty;
					// Only the first output, if present and non-null, is named; otherwise just the
					// assignment resource text is used.
					if (((BoxTreeAssign) stCollector.Item).Outputs.List.Length != 0 &&
						((BoxTreeAssign) stCollector.Item).Outputs.List[0] != null)
					{
						stOutputs = " '" + ((BoxTreeAssign) stCollector.Item).Outputs.List[0].OperandExpr + "'";
					}

					stItemPosText = Resources.NWLAssignment + stOutputs;
				}
				else if (stCollector.Item is IBoxTreeDemux)
				{
					stItemPosText = Resources.NWLBranch;
				}
				else if (stCollector.Item is IILStatement)
				{
					stItemPosText = Resources.NWLStatement + " '" +
						((ILStatement) stCollector.Item).Operator + " " +
						((ILStatement) stCollector.Item).PreFix +
						((ILStatement) stCollector.Item).Operand.OperandExpr +
						((ILStatement) stCollector.Item).PostFix + "'";
				}
				else if (stCollector.Item is ISTSnippet)
				{
					// ST snippets are numbered like boxes above. The text inside the quotes comes
					// from the embedded snippet object, which is handed the element id to resolve.
					int nSt = stCollector.STSnippets.IndexOf((ISTSnippet)stCollector.Item) + 1;

					stItemPosText = string.Format("Execute ({0}) '", nSt) + 
						((IEmbeddedObject) ((ISTSnippet) stCollector.Item).Snippet).GetPositionText(nElementId) + "'";
				}

				stPositionText = stNetPosText + " / " + stItemPosText;
			}

			if (!String.IsNullOrEmpty(stPositionText))
			{
				return stPositionText;
			}

			// Reached when no item matched the element id; an item type not handled above also
			// leaves the label at just the network part.
			return "Unknown Position";
		}

        /// <summary>
        /// Divide st at offset nOffset with a length of nLength into two parts two find a complete word when the word is shifted by the offset to the right.
        /// First the string before offset will be search word wise, after that the string after offset. Both parts will be combined to a new word.
        /// </summary>
        /// <param name="st">String to find word from.</param>
        /// <param name="nOffset">Offset where to divide the string and it is combined with the string after offset.</param>
        /// <param name="nLength">The length of the sub string to use, it is cut to size of string.</param>
        /// <param name="bWord">True to get the word at the offset, false to get the whole string.</param>
        /// <returns>Word at the given position.</returns>
        private string GetContentString(string st,ref short nOffset, ref int nLength, bool bWord)
        {
            // nLength 0 with bWord widens to the word around nOffset and writes the word's start
            // and length back. An offset at or past the end gives null. nLength 0 without bWord
            // gives the whole string with offset 0.
            if (nLength == 0)
            {
                if (bWord)
                {
                    if (nOffset < st.Length)
                    {
                        int nStart = TextUtilities.FindWordStart(st, nOffset);
                        int nEnd = TextUtilities.FindWordEnd(st, nOffset);
                        nOffset = (short)nStart;
                        nLength = nEnd - nStart;
                        return st.Substring(nOffset, nLength);
                    }
                }
                else
                {
                    nOffset = 0;
                    nLength = st.Length;
                    return st;
                }
                return null;
            }
            // A non-zero length is clipped to the text remaining after nOffset. For "Motor_1" with
            // offset 2 and length 10, min(10, 5) = 5 and the result is "tor_1".
            nLength = Math.Min(nLength, st.Length - nOffset);
            return st.Substring(nOffset, nLength);
        }

        /// <summary>
        /// Gets the content string from the object with NWL. Returns a string which is limited either by the IECOperand, IECSTSnippet, IECBox.BoxType with size 0 or the whole string.
        /// </summary>
        /// <param name="nPosition">Position from string start or 0.</param>
        /// <param name="nLength">Length of text of string (IECOperand, IECSTSnippet, IECBox.BoxTYpe) to get or 0 to get all.</param>
        /// <param name="bWord">True to get one word, false to get all characters or rest of string.</param>
        /// <returns>String of size nLength from nPosition</returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            // Same decoding as in GetPositionText: the position gives an id and offset, and the id
            // gives an element id and type mask. The offset and length are rewritten so the caller
            // gets the exact span of the returned text.
            long nPositionId = 0;
            short nOffset = 0;
            PositionHelper.SplitPosition(nPosition, out nPositionId, out nOffset);

            long nElementId = 0;
            long nTypeMask = 0;
            NWLElementPosition.Split(nPositionId, out nElementId, out nTypeMask);


            INetwork network = null;
            NWLItemFinder finder = new NWLItemFinder(nElementId);
            NWLItemVisitor visitor = new NWLItemVisitor(finder);
            Accept((INWLItemVisitor)visitor);

            if (finder.Item != null)
            {
                // The visitor stops with CurrentNetwork at the network holding the found item,
                // which decides below whether it is read as IL or graphical.
                network = _networkList[visitor.CurrentNetwork];

                IOperand pOp = finder.Item as IOperand;
                if (network != null)
                {
                    INetworkWithIL networkIL = network as INetworkWithIL;

                    ISTSnippet pSt = finder.Item as ISTSnippet;
                    // In an active IL network, a statement yields its operator plus prefix. An
                    // operand yields its expression plus the postfix of the IL line whose operand
                    // id matches.
                    if (networkIL != null && networkIL.ILActive)
                    {
                        IILStatement pIl = finder.Item as IILStatement;
                        if (pIl != null)
                        {
                            string Word = GetContentString(pIl.Operator + pIl.PreFix, ref nOffset, ref nLength, bWord);
                            nPosition = PositionHelper.CombinePosition(nPositionId, nOffset);
                            return Word;
                        }
                        else if (pOp != null)
                        {
                            for (int i = 0; i < networkIL.ILLineCount; i++)
                            {
                                IILStatement pItem = networkIL.GetILLine(i);
                                if (((INWLItem)pItem.Operand).Id == nElementId)
                                {
                                    string Word = GetContentString(pOp.OperandExpr + pItem.PostFix, ref nOffset, ref nLength, bWord);
                                    nPosition = PositionHelper.CombinePosition(nPositionId, nOffset);
                                    return Word;
                                }
                            }
                        }
                    }
                    else
                    {
                        // For graphical networks, operands give their expression unless the mask
                        // is one of these three values. The first of them selects the operand
                        // comment in the next branch.
                        if (pOp != null && nTypeMask != 123145302310912L
                            && nTypeMask != 140737488355328L
                            && nTypeMask != 158329674399744L
                            && pOp.OperandExpr != null)
                        {
                            string Word = GetContentString(pOp.OperandExpr, ref nOffset, ref nLength, bWord);
                            nPosition = PositionHelper.CombinePosition(nPositionId, nOffset);
                            return Word;
                        }
                        else if (pOp != null && nTypeMask == 123145302310912L)
                        {
                            string Word = GetContentString(pOp.Comment, ref nOffset, ref nLength, bWord);
                            nPosition = PositionHelper.CombinePosition(nPositionId, nOffset);
                            return Word;
                        }
                        else if (pSt != null)
                        {
                            // Splits the same position again, so nParentId equals the position id.
                            // That id is looked up as a line id in the snippet's text document,
                            // and a miss gives null.
                            long nParentId = 0;
                            short nParentOffset = 0;
                            PositionHelper.SplitPosition(nPosition, out nParentId, out nParentOffset);

                            int nLineStart = pSt.Snippet.TextDocument.FindLineById(nParentId);
                            if (nLineStart < 0)
                            {
                                return null;
                            }

                            try
                            {
                                // With nLength 0, bWord picks the word under the offset and
                                // returns its start and length. Without bWord the whole line is
                                // returned with offset 0.
                                if (nLength == 0)
                                {
                                    if (bWord)
                                    {
                                        string stLineText = pSt.Snippet.TextDocument.GetLineText(nLineStart);
                                        if (string.IsNullOrEmpty(stLineText) || nParentOffset >= stLineText.Length)
                                        {
                                            return null;
                                        }
                                        int nStart = TextUtilities.FindWordStart(stLineText, nParentOffset);
                                        // The word end is searched from one past the offset, so an
                                        // offset just before a word boundary still takes the
                                        // character under it.
                                        int nEnd = TextUtilities.FindWordEnd(stLineText, nParentOffset + 1);
                                        nPosition = PositionHelper.CombinePosition(nParentId, (short)nStart);
                                        nLength = nEnd - nStart;
                                        return stLineText.Substring(nStart, nLength);
                                    }
                                    else
                                    {
                                        nPosition = PositionHelper.CombinePosition(nParentId, 0);
                                        nLength = pSt.Snippet.TextDocument.GetLineLength(nLineStart);
                                        return pSt.Snippet.TextDocument.GetLineText(nLineStart);
                                    }
                                }
                                else
                                {
                                    // A positive length reads forward from line start plus offset.
                                    // A negative length reads the same number of characters
                                    // backward: line start 40, offset 5, length -3 reads 3
                                    // characters from 42.
                                    if (nLength > 0)
                                    {
                                        return pSt.Snippet.TextDocument.GetText(pSt.Snippet.TextDocument.GetLineStartOffset(nLineStart) + nParentOffset, nLength);
                                    }
                                    else
                                    {
                                        return pSt.Snippet.TextDocument.GetText(pSt.Snippet.TextDocument.GetLineStartOffset(nLineStart) + nParentOffset + nLength, -nLength);
                                    }
                                }
                            }
                            catch
                            {
                                // Any failure in the text-document access, such as a range past
                                // the end, gives null instead of an exception.
                                return null;
                            }
                        }
                        else
                        {
                            IBoxTreeBox pBox = finder.Item as IBoxTreeBox;
                            if (pBox != null)
                            {
                                // Box types are read like operand expressions, and the offset and
                                // length are adjusted to the returned span.
                                string Word = GetContentString(pBox.BoxType, ref nOffset, ref nLength, bWord);
                                nPosition = PositionHelper.CombinePosition(nPositionId, nOffset);
                                return Word;
                            }

                            INetwork pItem = finder.Item as INetwork;
                            if (pItem != null)
                            {
                                // A network item gives its title, comment or label depending on
                                // the type mask; any other mask falls through to the empty-string
                                // result.
                                if (nTypeMask == 17592186044416L)
                                {
                                    string Word = GetContentString(pItem.Title, ref nOffset, ref nLength, bWord);
                                    nPosition = PositionHelper.CombinePosition(nPositionId, nOffset);
                                    return Word;
                                }
                                else if (nTypeMask == 123145302310912L)
                                {
                                    string Word = GetContentString(pItem.Comment, ref nOffset, ref nLength, bWord);
                                    nPosition = PositionHelper.CombinePosition(nPositionId, nOffset);
                                    return Word;
                                }
                                else if (nTypeMask == 35184372088832L)
                                {
                                    string Word = GetContentString(pItem.Label, ref nOffset, ref nLength, bWord);
                                    nPosition = PositionHelper.CombinePosition(nPositionId, nOffset);
                                    return Word;
                                }
                            }

                            IBoxTreeOperand pItemOp = finder.Item as IBoxTreeOperand;
                            if (pItemOp != null)
                            {
                                string Word = GetContentString(pItemOp.Operand.OperandExpr, ref nOffset, ref nLength, bWord);
                                nPosition = PositionHelper.CombinePosition(nPositionId, nOffset);
                                return Word;
                            }
                        }
                    }
                }
            }
            // When nothing matched, the length and offset are reset to 0, the position is rebuilt
            // with offset 0, and an empty string rather than null is returned.
            nLength = 0;
            nOffset = 0;

            nPosition = PositionHelper.CombinePosition(nPositionId, nOffset);
            return "";
        }

		/// <summary>
		/// Builds one VAR ... END_VAR block of hidden implicit variables from all active,
		/// uncommented networks, or returns null when nothing is declared. bFirst tracks whether
		/// the opening VAR header still has to be written; the provider below may clear it by
		/// reference.
		/// </summary>
		public string GetDeclarationSnippet()
		{
			LStringBuilder stSnippet = new LStringBuilder();
			LList<string> opList = new LList<string>();
			bool bFirst = true;
            string action = ActionName;

			for (int i = 0; i < _networkList.Count; i++)
			{
				INetwork pItem = _networkList[i];
				
				// Commented-out networks add no declarations. Only networks implementing
				// INetworkWithIL are considered at all.
				if (!pItem.OutCommented)
				{
					INetworkWithIL pItemWithIL = pItem as INetworkWithIL;
					if (pItemWithIL != null)
					{
						if (!pItemWithIL.ILActive)
						{
                            for (int j = 0; j < pItem.NetworkItemCount; j++)
                            {
                                IOperand pSplitItem = pItem.GetSplitPoint(j);

                                if (pSplitItem != null)
                                {
                                    bool bSame = false;
                                    for (int n = 0; n < opList.Count; n++)
                                    {
                                        // Split points are de-duplicated case-insensitively across
                                        // all networks: "Out1" and "OUT1" yield one variable. The
                                        // stored name is the unsuffixed expression.
                                        if (opList[n].ToUpperInvariant() == pSplitItem.OperandExpr.ToUpperInvariant())
                                        {
                                            bSame = true;
                                            break;
                                        }
                                    }
                                    if (!bSame)
                                    {
                                        if (bFirst)
                                        {
                                            stSnippet.Append("VAR\r\n\t{implicit on}\r\n");
                                        }

                                        // Inside an action each split-point variable is tagged and
                                        // suffixed. Split point "x" in action "A" gives an action
                                        // attribute line followed by "{attribute 'hide'} x_A:
                                        // __LAZY;".
                                        if (action != null)
                                        {
                                            stSnippet.AppendFormat("\t{{attribute 'action' := '{0}'}}\r\n", action);
                                        }
                                        stSnippet.Append("\t{attribute 'hide'} ");
                                        stSnippet.Append(pSplitItem.OperandExpr);
                                        if (action != null)
                                        {
                                            stSnippet.Append("_");
                                            stSnippet.Append(action);
                                        }
                                        stSnippet.Append(": __LAZY;\r\n");
                                        opList.Add(pSplitItem.OperandExpr);
                                        bFirst = false;
                                    }
                                }
								
								IBoxTree pTree = pItem.GetTree(j);
								if (pTree != null)
								{
                                    NWLImplicitVariablesGenerator ivg = new NWLImplicitVariablesGenerator(pTree, this);
									// Insert beginnig VAR declaration section and boolean MergeBoxes at enumerations
									NWLLanguageImplicitDeclarationProvider ildp = new NWLLanguageImplicitDeclarationProvider(stSnippet,
                                        pTree, OwnerObject, ref bFirst);
									// Records the instancevar attribute so that
									// SignatureAttributes later reports it; the flag is only ever
									// set here, not cleared.
									if (ildp.AttributeInstanceVarDeclared)
									{
										_bInstanceVarAttributeDeclared = true;
									}
                                    
                                    // Special case: implicit boolean MergeBoxes were previously already included in 
                                    // NWLLanguageImplicitDeclarationProvider before compiler version 3.3.2.0, now we need
                                    // here to include them seperately for later compiler versions
                                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0))
                                    {
                                        foreach (var item in ivg.Vars.List)
                                        {
                                            if (bFirst && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                                            {
                                                stSnippet.Append("VAR\r\n\t{implicit on}\r\n");
                                                bFirst = false;
                                            }
                                            stSnippet.Append("\t{attribute 'hide'} ");
                                            stSnippet.Append(item.Name);
                                            stSnippet.Append(": __LAZY;\r\n");

                                        }
                                    }
								}
							}
						}
                        // Special case: implicit boolean MergeBoxes are included
                        // here seperately for compiler versions from 3.4.1.0 on
						else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
						{
                            NWLImplicitVariablesGenerator ivg = new NWLImplicitVariablesGenerator(pItemWithIL, this);
                            if (bFirst)
                            {
                                stSnippet.Append("VAR\r\n\t{implicit on}\r\n");
                                bFirst = false;
                            }
                            foreach (var item in ivg.Vars.List)
                            {
                                stSnippet.Append("\t{attribute 'hide'} ");
                                stSnippet.Append(item.Name);
                                stSnippet.Append(": __LAZY;\r\n");

                            }
						}
					}
				}
			}

			// If in and out parts are empty add implicit part with instance variable attribute
			if (bFirst && stSnippet.Length > 0)
			{
				// Content exists but no header was written, so the header is inserted at the very
				// start and the closing line below then balances it.
				stSnippet.Insert(0, "VAR\r\n\t{implicit on}\r\n");
				bFirst = false;
			}

			if (!bFirst)
			{
				stSnippet.Append("\t{implicit off}\r\nEND_VAR");
			}
			if (stSnippet.Length > 0)
			{
				return stSnippet.ToString();
			}
			else
			{
				// Null rather than an empty string signals that nothing needs declaring.
				return null;
			}
		}

		public string GetImplementationSnippet()
		{
			LStringBuilder stSnippet		= new LStringBuilder();
			bool		   bInsertPragmaBP  = true;
			IToken		   pTok				= null;
			for (int i = 0; i < _networkList.Count; i++)
			{
				INetwork pItem = _networkList[i];

                if (!pItem.OutCommented)
                {		
                    LStringBuilder stContent = new LStringBuilder();
                    // The label gets a colon only when it scans as an identifier not already
                    // followed by one: "Start" becomes "Start:", while "Start:" is kept as is.
                    if (pItem.Label != null && pItem.Label != "")
                    {
                        IScanner pScannerLab = APEnvironment.LanguageModelMgr.CreateScanner(pItem.Label, false, false, false, false);
                        stSnippet.Append(pItem.Label);
                        if (pScannerLab.GetNext(out pTok) == TokenType.TokIdentifier &&
                            pScannerLab.GetNext(out pTok) != TokenType.Operator_OP_COLON)
                        {
                            stSnippet.Append(':');
                        }
                        stSnippet.Append("\r\n");
                    }
                    INetworkWithIL pItemWithIL = pItem as INetworkWithIL;
                    if (pItemWithIL != null && !pItemWithIL.ILActive)
                    {
                        for (int j = 0; j < pItem.NetworkItemCount; j++)
                        {
                            IBoxTree pTree = pItem.GetTree(j);

                            if (pTree != null)
                            {
                                NWLLanguageSnippetProvider provider = new NWLLanguageSnippetProvider(
                                    stContent, pTree, null, -1, this, false, true, true, true, false, false);

                                // The flag is only ORed here, so a consistent build does not clear
                                // an inconsistency found earlier, and IsConsistent keeps reporting
                                // it.
                                _bInconsistent |= provider.Inconsistent;
                                if (_bInconsistent && bInsertPragmaBP)
                                {
                                	// Disable breakpoints, if code is inconsistent                                	
                                	bInsertPragmaBP = false;
                                    stSnippet.Append("{p " + ((INWLItem)pItem).Id.ToString() + "}");
                                    stSnippet.Append("{ error '" + string.Format(Resources.NWLErrInconsistencyDetected, Resources.RepairCommand_Name) + "'};\r\n");
                                }
                            }
                        }
                    }
                    else
                    {
                        ((Network)pItem).GetImplementationSnippetFromIL(stContent, true, true);
                    }

                    if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
                    {
                        bool bContainsCode = Common.ContainsCode(stContent.ToString());
                        // Must be _before_ "{p..." because breakpoints are inserted relative to current position in file.
                        // e.g. previously written "{bp2}{p2}" placed the bp _before_ p because the bp was placed relative to the maping.
                        if (bContainsCode) 
                        {
                            stSnippet.Append("{bpdef "); 
                            stSnippet.Append(((INWLItem)pItem).Id); 
                            stSnippet.Append("}");
                        }
                        else
                        {
                            // No pragma "bd" needed, no code.
                            stSnippet.Append("{nobp}"); 
                        }
                        stSnippet.Append("{p "); 
                        stSnippet.Append(((INWLItem)pItem).Id); 
                        stSnippet.Append("}");
                        stSnippet.Append(stContent);
                        if (!bContainsCode)
                        {
                            stSnippet.Append("{bp}"); 
                        }
                    }
                    else
                    {
                        stSnippet.Append("{nobp}");
                        stSnippet.Append("{p "); 
                        stSnippet.Append(((INWLItem)pItem).Id); 
                        stSnippet.Append("}");
                        stSnippet.Append("{bp}"); 
                        stSnippet.Append(stContent);
                    }
                }
            }
            // The semantics-change prompt is shown at most once, since
            // ShowCriticalSemanticsChangeMessage sets AlreadySeen, and not during a compiler
            // version changeover.
            if (NWLSystemInterface.CriticalWarning
                && !NWLSystemInterface.AlreadySeen
                && !NWLSystemInterface.CompilerVersionChangeover)
            {
                ShowCriticalSemanticsChangeMessage();
            }
			return stSnippet.ToString();
		}

		public INetwork GetNetwork(int i)
		{
			// Out-of-range indexes, negative or at or past the count, give null instead of
			// throwing.
			if (i >= _networkList.Count || i < 0)
			{
				return null;
			}
			return _networkList[i];
		}

		/// <summary>
		/// Once ids are valid, the new network's items get ids and fresh branch numbers before it
		/// joins the list. The branch counter is therefore computed from the existing networks
		/// only, and the Changed event already carries the new id and the index Count - 1.
		/// </summary>
		public void AppendNetwork(INetwork inw)
		{
			if (_bValidIds)
			{
				((INetwork4)inw).Accept((INWLItemVisitor) new NWLItemVisitor(new NWLItemIdAdder(_idGenerator)));
				// Update Branch VarIds
				UpdateBranchVarIds(inw);
			}
			_networkList.Add(inw);
            SetImplObjOfNetwork(inw, this);
			OnChanged(new NetworkEventArgs2(null, ((INWLItem)inw).Id, _networkList.Count - 1, NetworkOperation.Add));
		}

		/// <summary>
		/// Same id and branch handling as AppendNetwork, but at index i; the event reports i.
		/// </summary>
		public void InsertNetwork(int i, INetwork inw)
		{
			if (_bValidIds)
			{
				((INetwork4)inw).Accept((INWLItemVisitor) new NWLItemVisitor(new NWLItemIdAdder(_idGenerator)));
				// Update Branch VarIds
				UpdateBranchVarIds(inw);
			}
			_networkList.Insert(i, inw);
            SetImplObjOfNetwork(inw, this);
			OnChanged(new NetworkEventArgs2(null, ((INWLItem)inw).Id, i, NetworkOperation.Add));
		}

		/// <summary>
		/// Ids are assigned even when the same instance is passed again. The back-reference swap
		/// happens only for a different instance, and Changed is raised with Replace either way.
		/// </summary>
		public void ReplaceNetwork(int i, INetwork inw)
		{
			if (_bValidIds)
			{
				((INetwork4)inw).Accept((INWLItemVisitor) new NWLItemVisitor(new NWLItemIdAdder(_idGenerator)));
				// Update Branch VarIds
				UpdateBranchVarIds(inw);
			}
            if (inw != GetNetwork(i))
            {
                SetImplObjOfNetwork(_networkList[i], null);
                _networkList[i] = inw;
                SetImplObjOfNetwork(inw, this);
            }
			OnChanged(new NetworkEventArgs2(null, ((INWLItem)inw).Id, i, NetworkOperation.Replace));
		}

		/// <summary>
		/// The id is read before removal because the event reports the id of the network that is
		/// gone. The removed network's back-reference is cleared.
		/// </summary>
		public void RemoveNetwork(int i)
		{
			long nId = ((INWLItem)_networkList[i]).Id;
            SetImplObjOfNetwork(_networkList[i], null);
			_networkList.RemoveAt(i);
			OnChanged(new NetworkEventArgs2(null, nId, i, NetworkOperation.Remove));
		}

		/// <summary>
		/// Scans all networks for the next free branch number, stores it and returns it. Each call
		/// recomputes it rather than incrementing the stored field.
		/// </summary>
		public int GetNextBranchCounter()
		{
			NWLItemNextBranchFinder visitor = new NWLItemNextBranchFinder();
			Accept((INWLItemVisitor) new NWLItemVisitor(visitor));
			_nBranchCounter = visitor.NextBranchCounter;
			return visitor.NextBranchCounter;
		}
        
		/// <summary>
		/// Raises Changed only when handlers are attached.
		/// </summary>
		internal virtual void OnChanged(NetworkEventArgs2 e)
		{
			if (Changed != null)
			{
				Changed(this, e);
			}
		}

        public int IndexOf(INetwork inw)
        {
            return _networkList.IndexOf(inw);
        }
		#endregion
		
		#region ***** Privat members *****

		/// <summary>
		/// If BoxVarIds are not unique, they should be set new "new".
		/// For that we use a dictionary with key=BoxVarId, and value with a list of all
		/// Items with this Id. If we found more than one item with Id, we have to change it.
		/// </summary>
		private void UpdateBranchVarIds(INetwork inw)
		{
			// Groups the network's branch items by their current var id, then gives each group a
			// new number counting up from the next free branch counter. If the var ids are 1, 1, 2
			// and the next counter is 5, one group gets 5 and the other 6, in dictionary order.
			LDictionary<int, LList<long>> dict = new LDictionary<int, LList<long>>();
			
            INetworkWithIL pInwIl = inw as INetworkWithIL;
            // Active IL networks collect nothing, so the loop below does no work for them, though
            // the counter is still recomputed.
            if (pInwIl == null || !pInwIl.ILActive)
            {
                for (int i = 0; i < inw.NetworkItemCount; i++)
                {
                    IBoxTree pTree = inw.GetTree(i);

                    if (pTree != null)
                    {
                        pTree.Visit(new NWLBranchReferenceFinder(dict));
                    }
                }
            }
			int nCounter = GetNextBranchCounter();
			foreach (KeyValuePair<int, LList<long>> item in dict)
			{
				foreach (long id in item.Value)
				{
					((IBoxTreeDemux)inw.GetItemById(id)).VarId = nCounter;
				}
                nCounter++;
			}
		}

        /// <summary>
        /// Entry point for all visitor passes; the visitor decides how to walk the networks from
        /// this object.
        /// </summary>
        public void Accept(INWLItemVisitor visitor)
		{
			visitor.Visit(this);
		}

        /// <summary>
        /// Without a builder the call throws. A builder that is not ILanguageModelBuilder5 gives
        /// null, with kind Unknown and an empty name, which are not changed further here.
        /// </summary>
        public ISequenceStatement GetStructuredDeclarationSnippet(ILanguageModelBuilder builder, out Operator kind, out string name)
        {
            if (builder == null) { throw new ArgumentNullException("builder"); }
            kind = Operator.Unknown;
            name = string.Empty;

            if (builder == null) { throw new ArgumentNullException("builder"); }
            var builder5 = builder as ILanguageModelBuilder5;
            if (builder5 == null) { return null; }
            var visitor = new NWLStructuredDeclarationSnippetProvider(builder5, _ownerObject, SnippetParams.Empty);
            Accept(visitor);
            // Same effect on SignatureAttributes as the text-based GetDeclarationSnippet.
            if (visitor.AttributeInstanceVarDeclared)
            {
                _bInstanceVarAttributeDeclared = true;
            }
            return visitor.Result;
        }
        /// <summary>
        /// Formats the warning with the current compiler version and the project's recorded
        /// creation version, or "&lt;???&gt;" when there is no owner or no record. AlreadySeen is
        /// set before the prompt is shown.
        /// </summary>
        private void ShowCriticalSemanticsChangeMessage()
        {
            Version latestOldProjectCreationVersion = null;
            string oldVersion = "<???>";
            if (_ownerObject != null)
            {
                int prjHandle = _ownerObject.MetaObject.ProjectHandle;
                if (NWLSystemInterface.ProjectVersions.TryGetValue(prjHandle, out latestOldProjectCreationVersion))
                {
                    oldVersion = latestOldProjectCreationVersion.ToString();
                }
            }
            string newVersion = APEnvironment.CompilerVersionMgr.CompilerVersionToUse().ToString();
            string msg = string.Format(Resources.NWLWarnSemanticsChange, newVersion, oldVersion);

            NWLSystemInterface.AlreadySeen = true;
            Common.ShowPrompt(msg, PromptChoice.OK, PromptResult.OK, "NWLWarnSemanticsChange");
        }

        /// <summary>
        /// Structured counterpart of GetImplementationSnippet. It returns null for builders that
        /// are not ILanguageModelBuilder5 and applies the same one-time semantics warning.
        /// </summary>
        public ISequenceStatement GetStructuredImplementationSnippet(ILanguageModelBuilder builder)
        {
            if (builder == null) { throw new ArgumentNullException("builder"); }
            var builder5 = builder as ILanguageModelBuilder5;
            if (builder5 == null) { return null; }
            var visitor = new NWLStructuredImplementationSnippetProvider(builder5, _ownerObject, SnippetParams.Empty);
            Accept(visitor);

            if (NWLSystemInterface.CriticalWarning
                  && !NWLSystemInterface.AlreadySeen
                  && !NWLSystemInterface.CompilerVersionChangeover)
            {
                ShowCriticalSemanticsChangeMessage();
            }
            return visitor.Result;
        }

        /// <summary>
        /// Returns the text items of the one network whose id equals the position's id part;
        /// nLength is not used. An unmatched id gives an empty array.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
			long nPositionId = 0;
            short nOffset = 0;
			PositionHelper.SplitPosition(nPosition, out nPositionId, out nOffset);

            LList<SearchableTextBlock> blocks = new LList<SearchableTextBlock>();
            foreach (INetwork net in _networkList)
            {
                if(((INWLItem)net).Id == nPositionId)
                {
                    INetwork4 pItem = net as INetwork4;

                    NWLTextItemCollector collector = new NWLTextItemCollector();
                    pItem.Accept(new NWLItemVisitor(collector));
                    return collector.Result;
                }
            }
            return blocks.ToArray();
        }

        /// <summary>
        /// Collects searchable text from every network.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            NWLTextItemCollector collector = new NWLTextItemCollector();
            Accept(new NWLItemVisitor(collector));
            return collector.Result;
        }

        /// <summary>
        /// Decodes the position like GetContentString and replaces nLength characters at the offset
        /// in the text the type mask selects. For "Motor_1" with offset 0, length 5 and replacement
        /// "Pump", the result is "Pump_1".
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long nPositionId = 0;
            short nOffset = 0;
            PositionHelper.SplitPosition(nPosition, out nPositionId, out nOffset);

            long nElementId = 0;
            long nTypeMask = 0;
            NWLElementPosition.Split(nPositionId, out nElementId, out nTypeMask);

			NWLItemFinder finder = new NWLItemFinder(nElementId);
			Accept((INWLItemVisitor) new NWLItemVisitor(finder));

			IOperand pOp = finder.Item as IOperand;
			// Operand expressions are edited only for mask 0, while GetContentString reads them
			// for every mask except three. Offsets past the text make Remove throw here; nothing
			// catches it.
			if (pOp != null && nTypeMask == 0)
			{
				if (pOp.OperandExpr != null)
				{
					string Word = pOp.OperandExpr;
					Word = Word.Remove(nOffset, nLength);
					pOp.OperandExpr = Word.Insert(nOffset, stReplacement);
				}
			}
			else if (pOp != null && nTypeMask == 123145302310912L)
			{
				string Word = pOp.Comment;
				Word = Word.Remove(nOffset, nLength);
				pOp.Comment = Word.Insert(nOffset, stReplacement);
			}
			else
			{
				IBoxTreeBox pBox = finder.Item as IBoxTreeBox;
				if (pBox != null)
				{
					string Word = pBox.BoxType;
					Word = Word.Remove(nOffset, nLength);
					pBox.BoxType = Word.Insert(nOffset, stReplacement);
				}

				// Only the IL operator text is edited here; the prefix that GetContentString
				// returns with it is left untouched.
				IILStatement pIl = finder.Item as IILStatement;
				if (pIl != null)
				{
					string Word = pIl.Operator;
					Word = Word.Remove(nOffset, nLength);
					pIl.Operator = Word.Insert(nOffset, stReplacement);
				}

				INetwork pItem = finder.Item as INetwork;
				if (pItem != null)
				{
					if (nTypeMask == 17592186044416L)
					{
						string Word = pItem.Title;
						Word = Word.Remove(nOffset, nLength);
						pItem.Title = Word.Insert(nOffset, stReplacement);
					}
					else if (nTypeMask == 123145302310912L)
					{
						string Word = pItem.Comment;
						Word = Word.Remove(nOffset, nLength);
						pItem.Comment = Word.Insert(nOffset, stReplacement);
					}
					else if (nTypeMask == 35184372088832L)
					{
						string Word = pItem.Label;
						Word = Word.Remove(nOffset, nLength);
						pItem.Label = Word.Insert(nOffset, stReplacement);
					}
				}

                // ST snippet edits resolve the line by id as in GetContentString, then remove and
                // insert at line start plus offset. An unknown line id leaves the text unchanged.
                ISTSnippet pSt = finder.Item as ISTSnippet;
                if (pSt != null)
                {
                    long nParentId = 0;
                    short nParentOffset = 0;
                    PositionHelper.SplitPosition(nPosition, out nParentId, out nParentOffset);

                    int nLineStart = pSt.Snippet.TextDocument.FindLineById(nParentId);
                    if (nLineStart < 0)
                    {
                        return;
                    }

                    int nStart = pSt.Snippet.TextDocument.GetLineStartOffset(nLineStart) + nParentOffset;

                    pSt.Snippet.TextDocument.Remove(nStart, nLength);
                    pSt.Snippet.TextDocument.Insert(nStart, stReplacement);
                }
			}
        }
        
        /// <summary>
        /// Reports true for rename, add-variable, remove-variable and reorder operations, including
        /// subtypes of them.
        /// </summary>
        public bool Supports(Type operation)
        {
            if (typeof(IRefactoringRenameOperation).IsAssignableFrom(operation) ||
                typeof(IRefactoringAddVariableOperation).IsAssignableFrom(operation) ||
                typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation) ||
                typeof(IRefactoringReorderVariablesOperation).IsAssignableFrom(operation))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits the cross references by operation type and runs one visitor pass per kind
        /// present: renames, then additions, removals and reorders. Each pass gets its references
        /// grouped by position id, and the result is true if any pass modified something.
        /// </summary>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            IDictionary<long, ICrossRefCollection> references = null;
            bool bModified = false;

            var renames = crossReferences.Where(p => crossReferences[p] is IRefactoringRenameOperation);
            var inserts = crossReferences.Where(p => crossReferences[p] is IRefactoringAddVariableOperation);
            var removes = crossReferences.Where(p => crossReferences[p] is IRefactoringRemoveVariableOperation);
            var reorders = crossReferences.Where(p => crossReferences[p] is IRefactoringReorderVariablesOperation);

            if (renames.Any())
            {
                references =
                    RefactoringHelper.CreateCrossRefCollection(renames,
                                                               crossReferences.GetOperationFor)
                                     .SplitByPositionId();

                if (references != null)
                {                    
                    var renamer = new NWLRefactorRenamer(references, _idGenerator);
                    Accept(renamer);
                    bModified |= renamer.Modified;
                }
            }

            if (inserts.Any())
            {
                references =
                    RefactoringHelper.CreateCrossRefCollection(inserts, crossReferences.GetOperationFor).SplitByPositionId();

                // The add and remove passes need the owner's object guid and the id generator, so
                // OwnerObject must be set before they run. The reorder pass takes only the guid.
                var add = new NWLRefactorAddVariable(references, OwnerObject.MetaObject.ObjectGuid, _idGenerator);
                Accept(add);
                bModified |= add.Modified;
            }

            if (removes.Any())
            {
                references =
                    RefactoringHelper.CreateCrossRefCollection(
                        removes, crossReferences.GetOperationFor).SplitByPositionId();

                var remove = new NWLRefactorRemoveVariable(references, OwnerObject.MetaObject.ObjectGuid, _idGenerator);
                Accept(remove);
                bModified |= remove.Modified;
            }

            if (reorders.Any())
            {
                references =
                    RefactoringHelper.CreateCrossRefCollection(
                        reorders, crossReferences.GetOperationFor).SplitByPositionId();

                var remove = new NWLRefactorReorderVariables(references, OwnerObject.MetaObject.ObjectGuid);
                Accept(remove);
                bModified |= remove.Modified;
            }
            return bModified;
        }

        /// <summary>
        /// Returns an empty list when no localization manager is available. Otherwise it adds the
        /// texts found by the translation visitor, checked against their positions, then the texts
        /// of every ST snippet's text document.
        /// </summary>
        public IList<ILocalizableText> GetLocalizableTexts(LocalizationEventArgs args)
        {
            LList<ILocalizableText> results = new LList<ILocalizableText>();

            if (APEnvironment.LocalizationManagerOrNull != null)
            {
                // Get all texts from stored translations.
                NWLTranslationVisitor visitor = new NWLTranslationVisitor(args);
                this.Accept(visitor);

                ILocalizableText pLocalizableText = null;
                foreach (Tuple<string, int> line in visitor.Result)
                {
                    pLocalizableText = Common.TranslationHelper.CreateText(line.Item1);
                    Common.TranslationHelper.AddToResultWithPositionCheck(args, this.OwnerObject.MetaObject.ObjectGuid, pLocalizableText, line.Item2, results);
                }

                // Get all Snippets from network item
                NWLSTSnippetCollector collector = new NWLSTSnippetCollector(-1);
                // The collector is built with -1 instead of an element id, and only its gathered
                // STSnippets list is used.
                NWLItemVisitor visitorSnippet = new NWLItemVisitor(collector);
                this.Accept(visitorSnippet);

                foreach (var snippet in collector.STSnippets)
                {
                    results.AddRange(APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsFromTextDocument(args, OwnerObject.MetaObject.ObjectGuid, snippet.Snippet.TextDocument));
                }
            }
            
            return results;
        }
		#endregion
	}
}
