/*
 * Builds a tree of SubTreeHashInformation nodes for a compiled POU, one node per statement of the
 * kinds handled here. Two pre-passes first fill Hashcodes and Masstable. A walk over the parse
 * tree then creates the nodes, attaching each to its parent's Children and linking it to the
 * previous sibling as Predecessor and Successor. A stack of StackInfo frames carries the current
 * parent, the previous sibling and the node each visit produced. Compound statements push a fresh
 * frame for each nested block, so that block's statements become children of the compound
 * statement's node.
 */
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.CloneDetection {
	/// <summary>
	/// Empty overloads for node kinds that yield no tree node: visiting them creates nothing, sets
	/// no Result and goes no deeper.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public abstract class SubTreeHashInformationExtractorNotVisited {
		public void visit(_ICurrentTaskExpression currentTask) {}
		public void visit(_ICommentStatement comment) {}
		public void visit(_IOperatorExpression op) {}
		public void visit(_IThisExpression thisexp) {}
		public void visit(_ILiteralExpression literal) {}
		public void visit(_IVariableExpression variable) {}
		public void visit(_ICompoAccessExpression compo) {}
		public void visit(_ICopyScopeExpression copyexp) {}
		public void visit(_ISystemScopeExpression systemscope) {}
		public void visit(_ICaseRangeExpression caserange) {}
		public void visit(_IVariableDeclarationStatement vds) {}
		public void visit(_IPOUDeclarationStatement pds) {}
		public void visit(_IEnumDeclarationStatement eds) {}
		public void visit(_IMultipleIndexInitialization errorst) {}
		public void visit(_IStructureInitialization errorst) {}
		public void visit(_IVariableReference varref) {}
		public void visit(_IPouReference pouref) {}
		public void visit(_IResourceReference resref) {}
		public void visit(_IPragmaOperatorExpression popexp) {}
		public void visit(_IBreakPointStatement bpstate) {}
		public void visit(_IXRefExpression xref) {}
		public void visit(_IIsEnumTypeExpression isenumtype) {}
		public void visit(_IHasValueExpression hasvalue) {}
		public void visit(_ICastExpression castexp) {}
		public void visit(_ITypeExpression typeexp) {}
		public void visit(_INewExpression typeref) {}
		public void visit(_ICompilerVersionExpression compiversionexp) {}
		public void visit(_IHasConstantValueExpression hasvalue) { }
		public void visit(_IHasAttributeExpression hasattribute) { }
		public void visit(_IHasTypeExpression hastype) { }
		public void visit(_IDefinedExpression defexp) { }
		public void visit(_ITaskReference taskref) { }
		public void visit(_ITypeReference typeref) { }
		public void visit(_IDefineReference defref) { }
		public void visit(_IArrayInitialization errorexp) { }
		public void visit(_IEnumDeclarationListStatement eds) {}
		public void visit(_ITypeDeclarationStatement tds) {}
		public void visit(_IVariableDeclarationListStatement vdls) {}
		public void visit(_IQualifiedNameExpression qne) {}
		public void visit(_INullExpression errorexp) {}
		public void visit(_IErrorExpression errorexp) {}
		public void visit(_IGlobalScopeExpression globexp) {}
		public void visit(_IDeRefAccessExpression deref) {}
		public void visit(_IIndexAccessExpression indexaccess) {}
		public void visit(_IAddressExpression address) {}
		public void visit(_IBaseExpression baseexp) {}
		public void visit(_IConversionExpression conv) {}
		public void visit(_ICallExpression call) {}
		public void visit(_IAssignmentExpression assign) {}
		public void visit(_IPoolScopeExpression poolscope) { }
		public void visit(_IRuntimeVersionExpression runtimeversionexp) {
		}

		public void visit(_INamespaceAccessExpression namespaceaccess) { }
	}


	public class SubTreeHashInformationExtractor : 
			SubTreeHashInformationExtractorNotVisited,
			IExprementVisitor351500, 
			IExprementVisitor351400, 
			IExprementVisitor351300, 
			IExprementVisitor3590, 
			IExprementVisitor, 
			IExprementVisitor2 {
		/// <summary>
		/// One frame of the walk: the node new statements attach to, the sibling before them, and
		/// the node the current statement's visit produced, which stays null if none was made.
		/// </summary>
		class StackInfo {
			public SubTreeHashInformation Parent { get; set; }
			public SubTreeHashInformation Predecessor { get; set; }
			public SubTreeHashInformation Result { get; set; }
		}

		/// <summary>
		/// A new frame starts with a null Result, so a statement whose visit creates no node leaves
		/// the sibling chain as it was.
		/// </summary>
		private void Push(SubTreeHashInformation Parent, SubTreeHashInformation Predecessor) {
			StackInfo info = new StackInfo();
			info.Parent = Parent;
			info.Predecessor = Predecessor;
			this.CurrentInfo.Push(info);
		}

		/// <summary>
		/// Result, Parent and Predecessor all read the top frame, so they work only while a frame
		/// is pushed.
		/// </summary>
		private SubTreeHashInformation Result {
			get {
				return this.CurrentInfo.Peek().Result;
			}
			set {
				this.CurrentInfo.Peek().Result = value;
			}
		}
		private SubTreeHashInformation Parent {
			get {
				return this.CurrentInfo.Peek().Parent;
			}
		}
		private SubTreeHashInformation Predecessor {
			get {
				return this.CurrentInfo.Peek().Predecessor;
			}
		}
		private _ICompiledPOU POU { get; set; }
		/// <summary>
		/// Both tables are filled by the pre-passes in GetSubTreeHashInformation before the walk;
		/// HandleStatement looks up each statement it meets in both.
		/// </summary>
		private LDictionary<_IStatement, uint> Hashcodes { get; } = new LDictionary<_IStatement, uint>();
		private LDictionary<_IStatement, int> Masstable { get; } = new LDictionary<_IStatement, int>();

		private LStack<StackInfo> CurrentInfo { get; } = new LStack<StackInfo>();
		/// <summary>
		/// Instances are made only by GetSubTreeHashInformation.
		/// </summary>
		private SubTreeHashInformationExtractor() { }

		public SubTreeHashInformation Info { get; set; }

		/// <summary>
		/// The pre-passes must run first because the walk reads their tables. The root node gets
		/// the hash code and mass of the whole sequence and, after the walk, holds the top-level
		/// statements as Children.
		/// </summary>
		public static SubTreeHashInformation GetSubTreeHashInformation(_ICompiledPOU cpou) {
			SubTreeHashInformationExtractor visitor = new SubTreeHashInformationExtractor();

			_ISequenceStatement seq = cpou.ParseTree as _ISequenceStatement;
			uint hashcode = SimilarityHashcodeCalculatorForAllStatements.CalculateHashCodeForAllStatements(seq, visitor.Hashcodes);
			int mass = SubNodeCounter.CountAllSubNodesOfAllStatements(seq, visitor.Masstable);

			visitor.POU = cpou;

			SubTreeHashInformation root = new SubTreeHashInformation();
			root.Parent = null;
			root.POU = cpou;
			root.Predecessor = null;
			root.Hashcode = hashcode;
			root.Mass = mass;
			root.Statement = seq;

			// The root frame has no predecessor, so the first top-level statement gets none, and
			// visit(seq) reads root as Parent.
			visitor.Push(root, null);

			seq.Accept(visitor);

			return root;
		}

		public void visit(_ICompiledPOU cpou) {}

		/// <summary>
		/// Creates the node for state under the current Parent, appending it to Parent.Children in
		/// visit order, and links it both ways with the previous sibling.
		/// </summary>
		public SubTreeHashInformation HandleStatement(_IStatement state) {
			SubTreeHashInformation subTreeHashInformation = new SubTreeHashInformation();
			subTreeHashInformation.Parent = this.Parent;
			this.Parent.Children.Add(subTreeHashInformation);
			subTreeHashInformation.POU = this.POU;
			subTreeHashInformation.Predecessor = this.Predecessor;
			if(this.Predecessor != null) {
				this.Predecessor.Successor = subTreeHashInformation;
			}
			subTreeHashInformation.Hashcode = this.Hashcodes[state];
			subTreeHashInformation.Mass = this.Masstable[state];
			subTreeHashInformation.Statement = state;
			return subTreeHashInformation;
		}

		/// <summary>
		/// A frame with sti as parent and no predecessor makes the nested block a separate sibling
		/// chain under sti. Popping it afterwards makes the outer frame current again, so the
		/// caller's Result assignment lands there.
		/// </summary>
		public void HandleSubSequence(SubTreeHashInformation sti, _IStatement subtree) {
			Push(sti, null);
			subtree.Accept(this);
			this.CurrentInfo.Pop();
		}

		/// <summary>
		/// Gives each statement its own frame sharing the current Parent. previousSti moves on only
		/// when a visit set Result, so for A, an empty statement, then B, B's predecessor is A and
		/// A's successor is B.
		/// </summary>
		public void visit(_ISequenceStatement seq) {
			SubTreeHashInformation previousSti = null;
			foreach(IStatement statement in seq.StatementList) {
				_IStatement subtree = (_IStatement)statement;
				Push(Parent, previousSti);
				subtree.Accept(this);
				if(this.Result != null) {
					previousSti = this.Result;
				}
				// Popped only after Result is read, since Result lives in this frame.
				this.CurrentInfo.Pop();
			}
		}

		public void visit(_IRepeatStatement repeat) {
			SubTreeHashInformation sti = HandleStatement(repeat);
			// The node is created before its body is walked, so the body's nodes become its
			// Children.
			HandleSubSequence(sti, repeat._Controlled);
			this.Result = sti;
		}

		public void visit(_IExitStatement exit) {
			this.Result = HandleStatement(exit);
		}
	
		public void visit(_IIfStatement ifst) {
			SubTreeHashInformation sti = HandleStatement(ifst);
			// The then and else blocks are walked as separate chains under the same node, so the
			// last then-statement and the first else-statement are not linked as siblings.
			HandleSubSequence(sti, ifst._IfThen);
			if(ifst._IfElse != null) {
				HandleSubSequence(sti, ifst._IfElse);
			}
			this.Result = sti;
	    }

		public void visit(_IJumpStatement gotost) {
			this.Result = HandleStatement(gotost);
		}

		public void visit(_IExpressionStatement expstat) {
			this.Result = HandleStatement(expstat);
		}

		public void visit(_ICaseStatement casest) {
			SubTreeHashInformation sti = HandleStatement(casest);
			// Each case's block, then the else block, adds children to the same node in that
			// order, each block with its own sibling chain.
			foreach(_ICase casee in casest._Cases) {
				HandleSubSequence(sti, casee._Controlled);
			}
			if(casest._Else != null) {
				HandleSubSequence(sti, casest._Else);
			}
			this.Result = sti;
		}

		public void visit(_IErrorStatement errorst) {
			this.Result = HandleStatement(errorst);
		}

		public void visit(_INullStatement errorst) {
			this.Result = HandleStatement(errorst);
		}

		public void visit(_IPragmaAssertion assertion) {
			this.Result = HandleStatement(assertion);
		}

		public void visit(_ITryCatchStatement trycatchstatement) {
			SubTreeHashInformation sti = HandleStatement(trycatchstatement);
			// Absent blocks are skipped; present ones are walked in try, catch, finally order.
			if(trycatchstatement._Try != null) {
				HandleSubSequence(sti, trycatchstatement._Try);
			}
			if(trycatchstatement._Catch != null) {
				HandleSubSequence(sti, trycatchstatement._Catch);
			}
			if(trycatchstatement._Finally != null) {
				HandleSubSequence(sti, trycatchstatement._Finally);
			}
			this.Result = sti;
		}

		public void visit(_IDefineStatement defstate) {
			this.Result = HandleStatement(defstate);
		}

		public void visit(_IPragmaIfStatement pifst) {
			SubTreeHashInformation sti = HandleStatement(pifst);
			HandleSubSequence(sti, pifst.IfThen);
			if(pifst.IfElse != null) {
				HandleSubSequence(sti, pifst.IfElse);
			}
			this.Result = sti;
		}

		public void visit(_ICaseLabelStatement caselabel) {
			this.Result = HandleStatement(caselabel);
		}

		public void visit(_IEmptyStatement empty) {}

		public void visit(_IPragmaStatement pragma) { }

		public void visit(_ILabelStatement label) {
			this.Result = HandleStatement(label);
		}

		public void visit(_IReturnStatement returnst) {
			this.Result = HandleStatement(returnst);
		}

		public void visit(_IContinueStatement cont) {
			this.Result = HandleStatement(cont);
		}

		/// <summary>
		/// For, while and repeat loops are handled alike: one node whose Children are the
		/// statements of its controlled block.
		/// </summary>
		public void visit(_IForStatement forloop) {
			SubTreeHashInformation sti = HandleStatement(forloop);
			HandleSubSequence(sti, forloop._Controlled);
			this.Result = sti;
		}

		public void visit(_IWhileStatement whilst) {
			SubTreeHashInformation sti = HandleStatement(whilst);
			HandleSubSequence(sti, whilst._Controlled);
			this.Result = sti;
		}
	}
}
