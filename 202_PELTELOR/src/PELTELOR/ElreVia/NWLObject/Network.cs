/*
 * Holds one graphical network in two forms, a list of network items (box trees and IOperand split
 * points) and a list of IL statements, and converts between them. ActivateIL rebuilds the IL lines
 * from the trees with a visitor, and ActivateFBD parses the IL lines back into trees. The flags
 * _bILValid2 and _bFBDValid2 record whether each form still matches the other: the item mutators
 * clear the IL flag and the IL-line mutators clear the FBD flag. SetStatement adds a tree built
 * from a statement and then calls Normalize, which merges and prunes items. The remaining members
 * map code offsets to element ids and let a visitor walk the network.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Project;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// The debugger display shows the first network item, or null when the list is empty, along
	/// with title, comment, label and id.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Network. Top = {_networkItems.Count > 0 ? _networkItems[0] : null }, TitleCommentLabel = {_stTitle} {_stComment} {_stLabel}, Id = {_id}")]
	[TypeGuid("{D9A99D73-B633-47db-B876-A752ACB25871}")]
	[StorageVersion("3.3.0.0")]
	public class Network : AbstractNWLItem, INetworkWithIL
	{
		#region GenericObject

		/// <summary>
		/// IL statements of the network: ActivateIL refills this list from the trees and
		/// ActivateFBD reads it. Each of the Set, Append, Insert and Remove IL-line methods changes
		/// it and marks the tree form out of date.
		/// </summary>
		[DefaultSerialization("ILLines")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		LList<IILStatement> _ilLines = new LList<IILStatement>();
		/// <summary>
		/// Chooses the form in use: ActivateIL sets it, and ActivateFBD clears it either when the
		/// trees are already valid or after a successful parse. The ILActive setter only flips it
		/// and converts nothing.
		/// </summary>
		[DefaultSerialization("ILActive")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		bool _bILActive;
		/// <summary>
		/// Stored under the name FBDValid, but the FBDValid and ILValid properties and the
		/// conversion code in this class read and write _bFBDValid2 and _bILValid2 instead.
		/// </summary>
		[DefaultSerialization("FBDValid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		bool _bFBDValid;
		[DefaultSerialization("ILValid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		bool _bILValid;

		/// <summary>
		/// True while the trees match the IL lines. Any IL-line edit clears it, and both successful
		/// conversions set it.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.None)]
		bool _bFBDValid2;
		/// <summary>
		/// True while the IL lines match the trees. InvalidateIL clears it on each public item
		/// change, and the constructor starts it at false.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.None)]
		bool _bILValid2;

		/// <summary>
		/// The constructor maps a null comment, title or label to an empty string, so code reading
		/// these fields sees no null from that path.
		/// </summary>
		[DefaultSerialization("Comment")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
        string _stComment = "";
		[DefaultSerialization("Title")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
        string _stTitle = "";
		/// <summary>
		/// GetIdSetByCodeOffset writes a non-empty label ahead of the generated text, so it shifts
		/// the offsets of everything after it.
		/// </summary>
		[DefaultSerialization("Label")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
        string _stLabel = "";

		[DefaultSerialization("OutCommented")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.None)]
		bool _bOutCommented;

		/// <summary>
		/// Typed as object because it mixes IBoxTree trees with IOperand split points. GetTree and
		/// GetSplitPoint read it with an "as" cast, so for a given entry at most one of them
		/// returns a non-null value.
		/// </summary>
		[DefaultSerialization("NetworkItems")]
		[StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		LList<object> _networkItems = new LList<object>();

		/// <summary>
		/// Not serialized. It is handed to every snippet provider built here, so it must be set
		/// before conversion or offset lookup if those providers need it.
		/// </summary>
		INWLImplementationObject _implObj = null;

        [DefaultSerialization("Connectors")]
        [StorageVersion("3.4.1.0")]
        [StorageSaveAsNonGenericCollection("3.4.1.0-3.5.0.255")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Deep)]
        LList<IOperand> _connectors = new LList<IOperand>();
        #endregion

        /// <summary>
        /// Setting this only changes the flag. To actually convert between the forms, call
        /// ActivateIL or ActivateFBD.
        /// </summary>
        public bool ILActive
		{
			get { return _bILActive; }
			set { _bILActive = (value); }
		}
		/// <summary>
		/// Backed by _bILValid2, the flag that InvalidateIL clears, and not by the serialized
		/// _bILValid.
		/// </summary>
		public bool ILValid
		{
			get { return _bILValid2; }
			set { _bILValid2 = (value); }
		}
		/// <summary>
		/// Backed by _bFBDValid2, which every IL-line edit clears.
		/// </summary>
		public bool FBDValid
		{
			get { return _bFBDValid2; }
			set { _bFBDValid2 = (value); }
		}
		public int ILLineCount
		{
			get { return _ilLines.Count; }
		}
		public INWLImplementationObject ImplObj
		{
            get { return _implObj; }
            set { _implObj = value; }
        }
        public Network()
		{
		}

        /// <summary>
        /// Null texts become empty strings. The trees are added in array order as the first network
        /// items, without calling InvalidateIL.
        /// </summary>
        public Network(
			string title,
			string comment,
			string label,
			bool outCommented,
			IBoxTree[] trees)

            : this()
        {
            _stTitle = title == null ? string.Empty : title;
            _stComment = comment == null ? string.Empty : comment;
            _stLabel = label == null ? string.Empty : label;
            _bOutCommented = outCommented;
            _networkItems.AddRange(trees);
            // No IL lines exist yet, so the IL form is marked out of date. Without this, the first
            // ActivateIL would take its early path and activate an empty IL list.
            _bILValid2 = false;
        }


		/// <summary>
		/// Returns false as soon as any item is a split point, fails the BoxTreeCanConvertIL check,
		/// or makes the NWL snippet provider report a critical error or a broken element. It
		/// returns true only when every item passes all three tests, and also when there are no
		/// items at all.
		/// </summary>
		bool CanConvertToIL(Guid guidObject)
		{
			// One visitor instance is reused for every tree, and its Result is checked after each
			// visit.
			BoxTreeCanConvertIL ctilVisitor = new BoxTreeCanConvertIL(guidObject);
			for (int lineIndex = 0; lineIndex < NetworkItemCount; ++lineIndex)
			{
				if (GetSplitPoint(lineIndex) != null)
					return false;
				GetTree(lineIndex).Visit(ctilVisitor);
				if (!ctilVisitor.Result)
					return false;
				// The provider writes into a throwaway builder here. Only its CriticalError and
				// BrokenElement flags are used.
				NWLLanguageSnippetProvider nwlAnalyzer = new NWLLanguageSnippetProvider(new LStringBuilder(), GetTree(lineIndex), null, -1, ImplObj, false, true, true, true, false, false);
				if (nwlAnalyzer.CriticalError || nwlAnalyzer.BrokenElement)
					return false;
			}
			return true;
		}


		/// <summary>
		/// If the IL lines are already valid, this only switches to IL. If IL is already active or
		/// the trees cannot be converted, it changes nothing and the trees stay the editable form.
		/// </summary>
		public void ActivateIL(Guid guidObject)
		{
			if (_bILValid2)
			{
				_bILActive = true;
				return;
			}
			if (_bILActive || !CanConvertToIL(guidObject))
				return;
			// The old lines are dropped before conversion, so the list ends up holding only what
			// the converters produce.
			_ilLines.Clear();
			for (int lineIndex = 0; lineIndex < NetworkItemCount; ++lineIndex)
			{
				// A fresh converter is built for each tree, and it receives this network as its
				// target.
				BoxTreeILConverter ilOpVisitor = new BoxTreeILConverter(this);
				if (GetTree(lineIndex) != null)
					GetTree(lineIndex).Visit(ilOpVisitor);
			}
			// Set after the loop: the converter gets this network, and any AppendILLine call it
			// makes clears _bFBDValid2. Both forms now match.
			_bILValid2 = _bFBDValid2 = true;
			_bILActive = true;
		}

		public IILStatement GetILLine(int i)
		{
			return _ilLines[i];
		}
		/// <summary>
		/// Each IL-line edit clears the FBD flag, so the next ActivateFBD parses the lines again
		/// instead of taking its early return.
		/// </summary>
		public void SetILLine(int i, IILStatement illine)
		{
			_ilLines[i] = illine;
			_bFBDValid2 = false;
		}
		public void AppendILLine(IILStatement illine)
		{
			_ilLines.Add(illine);
			_bFBDValid2 = false;
		}
		public void InsertILLine(int i, IILStatement illine)
		{
			_ilLines.Insert(i, illine);
			_bFBDValid2 = false;
		}
		public void RemoveILLine(int i)
		{
			_ilLines.RemoveAt(i);
			_bFBDValid2 = false;
		}

		/// <summary>
		/// Parses the IL lines into trees in one pass. New trees are appended after the existing
		/// items, starting at startedIndex, so the old items survive until the outcome is known. On
		/// success the old items are removed; on error the new ones are removed.
		/// </summary>
		public void ActivateFBD(Guid guidObject)
		{
			if (_bFBDValid2)
			{
				_bILActive = false;
				return;
			}
			if (!_bILActive) // hops, sollte nicht aufgerufen werden, wenn noch Umstellung IL --> FBD noetig, dient aber als Ausfallsicherung, wenn doch
				return;

			// parent is the tree currently being built, in effect the accumulator. boxParents is a
			// stack of boxes opened by a "(" prefix and waiting for their bracketed input.
			IBoxTree parent = null;
			LList<IBoxTreeBox> boxParents = new LList<IBoxTreeBox>();
			// Every index from here upward belongs to trees built by this call. GetOperand and the
			// postfix merging search only this range.
			int startedIndex = _networkItems.Count;
			bool bOutputsError = false;

			#region Pass 1
			IPreCompileContext signatureContext = null;
			IPreCompileContext contextEn = null;
			for (int indexIL = 0; indexIL < ILLineCount; ++indexIL)
			{
				IILStatement current = GetILLine(indexIL);
				if (Common.IsEmptyStatement(current))
					continue;

				// The operator is trimmed and upper-cased, so "ld" and " LD " match the same case.
				// A null operator becomes "" and is handled by the default branch.
				string stOp = string.Empty;
				if (current.Operator != null)
					stOp = current.Operator.Trim().ToUpperInvariant();

                // ab hier werden auch prefix- und postfix-variablen mit erfasst !!!!!!

                switch (stOp)
				{
					// LD closes the tree in progress by appending it and starts a new one from the
					// operand. GetOperand may return an earlier new box whose output the operand
					// names, taking that box out of the item list.
					case "LD":
					case "LDN":
						#region Ld
						if (parent != null)
							AppendTree(parent);
						parent = GetOperand(current.Operand, startedIndex);
						if (stOp == "LDN")
							(parent.Flags as IFlags2).Negation2 = true;
						#endregion
						break;
					case "ST":
					case "STN":
					case "JMP":
					case "RET":
					case "JMPC":
					case "RETC":
					case "JMPCN":
                    case "RETCN":
                    case "R":
                    case "S":
						#region St
						// Unconditional JMP and RET close the current tree and start from a
						// constant TRUE, so the jump or return always fires. The conditional forms
						// keep the current accumulator as the condition.
						if (stOp == "JMP" || stOp == "RET")
						{
							if (parent != null)
								AppendTree(parent);
							BoxTreeOperand opdNewParent = new BoxTreeOperand();
							opdNewParent.Operand.OperandExpr = "TRUE";
							opdNewParent.Operand.Type = "BOOL";
							parent = opdNewParent;
						}
						// A store with nothing loaded still gets an assignment, with a placeholder
						// "???" operand as its value.
						if (parent == null)
						{
							BoxTreeOperand dummyParent = new BoxTreeOperand();
							dummyParent.Operand.OperandExpr = "???";
							dummyParent.Operand.Type = "BOOL";
							parent = dummyParent;
						}
						// Consecutive stores on the same accumulator add outputs to one
						// assignment. For example, LD a; ST b; ST c gives one assignment with
						// value a and outputs b and c.
						IBoxTreeAssign newST = parent as IBoxTreeAssign;
						if (newST == null)
						{
							newST = new BoxTreeAssign();
							newST.RValue = parent;
							parent = newST;
						}

						// das Flags-Objekt kann geteilt werden !!!!
						// Solange konsequent auf das Flags-Objekt zugegriffen wird, muss dies dann nicht mehr beachtet werden

						IOperand opLeft = (IOperand)current.Operand.Clone();
						// Trigger, reset, jump and return flags are cleared on the cloned operand,
						// and then the switch below sets the ones this operator needs. A plain ST
						// sets none of them.
						IFlags2 flags = (opLeft.Flags as IFlags2);
						flags.Ftrig = false;
						flags.Rtrig = false;
						flags.Reset = false;
						flags.Jump = false;
						flags.Return = false;
						
						switch(stOp)
						{
							case "S":
                                flags.Set2 = true;
                                break;
							case "R":
                                flags.Reset = true;
                                break;
							case "STN":
                                flags.Negation2 = true;
                                break;
							case "JMP":
							case "JMPC":
							case "JMPCN":
								flags.Jump = true;
								// JMPCN turns into a jump whose condition is negated. JMP and JMPC
								// set Negation2 to false explicitly.
								flags.Negation2 = (stOp == "JMPCN");
								break;
							case "RET":
							case "RETC":
							case "RETCN":
								flags.Return = true;
								flags.Negation2 = (stOp == "RETCN");
								break;
						}

						newST.Outputs.AppendOutputItem(opLeft);

						#endregion
						break;
					// CAL closes the current tree and starts a box. stPouAndInstancePath is the
					// upper-cased operand up to its last dot: "fb1.Reset" gives "FB1", and "fb1"
					// stays "FB1".
					case "CAL": {
						#region Cal
						if (parent != null)
							AppendTree(parent);
						IBoxTreeBox newBox = new BoxTreeBox();
						newBox.BoxType = current.Operand.Type;
						string stPouAndInstancePath = current.Operand.OperandExpr.ToUpperInvariant();
						int instPathIndex = stPouAndInstancePath.LastIndexOf('.');
						if (instPathIndex != -1)
							stPouAndInstancePath = stPouAndInstancePath.Substring(0, instPathIndex);
						// An empty operand type is treated as a method call named by the operand
						// expression.
						if (current.Operand.Type.Length == 0)
						{
							// function without return type
							newBox.Instance.OperandExpr = null;
							newBox.BoxType = current.Operand.OperandExpr;
							newBox.CallType = Operator.METHOD;
							newBox.Id = current.Operand.Id;
						}
						else if (current.Operand.Type == stPouAndInstancePath)
						{
							// function work with return type
							newBox.Instance.OperandExpr = null;
							newBox.BoxType = current.Operand.OperandExpr;
							newBox.CallType = Operator.STANDARD_FUNCTION;
							newBox.Id = current.Operand.Id;
						}
						else
						{
							// fb or method ????
							newBox.Instance.OperandExpr = current.Operand.OperandExpr;
                            newBox.Instance.Comment = current.Operand.Comment;
							newBox.CallType = Operator.FUNCTION_BLOCK;
							newBox.Instance.Id = current.Operand.Id;
						}

						// If the path names a function block, its global signature is used. A
						// function-block call whose expression has a dot becomes a method call.
						// For example, "fb1.Reset" on type MYFB gives instance "fb1", box type
						// "MYFB.Reset" and call type METHOD.
						APEnvironment.LanguageModelMgr.FindSignature(guidObject, out signatureContext);
						if (signatureContext != null)
						{
							IPrecompileScope precompileScope = signatureContext.CreatePrecompileScope(Guid.Empty);						
							IIdentifierInfo[] infos = signatureContext.GetIdentifierInfo(guidObject, stPouAndInstancePath);
							if (infos != null && infos.Length > 0 && infos[0].Type != null && infos[0].Type.Class == TypeClass.T_FUNCTION_BLOCK)
							{
								ISignature sig = precompileScope.FindSignatureGlobal(infos[0].Type.ToString().ToUpperInvariant());
								if (sig != null)
								{
									if (newBox.CallType == Operator.FUNCTION_BLOCK && sig.POUType == Operator.FUNCTION_BLOCK && instPathIndex != -1)
									{
										newBox.Instance.OperandExpr = current.Operand.OperandExpr.Substring(0, instPathIndex);
										newBox.BoxType += current.Operand.OperandExpr.Substring(instPathIndex);
										newBox.CallType = Operator.METHOD;
									}

									// Each input of AllInputs gets a parameter and an empty
									// operand slot, and each output gets a parameter and an empty
									// operand. Later ":=" and "=>" lines fill these slots by name.
									IVariable[] inputs = sig.AllInputs;
									for (int indexVariable = 0; indexVariable < inputs.Length; indexVariable++)
									{
										IVariable v = inputs[indexVariable];
										newBox.InputParams.AppendParam(v.OrgName, v.Type.ToString());
										IBoxTreeOperand parms = new BoxTreeOperand();
										parms.Operand.OperandExpr = "";
										newBox.AppendInputItem(parms);
									}							
									IVariable[] output = sig.Outputs;
									for (int indexVariable = 0; indexVariable < output.Length; indexVariable++)
									{
										IVariable v = output[indexVariable];
										newBox.OutputParams.AppendParam(v.OrgName, v.Type.ToString());
										IOperand parms = new Operand();
										parms.OperandExpr = "";
										newBox.Outputs.AppendOutputItem(parms);
									}
								}
							}
						}
						parent = newBox;
						#endregion
						break; }
					default:
                        // A ":=" line assigns a box input; its operator is the parameter name. It
                        // is an error if the current tree is not a box. The break leaves only the
                        // switch, and the error check after it ends the loop.
                        if (current.PreFix == ":=")
                        #region Input Param prefix
                        {
                            // implicit Inputs for a box
                            IBoxTreeBox ibtBox = parent as IBoxTreeBox;
                            if (ibtBox == null)
                            {
                                bOutputsError = true;
                                break;
                            }
                            IBoxTreeOperand ibtOperandTree = new BoxTreeOperand();
                            ibtOperandTree.Operand.OperandExpr = current.Operand.OperandExpr;
                            ibtOperandTree.Operand.Comment = current.Operand.Comment;
                            string[] arrstInputs = ibtBox.InputParams.Names;
                            // stOp is already upper case, so only the declared names are
                            // upper-cased for the comparison.
                            string stOpUpperCase = stOp;
                            bool bFound = false;
                            for (int indexInput = 0; indexInput < arrstInputs.Length; ++indexInput)
                            {
                                if (arrstInputs[indexInput].ToUpperInvariant() == stOpUpperCase)
                                {
                                    ibtBox.SetInputTree(indexInput, ibtOperandTree);
                                    bFound = true;
                                    break;
                                }
                            }
                            // An unknown EN input is inserted first as BOOL. Any other unknown
                            // name is appended as a BOOL input.
                            if (!bFound)
                            {
                                if (stOp == "EN")
                                {
                                    ibtBox.InputParams.InsertParam(0, "EN", "BOOL");
                                    ibtBox.InsertInputItem(0, ibtOperandTree);
                                }
                                else
                                {
                                    ibtBox.InputParams.AppendParam(stOp, "BOOL");
                                    ibtBox.AppendInputItem(ibtOperandTree);
                                }
                            }
                        }
                        #endregion
                        else if (current.PreFix == "=>")
                            #region Out Param prefix
                        {
                                // implicit outputs for a box
                                IBoxTreeBox ibtBox = parent as IBoxTreeBox;
                                if (ibtBox == null)
                                {
                                    bOutputsError = true;
                                    break;
                                }
                                IOperand iopByBox = new Operand();
                                iopByBox.OperandExpr = current.Operand.OperandExpr;
                                iopByBox.Comment = current.Operand.Comment;
								
                                string[] arrstOutputs = ibtBox.OutputParams.Names;
                                string stOpUpperCase = stOp;
                                bool bFound = false;
                                for (int indexUpper = 0; indexUpper < arrstOutputs.Length; ++indexUpper)
                                {
                                    if (arrstOutputs[indexUpper].ToUpperInvariant() == stOpUpperCase)
                                    {
                                        // Insert and then remove replaces the slot in place. For
                                        // example, outputs [x, y] matched at index 1 become [x,
                                        // new, y], and removing index 2 leaves [x, new].
                                        ibtBox.Outputs.InsertOutputItem(indexUpper, iopByBox);
                                        ibtBox.Outputs.RemoveOutputItem(indexUpper + 1);
                                        bFound = true;
                                        break;
                                    }
                                }
                                if (!bFound)
                                {
                                    // An output name the box does not declare is appended as a new
                                    // BOOL output.
                                    ibtBox.OutputParams.AppendParam(stOp, "BOOL");
                                    ibtBox.Outputs.AppendOutputItem(iopByBox);
                                }
                        }
                        #endregion
                        else if (current.PreFix == ")")
                            #region Close Bracket
                        {
                                // Closing ')', attach to boxParent as first subtree
                                int iBoxSize = boxParents.Count;
                                if (iBoxSize <= 0)
                                {
                                    // bracket mismatch
                                    bOutputsError = true;
                                    break;
                                }
                                IBoxTreeBox boxBase = boxParents[iBoxSize - 1];
                                if (boxBase == null)
                                {
                                    parent = null;
                                    bOutputsError = true;
                                    break;
                                }
                                boxBase.AppendInputItem(parent);
                                parent = boxBase;
                                boxParents.RemoveAt(iBoxSize - 1);
                        }
                        #endregion
                        else if (stOp == "")
                            #region No Operator
                        {
                            // no Op --> no box
							IBoxTreeBox ibtParent = parent as IBoxTreeBox;
							if (ibtParent == null)
							{
								bOutputsError = true;
								break;
							}
							IBoxTree toNewParent = GetOperand(current.Operand, startedIndex);
							ibtParent.AppendInputItem(toNewParent);
                        }
                        #endregion
                        else if (stOp != null && stOp.Length > 0)
                        #region Op
                        {
							// remember the single tree-object first so that it can be inserted in the new box object				
							// if needed (hidden reset/flank flags etc.)
							IBoxTreeBox newBox = new BoxTreeBox();
							bool bParentIsNOT = false;
                            bool isMyOwnInputParam = false;
							if (parent == null)
								isMyOwnInputParam = true;
                            newBox.BoxType = stOp;

							switch (stOp.ToUpperInvariant().Trim())
							{
								case "ANDN":
									bParentIsNOT = true;
									newBox.BoxType = "AND";
									break;
								case "ORN":
									bParentIsNOT = true;
									newBox.BoxType = "OR";
									break;
								case "XORN":
									bParentIsNOT = true;
									newBox.BoxType = "XOR";
									break;
							}

							newBox.Instance.OperandExpr = null;
							newBox.Id = current.Id;

							if (parent != null)
								newBox.AppendInputItem(parent);

                            // Only a FUNCTION or OPERATOR signature fills the box's parameters.
                            // Otherwise the box keeps just its type and whatever inputs are added
                            // here.
                            APEnvironment.LanguageModelMgr.FindSignature(guidObject, out contextEn);
                            if (contextEn != null)
                            {
                                IPrecompileScope precompileScope = contextEn.CreatePrecompileScope(Guid.Empty);
                                IIdentifierInfo[] infos = contextEn.GetIdentifierInfo(guidObject, stOp);
                                if (infos != null && infos.Length > 0 && infos[0].Signature != null && (infos[0].Signature.POUType == Operator.FUNCTION || infos[0].Signature.POUType == Operator.OPERATOR))
                                {
                                    ISignature sig = infos[0].Signature;
                                    newBox.CallType = sig.POUType;

                                    IVariable[] inputs = sig.Inputs;
                                    for (int indexVariable = 0; indexVariable < inputs.Length; indexVariable++)
                                    {
                                        IVariable v = inputs[indexVariable];
                                        newBox.InputParams.AppendParam(v.OrgName, v.Type.ToString());                                       
                                    }

                                    IVariable[] outputs = sig.Outputs;
                                    for (int indexVariable = 0; indexVariable < outputs.Length; indexVariable++)
                                    {
                                        IVariable v = outputs[indexVariable];
                                        // erster non existent anlegen und zweiter nicht existent, braucht keiner
                                        if (indexVariable == 0 && v.OrgName == newBox.BoxType)
                                            newBox.OutputParams.AppendParam("", v.Type.ToString());

                                        else
                                            newBox.OutputParams.AppendParam(v.OrgName, v.Type.ToString());
                                    }

                                    // With more than one output, the first slot is null and the
                                    // others get empty operands. For example, outputs [MYFUNC, q]
                                    // give names ["", q] and items [null, ""].
                                    int iOutputParams = newBox.OutputParams.Names.Length;
                                    if (iOutputParams > 1)
                                    {
                                        // der erste Ausgang existiert bereits
                                        newBox.Outputs.AppendOutputItem(null);
                                        for (int i = 1; i < iOutputParams; i++)
                                        {
                                            IOperand op = new Operand();
                                            op.OperandExpr = "";
                                            newBox.Outputs.AppendOutputItem(op);
                                        }
                                    }
                                }
                            }

							if (current.Operand.OperandExpr != null && current.Operand.OperandExpr.Trim() != "")
                            {
                                IBoxTree newParent = GetOperand(current.Operand, startedIndex);
                                (newParent.Flags as IFlags2).Negation2 = bParentIsNOT;

                                // With a "(" prefix the box is pushed and the operand starts the
                                // nested expression. For example, LD a; AND( b; OR c; ")" gives
                                // AND with inputs a and OR(b, c).
                                if (current.PreFix == "(")
                                {
                                    // For sub identifiers rest of expression is synonymous to open bracket
                                    // Push last parent here, retrieve later when identifiers ready.
                                    boxParents.Add(newBox);
                                    parent = newParent;
                                }
                                else
                                {
									newBox.AppendInputItem(newParent);
                                    parent = newBox;
                                }
                            }
                            else
                            {
								parent = newBox;
							}

							// An operator with an operand but no preceding value, such as "AND b"
							// as the first line, is rejected. A box with no inputs at all is
							// accepted.
							if (newBox.InputItemList.Length > 0 && isMyOwnInputParam)
							{
								bOutputsError = true;
								break;
							}
                        }
                        #endregion

                        break;

                }

                // a Error -> get out here
                if (bOutputsError)
                    break;
 
                #region Handle PostFixes
                // After a call closes, the code gathers stores made earlier to the instance, such
                // as "ST fb1.IN" before "CAL fb1", and turns their values into inputs of the box.
                if (current.PostFix == ")" || current.PostFix == "()")
                {
                    IBoxTreeBox newBox = parent as IBoxTreeBox;
                    if (newBox != null && newBox.Instance.OperandExpr != null)
                    {
                        // The prefix searched for is the box type for a standard function and the
                        // instance name otherwise, followed by a dot, for example "fb1.".
                        string stInstanceSearch =
                            newBox.CallType == Operator.STANDARD_FUNCTION ?
                            newBox.BoxType + "." :
                            newBox.Instance.OperandExpr + ".";
                        string[] inputNames = newBox.InputParams.Names;
                        // Merge current newBox's findings with previous findings
                        // Those are usually in the wrong order
                        // Inline mode merges tend to create implicit inputs, need to be removed.
                        for (int indexBack = NetworkItemCount - 1; indexBack >= startedIndex; indexBack--)
                        {
                            bool bDoNotIncreaseIndex = false;
                            IBoxTreeAssign ibtaCandidate = GetTree(indexBack) as IBoxTreeAssign;
                            if (ibtaCandidate != null)
                            {
                                IOperand[] arrOutputs = ibtaCandidate.Outputs.List;
                                if (arrOutputs.Length == 1)
                                {
                                    string stOutput = arrOutputs[0].OperandExpr.ToUpperInvariant();
                                    for (int indexKeyword = 0; indexKeyword < inputNames.Length; ++indexKeyword)
                                    {
                                        // "ST FB1.PT" matches input PT of instance "fb1" because
                                        // both sides are compared upper-cased. The store's value
                                        // becomes that input and the store is removed.
                                        if ((stInstanceSearch + inputNames[indexKeyword]).ToUpperInvariant() == stOutput)
                                        {
                                            newBox.SetInputTree(indexKeyword, ibtaCandidate.RValue);
                                            RemoveNetworkItem(indexBack);
                                            bDoNotIncreaseIndex = true;
                                            break;
                                        }
                                    }
                                    // A store to the instance whose name is not among the inputs
                                    // becomes a new first input. Its name is taken from the text
                                    // after the prefix and its type from the store's output.
                                    // Scanning then stops.
                                    if (!bDoNotIncreaseIndex && stOutput.IndexOf(stInstanceSearch.ToUpperInvariant()) == 0)
                                    {
                                        newBox.InsertInputItem(0, ibtaCandidate.RValue);
                                        RemoveNetworkItem(indexBack);
                                        newBox.InputParams.InsertParam(0, stOutput.Substring(stInstanceSearch.Length), arrOutputs[0].Type);
                                        break;
                                    }
                                }
                            }
                        }

                        // Merge others findings with current creation.
                        for (int indexBack = NetworkItemCount - 1; indexBack >= startedIndex; indexBack--)
                        {
                            IBoxTree potentiallyCollapsableInput = GetTree(indexBack);
                            IBoxTreeBox ibpInputBox = potentiallyCollapsableInput as IBoxTreeBox;
                            if (ibpInputBox != null)
                            {
                                string[] arrOutputs = ibpInputBox.OutputParams.Names;
                                string stOutputPrefix =
                                    ibpInputBox.CallType != Operator.STANDARD_FUNCTION ?
                                    ibpInputBox.Instance.OperandExpr + "." :
                                    ibpInputBox.BoxType + ".";
                                IBoxTree[] arrTrees = newBox.InputItemList;
                                for (int indexTree = 0; indexTree < arrTrees.Length; ++indexTree)
                                {
                                    IBoxTree candidate = arrTrees[indexTree];
                                    IBoxTreeOperand ibpOperand = candidate as IBoxTreeOperand;
                                    if (ibpOperand != null && ibpOperand.Operand.OperandExpr != null)
                                    {
                                        for (int indexOutput = 0; indexOutput < arrOutputs.Length; ++indexOutput)
                                        {
                                            if (ibpOperand.Operand.OperandExpr.ToUpperInvariant() == (stOutputPrefix + arrOutputs[indexOutput]).ToUpperInvariant())
                                            {
                                                newBox.SetInputTree(indexTree, ibpInputBox);
                                                ibpInputBox.Outputs.InsertOutputItem(indexOutput, null);
                                                ibpInputBox.Outputs.RemoveOutputItem(indexOutput + 1);
                                                RemoveNetworkItem(indexBack);
                                                // Setting indexTree to the length ends the input
                                                // loop, so each candidate box is wired at most once.
                                                indexTree = arrTrees.Length;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                if (bOutputsError)
                    break;

			}
			#endregion

			// The IL is rendered as text, and any occurrence of "error" marks the parse as failed.
			// Contains is case-sensitive here.
			LStringBuilder checkString = new LStringBuilder();
			GetImplementationSnippetFromIL(checkString, true, true);
			if (checkString.ToString().Contains("error"))
				bOutputsError = true;
			
			// The tree still being built is added only on success.
			if (parent != null && !bOutputsError)
				AppendTree(parent);

			// Suppose there are 2 old items and the parse adds 3. Success removes indices 0 and 1
			// and keeps the 3 new trees; an error removes the 3 new ones and leaves the original
			// 2. AppendTree and RemoveNetworkItem have already cleared _bILValid2 during the
			// parse, and only success sets it back to true.
			if (bOutputsError)
				_networkItems.RemoveRange(startedIndex, _networkItems.Count-startedIndex);
			else
			{
				_networkItems.RemoveRange(0, startedIndex);
				_bILActive = false;
				_bFBDValid2 = _bILValid2 = true;
			}
		}

		/// <summary>
		/// Forwards to the overload with -1 as the provider's StopLine.
		/// </summary>
		public void GetImplementationSnippetFromIL(LStringBuilder stringBuilder, bool bPositionPragmas, bool bImplicitVars)
		{
            GetImplementationSnippetFromIL(stringBuilder, -1, bPositionPragmas, bImplicitVars);
        }

        public void GetImplementationSnippetFromIL(LStringBuilder stringBuilder, int iLineNum, bool bPositionPragmas, bool bImplicitVars)
        {
            // The provider reads this network's IL lines. StopLine has to be set before
            // GenerateSnippet runs.
            ILLanguageSnippetProvider provider = new ILLanguageSnippetProvider(stringBuilder, this, _implObj, bPositionPragmas, bImplicitVars);
            provider.StopLine = iLineNum;
            provider.GenerateSnippet();
        }

		public string Comment
		{
			get { return _stComment; }
			set { _stComment = value; }
		}
		public string Title
		{
			get { return _stTitle; }
			set { _stTitle = value; }
		}
		public string Label
		{
			get { return _stLabel; }
			set { _stLabel = value; }
		}
		public bool OutCommented
		{
			get { return _bOutCommented; }
			set { _bOutCommented = value; }
		}

		public int NetworkItemCount
		{
			get { return _networkItems.Count; }
		}
		/// <summary>
		/// On an empty list this returns null for any index. Otherwise it indexes directly, and it
		/// returns null for an entry that is not an IBoxTree, such as a split point.
		/// </summary>
		public IBoxTree GetTree(int i)
		{
            if (_networkItems.Count > 0)
                return _networkItems[i] as IBoxTree;
            else
                return null;
		}
		/// <summary>
		/// The public item mutators below call InvalidateIL, so the next ActivateIL converts again
		/// instead of reusing stale lines.
		/// </summary>
		public void SetTree(int i, IBoxTree ibt)
		{
			_networkItems[i] = ibt;
			InvalidateIL();
		}
		public IOperand GetSplitPoint(int i)
		{
			return _networkItems[i] as IOperand;
		}
		public void SetSplitPoint(int i, IOperand iop)
		{
			_networkItems[i] = iop;
			InvalidateIL();
		}

		public void AppendTree(IBoxTree ibt)
		{
			_networkItems.Add(ibt);
			InvalidateIL();
		}
		public void InsertTree(int i, IBoxTree ibt)
		{
			_networkItems.Insert(i, ibt);
			InvalidateIL();
		}
		public void AppendSplitPoint(IOperand iop)
		{
			_networkItems.Add(iop);
			InvalidateIL();
		}
		public void InsertSplitPoint(int i, IOperand iop)
		{
			_networkItems.Insert(i, iop);
			InvalidateIL();
		}
		public void RemoveNetworkItem(int i)
		{
			_networkItems.RemoveAt(i);
			InvalidateIL();
		}

		/// <summary>
		/// Only the IL flag is cleared; the trees are now the newer form, so the FBD flag stays as
		/// it is.
		/// </summary>
		void InvalidateIL()
		{
			_bILValid2 = false;
		}

        private bool isCollapse;
        public bool IsCollapse
        {
            get { return isCollapse; }
            set { isCollapse = value; }
        }
        #region INWLItem

        /// <summary>
        /// Returns 0 for any id.
        /// </summary>
        public int GetCodeOffsetById(long id)
        {
            return 0;
        }

        /// <summary>
        /// Builds the network text starting with the label and CRLF. A colon is appended after the
        /// label text when the scanner reads an identifier followed by a colon token. A snippet
        /// provider is then constructed for each non-null tree, all writing to one builder. Only
        /// while ret is still empty does a provider get ret and iOffset; after that, later trees
        /// get null and -1. The provider instances are not kept.
        /// </summary>
        public long[] GetIdSetByCodeOffset(int iOffset)
        {
            LList<long> ret = new LList<long>();
            LStringBuilder finalText = new LStringBuilder();

            string finalTextPrefix = "_";
            if (Title.Length > 3 && Title.Substring(0, 3) == "@@@")
                finalTextPrefix = Title.Substring(3);

            if (Label != null && Label != "")
            {
                IScanner labelScanner = APEnvironment.LanguageModelMgr.CreateScanner(Label, false, false, false, false);
                finalText.Append(Label);
                IToken t = null;
                if (labelScanner.GetNext(out t) == TokenType.T_Ident)
                {
                    if (labelScanner.GetNext(out t) == TokenType.T_Colon)
                        finalText.Append(":");
                }
                finalText.Append("\r\n");
            }

            for (int i = 0; i < NetworkItemCount; ++i)
            {
                IBoxTree child = GetTree(i);

                if (child == null)
                    continue;

                if (ret.Count > 0)
                {
                    NWLLanguageSnippetProvider provider = new NWLLanguageSnippetProvider(finalText, child, null, -1, _implObj, true, true, true, true, false, false);
                }
                else
                {
                    NWLLanguageSnippetProvider provider = new NWLLanguageSnippetProvider(finalText, child, ret, iOffset, _implObj, true, true, true, true, false, false);
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// The finder is wrapped in a visitor and passed to Accept, and whatever item it recorded
        /// is returned.
        /// </summary>
        public INWLItem GetItemById(long id)
        {
            NWLItemFinder finder = new NWLItemFinder(id);
            this.Accept(new NWLItemVisitor(finder));
            return finder.Item;
        }

        /// <summary>
        /// Returns false when NetworkBuilder yields no tree, and Normalize still runs in that case.
        /// A tree that does not use intermediate results is inserted before the first split point;
        /// otherwise it is appended.
        /// </summary>
        public bool SetStatement(IStatement state, Guid guidObject)
        {
            NetworkBuilder nb = new NetworkBuilder(guidObject);

            state.AcceptVisitor(nb);

            if (nb.GetTree() == null)
            {
                Normalize();
                return false;
            }

            BoxTreeDependencyChecker bt = new BoxTreeDependencyChecker();
            int insertIndex = -1;
            nb.GetTree().Visit(bt);
            if (!bt.UseIntermediateResults)
            {
                for (int i = 0; i < NetworkItemCount; i++)
                {
                    if (GetSplitPoint(i) != null)
                    {
                        insertIndex = i;
                        break;
                    }
                }
            }
            if (insertIndex == -1)
                AppendTree(nb.GetTree());
            else
                InsertTree(insertIndex, nb.GetTree());

            IBoxTree bt2 = nb.GetTree();
            IBoxTreeAssign ibta = bt2 as IBoxTreeAssign;
            if (ibta != null)
            {
                string outputName = ibta.Outputs.List[0].OperandExpr;
                // A target such as "_B1" (underscore, ASCII letter, digit, length over two) also
                // gets a split point of the same name, placed right after the tree.
                if (outputName.Length > 2 && outputName[0] == '_')
                {
                    if ((outputName[1] >= 'A' && outputName[1] <= 'Z') || (outputName[1] >= 'a' && outputName[1] <= 'z'))
                    {
                        if (outputName[2] >= '0' && outputName[2] <= '9')
                        {
                            IOperand op = new Operand();
                            op.OperandExpr = ibta.Outputs.List[0].OperandExpr;
                            if (insertIndex == -1)
                                AppendSplitPoint(op);
                            else
                                InsertSplitPoint(insertIndex+1, op);
                        }
                    }
                }
            }

            Normalize();
            return true;
		}
		/// <summary>
		/// Resolves an operand against the new boxes from iStartIndex onward. An exact match on a
		/// box output nulls that output slot, removes the box from the list and returns it as a
		/// subtree. For example, "TON1.ET" matches instance "ton1" with outputs [Q, ET] at index 1.
		/// </summary>
		IBoxTree GetOperand(IOperand iop, int iStartIndex)
		{
			if (iop != null && iop.OperandExpr != null)
			{
				for (int indexBack = iStartIndex; indexBack < NetworkItemCount; indexBack++)
				{
					IBoxTree candidate = GetTree(indexBack);
					IBoxTreeBox ibpInputBox = candidate as IBoxTreeBox;
					if (ibpInputBox != null)
					{
						string[] arrOutputs = ibpInputBox.OutputParams.Names;
						string stOutputPrefix =
							ibpInputBox.CallType != Operator.STANDARD_FUNCTION ?
							(ibpInputBox.Instance.OperandExpr + ".").ToUpperInvariant() :
							ibpInputBox.BoxType.ToUpperInvariant() + ".";
						for (int indexOutput = 0; indexOutput < arrOutputs.Length; ++indexOutput)
						{
							if (iop.OperandExpr.ToUpperInvariant() == stOutputPrefix + arrOutputs[indexOutput].ToUpperInvariant())
							{
								ibpInputBox.Outputs.InsertOutputItem(indexOutput, null);
								ibpInputBox.Outputs.RemoveOutputItem(indexOutput + 1);
								RemoveNetworkItem(indexBack);
								return ibpInputBox;
							}
						}
						// When the operand starts with the box prefix but names no declared
						// output, a new first output is added. Its name is the remainder and its
						// type is the operand's type, with a null slot.
						if (iop.OperandExpr.ToUpperInvariant().IndexOf(stOutputPrefix) == 0)
						{
							ibpInputBox.OutputParams.InsertParam(0, iop.OperandExpr.Substring(stOutputPrefix.Length), iop.Type);
							ibpInputBox.Outputs.InsertOutputItem(0, null);
							RemoveNetworkItem(indexBack);
							return ibpInputBox;
						}
					}
				}
				// With no matching box, the operand becomes a plain operand tree carrying its
				// expression and comment.
				BoxTreeOperand retOp = new BoxTreeOperand();
				retOp.Operand.OperandExpr = iop.OperandExpr;
                retOp.Operand.Comment = iop.Comment;
				return retOp;
			}
			// A null operand or expression gives a "???" placeholder operand.
			BoxTreeOperand foo = new BoxTreeOperand();
			foo.Operand.OperandExpr = "???";
			return foo;
		}

		/// <summary>
		/// Normalize has three steps. If the last item is an assignment from a box output, the
		/// assignment is folded into that output slot and the method returns. Otherwise each tree
		/// is optimized, and then unused split points are dropped.
		/// </summary>
		void Normalize()
		{
			if (NetworkItemCount == 0)
				return;
			IBoxTree last = GetTree(NetworkItemCount - 1);
			IBoxTreeAssign ibpAssign = last as IBoxTreeAssign;
			if (ibpAssign != null)
			{
				IBoxTree candidate = ibpAssign.RValue;
				IBoxTreeOperand ibpOperandTree = candidate as IBoxTreeOperand;
				if (ibpOperandTree != null)
				{
					for (int indexBack = 0; indexBack < NetworkItemCount; indexBack++)
					{	
                        IBoxTree ibpCandidate = GetTree(indexBack);
                        IBoxTreeBox inputBox = ibpCandidate as IBoxTreeBox;

                        if (inputBox == null)
                        {
                            IBoxTree tree1 = GetTree(indexBack);
                            IBoxTreeAssign assign = tree1 as IBoxTreeAssign;
                            if (assign != null)
                            {
                                IBoxTree tree2 = assign.RValue;
                                inputBox = tree2 as IBoxTreeBox;
                            }
                        }

						if (inputBox != null && inputBox.Instance != null && inputBox.Instance.OperandExpr != null && inputBox.OutputParams.Names.Length > 0)
						{
							string[] arrOutputs = inputBox.OutputParams.Names;
							for (int indexOutput = 0; indexOutput < arrOutputs.Length; ++indexOutput)
							{
								// Suppose the last item is "x := ton1.ET" and box ton1 has a
								// non-null ET slot. The slot's expression becomes "x" and the
								// assignment is removed.
								if ((inputBox.Instance.OperandExpr + "." + arrOutputs[indexOutput]).ToUpperInvariant() == ibpOperandTree.Operand.OperandExpr.ToUpperInvariant())
								{
									if (inputBox.Outputs.List.Length > indexOutput && inputBox.Outputs.List[indexOutput] != null)
									{
										inputBox.Outputs.List[indexOutput].OperandExpr = ibpAssign.Outputs.List[0].OperandExpr;
										RemoveNetworkItem(NetworkItemCount - 1);
										return;
									}
								}
							}
						}
					}
				}
			}
			LList<string> outputOuts = new LList<string>();
			for (int i = 0; i < NetworkItemCount; i++)
			{
				IBoxTree tree = GetTree(i);
				IBoxTreeBox box = tree as IBoxTreeBox;

				if (box != null && box.Instance != null && box.Instance.OperandExpr != null && box.OutputParams.Names.Length > 0)
				{
					// outputOuts grows by one entry per visited item: the upper-cased instance
					// name plus the first output, or null.
					outputOuts.Add((box.Instance.OperandExpr + "." + box.OutputParams.Names[0]).ToUpperInvariant());
				}
				else
				{
					outputOuts.Add(null);
				}
				if (GetTree(i) != null)
				{
					int oldLen = NetworkItemCount;
					BoxTreeOptimizer optimizer = new BoxTreeOptimizer(outputOuts, this);
					GetTree(i).Visit(optimizer);
					// The optimizer may remove items. For example, 5 items before and 4 after
					// moves i back by 1, so the item that slid into slot i is visited next.
					i -= oldLen - NetworkItemCount;
				}
			}
			// A split point survives only if an earlier assignment has it as its first output. The
			// names are compared with case-sensitive string equality.
			for (int indexNetwork = NetworkItemCount - 1; indexNetwork >= 0; indexNetwork--)
			{
				IOperand iopCandidate = GetSplitPoint(indexNetwork);
				if (iopCandidate != null)
				{
					bool bFoundUser = false;
					for (int indexBack = indexNetwork - 1; indexBack >= 0; indexBack--)
					{
						IBoxTree ibpCandidate = GetTree(indexBack);
						IBoxTreeAssign ibpAssign2 = ibpCandidate as IBoxTreeAssign;
						if (ibpAssign2 != null)
						{
							IOperand[] innerStatements = ibpAssign2.Outputs.List;
							int nMore = 0;
							if (innerStatements.Length > 0 && innerStatements[0] != null && innerStatements[0].Flags.Jump)
								nMore++;
							if (innerStatements.Length > 0 && innerStatements[0] != null && innerStatements[0].OperandExpr == iopCandidate.OperandExpr)
							{
								bFoundUser = true;
								break;
							}
						}
					}
					if (!bFoundUser)
						this.RemoveNetworkItem(indexNetwork);
				}
			}
		}

        #endregion

        #region INWLItem
        /// <summary>
        /// For an INetwork, this builds the same text as the one-argument overload; the loop count
        /// comes from inwlitem, but the trees are read from this network. An assignment yields the
        /// id of its first output. Every other case, including an assignment with no outputs,
        /// yields the item's own id. The label text is built regardless of the item type.
        /// </summary>
        public long[] GetIdSetByCodeOffset(INWLItem inwlitem, int iOffset)
        {
            LList<long> ret;
            ret = new LList<long>();
            LStringBuilder finalText = new LStringBuilder();
            string finalTextPrefix = "_";
            if (Title.Length > 3 && Title.Substring(0, 3) == "@@@")
                finalTextPrefix = Title.Substring(3);
            IOperand iop = null;

            if (Label != null && Label != "")
            {
                IScanner labelScanner = APEnvironment.LanguageModelMgr.CreateScanner(Label, false, false, false, false);
                finalText.Append(Label);
                IToken t = null;
                if (labelScanner.GetNext(out t) == TokenType.T_Ident)
                {
                    if (labelScanner.GetNext(out t) == TokenType.T_Colon)
                        finalText.Append(":");
                }
                finalText.Append("\r\n");
            }

            if (inwlitem is INetwork)
            {   
                for (int i = 0; i < (inwlitem as INetwork).NetworkItemCount; ++i)
                {
                    IBoxTree child = GetTree(i);

                    if (child == null)
                        continue;

                    if (ret.Count > 0)
                    {
                        NWLLanguageSnippetProvider provider = new NWLLanguageSnippetProvider(finalText, child, null, -1, _implObj, true, true, true, true, false, false);
                    }
                    else
                    {
                        NWLLanguageSnippetProvider provider = new NWLLanguageSnippetProvider(finalText, child, ret, iOffset, _implObj, true, true, true, true, false, false);
                    }
                }

                return ret.ToArray();
            }
            else if (inwlitem is IBoxTreeAssign)
            {
                if ((inwlitem as IBoxTreeAssign).Outputs.List.Length > 0)
                {
                    iop = (inwlitem as IBoxTreeAssign).Outputs.List[0];
                }

                if (iop != null)
                {
                    return new long[] { iop.Id };
                }
            }
            return new long[] { inwlitem.Id };
        }

        public void Accept(INWLItemVisitor visitor)
        {
            // Hands this network to the visitor; GetItemById relies on this to start its search.
            visitor.Visit(this);
        }

        #endregion
    }
}
