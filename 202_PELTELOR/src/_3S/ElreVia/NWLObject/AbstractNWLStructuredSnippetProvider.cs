/*
 * Walks a network-based implementation as a visitor and lets subclasses turn each element into
 * language-model statements. Visit(INWLImplementationObject) goes through every network. For a
 * network that is not commented out, Process runs first. Then, unless IL is active, each slot's
 * tree is visited, or its split point is given to ProcessLegacyBranch when the slot has no tree.
 * PostProcess runs last. Each Visit overload visits inputs first, reads CurrentExpression after
 * each child, and then calls its Process hook and the abstract Trigger, so subclasses build
 * expressions bottom-up. The top-level flag, the current parallel branch and SwitchStatements are
 * shared across the recursion and are saved and restored around parallel branches.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Utilities;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	internal abstract class AbstractNWLStructuredSnippetProvider : INWLItemVisitor2
	{
		/// <summary>
		/// Each Visit copies this flag into a local and clears it, so only the root element of a
		/// tree gets bIsTopLevel true. Visit(INetwork) sets it back to true for every tree.
		/// </summary>
		private bool _bTopLevelElement = true;
		/// <summary>
		/// Holds the assignment at a tree's root so that the box directly under it receives it in
		/// Process. VisitBox takes and clears it. Demux, parallel and nested assignments also clear
		/// it.
		/// </summary>
		private IBoxTreeAssign _ibtaTopLevel;
		private INetwork _inwCurrent;

		protected string ObjectName { get; }
		protected bool IsTransition { get; }
		protected bool IsPouMethod { get; }
		protected bool IsPropertyAccessor { get; }
		protected bool IsFunction { get; }
		protected bool IsParentAFunctionBlock { get; }
		protected bool IsAction { get; }

		protected Guid GuidObject { get; }
		protected int ProjectHandle { get; }
		protected INWLLanguageModelBuilder2 Builder { get; }
		protected ISequenceStatement Res { get; }
		protected ISequenceStatement SwitchStatements { get; set; }
		protected IStatement ImplicitInitialization { get; set; }
		protected IStatement IntermediateAssignment { get; set; }
		protected IBoxTreeParallel CurrentBoxTreeParallel { get; set; }
		protected bool IsParentParentParallelInputNotEmpty { get; set; }
		protected bool MayBeConnectedToParallelBranch { get; set; }
		protected bool IsPureWiredBranch { get; set; }
		protected ISequenceStatement PostProcessNetwork { get; set; }
		protected bool FlagWarnings { get; }
		protected IAdapterFormatCheck Adapter { get; }

		public abstract IExpression CurrentExpression { get; }

		protected abstract void Trigger(IBoxTree ibt);
		protected abstract void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression);

		protected LStack<IExpression> BranchInput { get; set; }

		private SnippetParams _snippetParams;

		protected AbstractNWLStructuredSnippetProvider(ILanguageModelBuilder5 builder5, IObject owner, SnippetParams snippetParams)
		{
			if (builder5 == null)
			{
				throw new System.ArgumentNullException("builder5");
			}
			// Hier kommt der LanguageModelBuilder.
			this.Builder = new NWLLanguageModelBuilder(builder5);

			this._snippetParams = snippetParams;

			Adapter = new AdapterFormatCheck();
			// With a null owner, the identity flags stay false, the name stays null, Adapter is
			// never initialized, and FlagWarnings stays false.
			if (owner != null)
			{
				GuidObject = owner.MetaObject.ObjectGuid;
				ProjectHandle = owner.MetaObject.ProjectHandle;
				// Ist Format legacy?
				Adapter.Initialize(ProjectHandle, GuidObject);
				// FlagWarnings is get-only, so this is the only place it is set. It becomes true
				// when ProcessCompilerVersion returns true.
				FlagWarnings = FlagWarnings || Adapter.ProcessCompilerVersion();

				AdIdentifyObject.GetObjectType(owner, out var stTerm1, out var bTransition, out var bPouMethod, out var bPropertyAccessor, out var bIsAction);
				ObjectName = stTerm1;
				IsTransition = bTransition;
				IsPouMethod = bPouMethod;
				IsPropertyAccessor = bPropertyAccessor;
				IsAction = bIsAction;
				IsFunction = AdIdentifyObject.IsPOUFunction(owner);
				// The parent's kind is looked up only for transitions, methods and property
				// accessors. For any other object, IsParentAFunctionBlock stays false.
				if (bTransition || bPouMethod || bPropertyAccessor)
				{
					IsParentAFunctionBlock = AdIdentifyObject.IsMyParentAFunctionBlock(owner);
				}
			}

			Res = builder5.CreateSequenceStatement(null);
		}

		public void Visit(INWLImplementationObject impl)
		{
			if (impl == null)
			{
				throw new System.ArgumentNullException("impl");
			}
			Process(impl);
			for (int i = 0; i < impl.NetworkList.Length; i++)
			{
				INetwork network = impl.GetNetwork(i);
				(network as INetwork4).Accept(this);
			}
		}

		public void Visit(INetwork inw)
		{
			// A new PostProcessNetwork sequence is created for every network, so statements
			// gathered for one network do not carry into the next.
			PostProcessNetwork = Builder.CreateSequenceStatement();
			if (inw == null)
			{
				throw new System.ArgumentNullException("inw");
			}
			_inwCurrent = inw;
			if (inw.OutCommented)
			{
				return;
			}
			Process(inw);
			INetworkWithIL iNetworkWithIL = inw as INetworkWithIL;
			// Commented-out networks returned above, before Process and PostProcess. With active
			// IL, no trees are visited, but Process and PostProcess still run.
			if (iNetworkWithIL == null || !iNetworkWithIL.ILActive)
			{
				for (int i = 0; i < inw.NetworkItemCount; i++)
				{
					// Start top level network with a new context
					_bTopLevelElement = true;
					_ibtaTopLevel = null;
					this.CurrentBoxTreeParallel = null;
					BranchInput = new LStack<IExpression>();
					IBoxTree tree = inw.GetTree(i);
					if (tree != null)
					{
						tree.Visit(this);
					}
					else
					{
						// A slot without a tree holds a split point. IsLegacyBranch later matches
						// operand text against these same split points.
						IOperand splitPoint = inw.GetSplitPoint(i);
						ProcessLegacyBranch(splitPoint, true);
					}
				}
			}
			PostProcess(inw);
		}

		public void Visit(IILStatement iILStatement)
		{
			if (iILStatement == null)
			{
				throw new System.ArgumentNullException("iILStatement");
			}
			Process(iILStatement);
		}

		public void Visit(IOperand iop)
		{
			if (iop == null)
			{
				throw new System.ArgumentNullException("iop");
			}
			// The flag is read and cleared before the legacy check, so a legacy branch reference
			// also uses up the top-level status. A legacy branch skips Process.
			bool bIsTopLevel = _bTopLevelElement;
			_bTopLevelElement = false;
			if (IsLegacyBranch(iop))
			{
				ProcessLegacyBranch(iop, bSplitPoint: false);
				return;
			}
			Process(iop, bIsTopLevel);
		}

		public void Visit(IBoxTreeTerminator ibtt)
		{
			if (ibtt == null)
			{
				throw new System.ArgumentNullException("ibtt");
			}
			// A terminator has no input to visit, so Process always receives a null expression
			// here.
			IExpression expression = null;
			bool bIsTopLevel = _bTopLevelElement;
			_bTopLevelElement = false;
			Process(ibtt, expression, bIsTopLevel);
			Trigger(ibtt);
		}

		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (ibtdm == null)
			{
				throw new System.ArgumentNullException("ibtdm");
			}
			// The demux's own top-level status is cleared and not passed on. Clearing
			// _ibtaTopLevel keeps a root assignment from reaching a box inside the demux input.
			_bTopLevelElement = false;
			IExpression expression = null;
			_ibtaTopLevel = null;
			if (ibtdm.Input != null)
			{
				ibtdm.Input.Visit(this);
				expression = CurrentExpression;
			}
			Process(ibtdm, expression);
			Trigger(ibtdm);
		}

		public void VisitMux(IBoxTreeMux ibtm)
		{
			if (ibtm == null)
			{
				throw new System.ArgumentNullException("ibtm");
			}
			IExpression[] array = null;
			if (ibtm.Merger != null)
			{
				IBoxTree[] inputItemList = ibtm.Merger.InputItemList;
				array = new IExpression[inputItemList.Length];
				for (int i = 0; i < inputItemList.Length; i++)
				{
					inputItemList[i].Visit(this);
					array[i] = CurrentExpression;
				}
				Process(ibtm);
				Trigger(ibtm);
			}
		}

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (ibto == null)
			{
				throw new System.ArgumentNullException("ibto");
			}
			// The flag is captured before Visit(ibto.Operand) clears it, so Process(iop) and
			// Process(ibto) receive the same top-level status.
			bool bIsTopLevel = _bTopLevelElement;
			Visit(ibto.Operand);
			Process(ibto, bIsTopLevel);
			Trigger(ibto);
			PostProcess(ibto);
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (ibtb == null)
			{
				throw new System.ArgumentNullException("ibtb");
			}
			bool bTopLevelElement = _bTopLevelElement;
			_bTopLevelElement = false;
			IBoxTreeAssign ibtaTopLevel = _ibtaTopLevel;
			_ibtaTopLevel = null;
			bool flag = false;
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
			{
				flag = MayBeConnectedToParallelBranch;
			}
			else if ((ibtb.InputItemList.Any((IBoxTree p) => p is IBoxTreeParallel) && CurrentBoxTreeParallel != null) || MayBeConnectedToParallelBranch)
			{
				flag = true;
			}
			LList<IExpression> lList = new LList<IExpression>();
			for (int i = 0; i < ibtb.InputItemList.Length; i++)
			{
				// Only input 0, or every input of a MuxIter box, may be marked as connected to a
				// parallel branch. Example: with flag true and a three-input box that is not
				// MuxIter, the inputs get true, false, false.
				MayBeConnectedToParallelBranch = flag && (i == 0 || ibtb.CallType == Operator.MuxIter);
				ibtb.InputItemList[i].Visit(this);
				lList.Add(CurrentExpression);
			}
			Process(ibtb, lList, ibtaTopLevel, bTopLevelElement);
			Trigger(ibtb);
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (ibta == null)
			{
				throw new System.ArgumentNullException("ibta");
			}
			bool bIsTopLevel = _bTopLevelElement;
			_bTopLevelElement = false;
			if (bIsTopLevel)
			{
				_ibtaTopLevel = ibta;
			}
			else
			{
				_ibtaTopLevel = null;
			}

			// Inside the fixed version range, Trigger runs before Process, so Process receives
			// CurrentExpression as it stands after Trigger. Outside the range, Trigger runs after
			// Process. An assignment with a null output list is skipped, RValue included.
			bool bCompilerPreference = Common.InFixedVersionRange;
			if (ibta.Outputs.List != null)
			{
				ibta.RValue.Visit(this);
				if (bCompilerPreference)
				{
					Trigger(ibta);
				}
				Process(ibta, CurrentExpression, bIsTopLevel);
				if (!bCompilerPreference)
				{
					Trigger(ibta);
				}
			}
		}

		public void Visit(IBoxTreeParallel ibtp)
		{
			if (ibtp == null)
			{
				throw new System.ArgumentNullException("ibtp");
			}

			bool isParentParentParallelInputNotEmpty = IsParentParentParallelInputNotEmpty;
			bool bIsTopLevel = _bTopLevelElement;
			bool bSpecialCase = false;
			_bTopLevelElement = false;
			_ibtaTopLevel = null;
			bool reentry = false;
			// reentry means this parallel is nested in another one. It then keeps the outer
			// SwitchStatements as seqInput and skips FlushSwitch, so its input statements stay in
			// the outer branch's sequence.
			if (CurrentBoxTreeParallel != null && CurrentBoxTreeParallel != ibtp)
			{
				reentry = true;
			}
			LList<int> boxed = new LList<int>();
			LList<int> wired = new LList<int>();
			IBoxTree[] trees = ibtp.Trees;
			// Each tree index goes into boxed if a NWLItemBoxedAnalyzer pass finds a callable box,
			// and into wired otherwise. Example: trees [box, wire, box] give boxed {0, 2} and
			// wired {1}.
			for (int i = 0; i < trees.Length; i++)
			{
				IBoxTree iBoxTree = trees[i];
				NWLItemBoxedAnalyzer nWLItemBoxedAnalyzer = new NWLItemBoxedAnalyzer();
				iBoxTree.Visit(new NWLItemVisitor(nWLItemBoxedAnalyzer));
				if (nWLItemBoxedAnalyzer.HasCallableBox)
				{
					boxed.Add(i);
				}
				else
				{
					wired.Add(i);
				}
			}
			bool bIsPureWiredBranch = IsPureWiredBranch;
			// Save and restore the input expression.
			if (BranchInput.Count > 0)
			{
				PeekBranchInput();
			}
			IExpression expressionInput = null;
			ISequenceStatement seqInput = null;
			// If wired trees exists, an alternative input expression has to be defined
			if (ibtp.Input != null)
			{
				if (!reentry)
				{
					SwitchStatements = Builder.CreateSequenceStatement();
				}
				ibtp.Input.Visit(this);
			}
			else if (CurrentBoxTreeParallel != null && CurrentBoxTreeParallel.Input != null)
			{
				bSpecialCase = true;
			}
			else if (IsParentParentParallelInputNotEmpty)
			{
				bSpecialCase = true;
			}
			PushBranchInput(ibtp, boxed, wired);
			seqInput = SwitchStatements;
			if (ibtp.Input != null || bSpecialCase)
			{
				expressionInput = CurrentExpression;
				IsParentParentParallelInputNotEmpty = true;
			}
			IBoxTreeParallel lastBoxTreeParallel = CurrentBoxTreeParallel;
			IsPureWiredBranch = boxed.Count == 0;
			LList<ISequenceStatement> lList = new LList<ISequenceStatement>();
			LList<IExpression> lList2 = new LList<IExpression>();
			LList<IStatement> list = new LList<IStatement>();
			LList<IStatement> list2 = new LList<IStatement>();
			CurrentBoxTreeParallel = ibtp;
			IBoxTree[] trees2 = ibtp.Trees;
			// Each branch gets its own SwitchStatements and starts with
			// MayBeConnectedToParallelBranch true. Any ImplicitInitialization or
			// IntermediateAssignment left by a branch is collected and reset to null, so the next
			// branch starts empty.
			foreach (IBoxTree iBoxTree2 in trees2)
			{
				MayBeConnectedToParallelBranch = true;
				SwitchStatements = Builder.CreateSequenceStatement();
				iBoxTree2.Visit(this);
				lList2.Add(CurrentExpression);
				lList.Add(SwitchStatements);
				if (ImplicitInitialization != null)
				{
					list.Add(ImplicitInitialization);
					ImplicitInitialization = null;
				}
				if (IntermediateAssignment != null)
				{
					list2.Add(IntermediateAssignment);
					IntermediateAssignment = null;
				}
			}
			// All saved state is restored before Process, so the hook sees the outer context, with
			// SwitchStatements back at seqInput.
			PopBranchInput();
			MayBeConnectedToParallelBranch = false;
			IsPureWiredBranch = bIsPureWiredBranch;
			CurrentBoxTreeParallel = lastBoxTreeParallel;
			IsParentParentParallelInputNotEmpty = isParentParentParallelInputNotEmpty;
			SwitchStatements = seqInput;
			Process(ibtp, seqInput, expressionInput, lList, lList2, boxed, wired, bIsTopLevel, list, list2);
			if (!reentry)
			{
				FlushSwitch();
			}
		}

		/// <summary>
		/// Appends the collected switch statements to Res in order and clears them. A repeated call
		/// does nothing until SwitchStatements is set again.
		/// </summary>
		private void FlushSwitch()
		{
			if (SwitchStatements == null)
			{
				return;
			}
			foreach (IStatement statement in SwitchStatements.Statements)
			{
				Res.AddStatement(statement);
			}
			SwitchStatements = null;
		}

		protected virtual void Process(INWLImplementationObject impl)
		{
		}

		protected virtual void Process(INetwork inw)
		{
		}

		protected virtual void Process(IBoxTreeTerminator ibtt, IExpression expression, bool bIsTopLevel)
		{
		}

		protected virtual void Process(IBoxTreeDemux ibtdm, IExpression expression)
		{
		}

		protected virtual void Process(IBoxTreeMux ibtm)
		{
		}

		protected virtual void Process(IBoxTreeOperand ibto, bool bIsTopLevel)
		{
		}

		protected virtual void Process(IBoxTreeBox ibtb, IList<IExpression> expressions, IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel)
		{
		}

		protected virtual void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
		{
		}

		protected virtual void Process(IILStatement iILStatement)
		{
		}

		protected virtual void Process(IOperand iop, bool bIsTopLevel)
		{
		}

		protected virtual void Process(IBoxTreeParallel ibtp, ISequenceStatement seqInput, IExpression exprInput, IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees, IList<int> boxed, IList<int> wired, bool bIsTopLevel, IList<IStatement> seqInitializations, IList<IStatement> seqAssignments)
		{
		}

		protected virtual void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
		{
		}

		protected virtual void PostProcess(IBoxTreeOperand ibto)
		{
		}

		protected virtual void PostProcess(INetwork inw)
		{
		}

		protected virtual void PushBranchInput(IBoxTreeParallel ibtb, IList<int> boxed, IList<int> wired)
		{
		}

		protected virtual void PopBranchInput()
		{
		}

		protected virtual void PeekBranchInput()
		{
		}

		/// <summary>
		/// Compares trimmed text, so "  ?x" and "   " give true and "a" gives false.
		/// </summary>
		protected bool IsWrongIdentifier(string stText)
		{
			return stText.Trim().StartsWith("?") || stText.Trim() == "";
		}

		protected bool IsEmptyIdentifier(string stText)
		{
			return stText.Trim() == "";
		}

		/// <summary>
		/// An operand is a legacy branch only if its untrimmed text is longer than two characters
		/// and starts with "_B", the current network has inactive IL, and a tree-less slot has a
		/// split point equal to the trimmed text, ignoring case. Example: "_B1" matches split point
		/// " _b1 ".
		/// </summary>
		protected bool IsLegacyBranch(IOperand iop)
		{
			string text = iop.OperandExpr.Trim();
			if (iop.OperandExpr.Length > 2 && iop.OperandExpr.Substring(0, 2) == "_B" && _inwCurrent != null)
			{
				if (_inwCurrent is INetworkWithIL iNetworkWithIL && !iNetworkWithIL.ILActive)
				{
					for (int i = 0; i < _inwCurrent.NetworkItemCount; i++)
					{
						IBoxTree tree = _inwCurrent.GetTree(i);
						IOperand splitPoint = _inwCurrent.GetSplitPoint(i);
						if (tree == null && splitPoint != null && splitPoint.OperandExpr.Trim().ToUpperInvariant() == text.ToUpperInvariant())
						{
							return true;
						}
					}
					return false;
				}
				return false;
			}
			return false;
		}

		protected bool FuncOrMethod(IBoxTreeBox ibtb)
		{
			return ibtb.CallType == Operator.MethodCall || ibtb.CallType == Operator.TermCall;
		}

		/// <summary>
		/// For method or term calls, returns the index of the first output name that is empty or
		/// equals the box type's last dotted segment, compared in upper case. Example: "Lib.Fun"
		/// with outputs ["X", "FUN"] gives 1. For other call types, or with no match, the result is
		/// null.
		/// </summary>
		protected int? MainReturnPinIndex(IBoxTreeBox ibtb)
		{
			int? result = default(int?);
			string[] names = ibtb.OutputParams.Names;
			string text = ibtb.BoxType.ToUpperInvariant().Trim();
			int num = text.LastIndexOf('.');
			string text2 = text;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 10))
			{
				if (num >= 0)
				{
					text2 = text.Substring(num + 1);
				}
			}
			else
			{
				num = Math.Max(num, 0);
				text2 = text.Substring(num);
			}
			if (FuncOrMethod(ibtb))
			{
				for (int i = 0; i < names.Length; i++)
				{
					string text3 = names[i].Trim();
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 10))
					{
						text3 = text3.ToUpperInvariant();
					}
					if (text3 == string.Empty || text3 == text2)
					{
						result = i;
						break;
					}
					result = default(int?);
				}
			}
			return result;
		}

		/// <summary>
		/// A box with any output names never counts. Without names, the result is true when there
		/// is no main output index or when the first output slot exists and is null.
		/// </summary>
		protected bool InternalOutputMissing(IBoxTreeBox ibtb)
		{
			int? boxMainOutputIndex = Common.GetBoxMainOutputIndex(ibtb);
			return ibtb.OutputParams.Names.Length == 0 && (!boxMainOutputIndex.HasValue || (ibtb.Outputs.List.Length != 0 && ibtb.Outputs.List[0] == null));
		}
	}
	// namespace PELTELOR.ElreVia.NWLObject
}
