/*
 * Counts the nodes of a parse tree, adding one per visit call, and keeps a stack of running counts
 * so a traverser can measure a subtree apart from the total. The static methods build a counter
 * and a traverser, push the first level, let the tree accept the traverser and return the top
 * count. The traverser decides which nodes are reached and calls the visit overloads here.
 */
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CloneDetection {
	public class SubNodeCounter {

		/// <summary>
		/// Running counts, one per open level. The top entry is the one n reads and writes, so n
		/// needs at least one pushed level; both static methods push one before traversal.
		/// </summary>
		LStack<int> _mass = new LStack<int>();

		/// <summary>
		/// Setting n replaces only the top entry, so n++ adds one to the innermost level: levels 0
		/// and 3, with 3 on top, become 0 and 4.
		/// </summary>
		public int n { get { return this._mass.Peek(); } set { this._mass.Pop(); this._mass.Push(value); } }
		/// <summary>
		/// The argument is ignored; every new level starts at zero.
		/// </summary>
		public void Push(int n) { this._mass.Push(0); }
		public void Pop() { this._mass.Pop(); }

		/// <summary>
		/// Fills masstable with the count of each statement reached through a sequence and returns
		/// the total, seq itself included: if seq holds two statements counting 3 and 1, it stores
		/// 3 and 1, the top level reaches 4, and counting seq gives 5.
		/// </summary>
		public static int CountAllSubNodesOfAllStatements(_ISequenceStatement seq, Utilities.LDictionary<_IStatement, int> masstable) {
			SubNodeCounter counter = new SubNodeCounter();
			StatementSubNodCounterTraverser traverser = new StatementSubNodCounterTraverser(counter);
			traverser._masstable = masstable;
			counter.Push(0);
			seq.Accept(traverser);
			return counter.n;
		}

		/// <summary>
		/// Returns the node count of expr without recording any per-statement counts.
		/// </summary>
		public static int SimplyCountSubnodes(_IExprement expr) {
			SubNodeCounter counter = new SubNodeCounter();
			SimpleSubNodCounterTraverser traverser = new SimpleSubNodCounterTraverser(counter);
			counter.Push(0);
			expr.Accept(traverser);
			return counter.n;
		}

		/// <summary>
		/// Every overload adds exactly one for its node, whatever its kind, so the total equals the
		/// number of visit calls made while a level is on top.
		/// </summary>
		public void visit(_ISequenceStatement seq) {
			n++;
		}

		public void visit(_IPoolScopeExpression poolscope) {
			n++;
		}
		public void visit(_INamespaceAccessExpression namespaceexp) {
			n++;
		}

		public void visit(_ICurrentTaskExpression currentTaskExp) {
			n++;
		}

		public void visit(_IRuntimeVersionExpression runtimeversionexp) {
			n++;
		}

		public void visit(_IVariableExpression varExp) {
			n++;
		}

		public void visit(_ICompoAccessExpression compoExp) {
			n++;
		}

		/// <summary>
		/// A compiled POU counts as one node, like any other.
		/// </summary>
		public void visit(_ICompiledPOU cpou) {
			n++;
		}

		public void visit(_IWhileStatement whilst) {
			n++;
		}

		public void visit(_IRepeatStatement repeat) {
			n++;
		}

		public void visit(_IForStatement forloop) {
			n++;
		}

		public void visit(_IExitStatement exit) {
			n++;
		}

		public void visit(_IContinueStatement cont) {
			n++;
		}

		public void visit(_IAssignmentExpression assign) {
			n++;
		}

		public void visit(_IIfStatement ifst) {
			n++;
		}

		public void visit(_IReturnStatement returnst) {
			n++;
		}

		public void visit(_IJumpStatement gotost) {
			n++;
		}

		public void visit(_ILabelStatement label) {
			n++;
		}

		public void visit(_ICommentStatement comment) {
			n++;
		}

		public void visit(_IPragmaStatement pragma) {
			n++;
		}

		public void visit(_IExpressionStatement expstat) {
			n++;
		}

		public void visit(_ICallExpression call) {
			n++;
		}

		public void visit(_IOperatorExpression op) {
			n++;
		}

		public void visit(_ICastExpression cast) {
			n++;
		}

		public void visit(_INewExpression newexp) {
			n++;
		}

		public void visit(_ITypeExpression typeexp) {
			n++;
		}

		public void visit(_IConversionExpression conv) {
			n++;
		}
		public void visit(_IThisExpression thisexp) {
			n++;
		}
		public void visit(_IBaseExpression baseexp) {
			n++;
		}

		public void visit(_ILiteralExpression literal) {
			n++;
		}

		public void visit(_IAddressExpression address) {
			n++;
		}
		public void visit(_IIndexAccessExpression indexaccess) {
			n++;
		}

		public void visit(_IDeRefAccessExpression deref) {
			n++;
		}

		public void visit(_ICopyScopeExpression copyexp) {
			n++;
		}

		public void visit(_IGlobalScopeExpression globexp) {
			n++;
		}

		public void visit(_ISystemScopeExpression systemscope) {
			n++;
		}

		public void visit(_IEmptyStatement empty) {
			n++;
		}

		public void visit(_ICaseRangeExpression caserange) {
			n++;
		}
		public void visit(_ICaseLabelStatement caselabel) {
			n++;
		}
		public void visit(_ICaseStatement casest) {
			n++;
		}

		public void visit(_IErrorExpression errorexp) {
			n++;
		}
		public void visit(_IErrorStatement errorst) {
			n++;
		}

		public void visit(_INullExpression errorexp) {
			n++;
		}

		public void visit(_INullStatement errorst) {
			n++;
		}

		public void visit(_IQualifiedNameExpression qne) {
			n++;
		}

		public void visit(_IVariableDeclarationStatement vds) {
			n++;
		}

		public void visit(_IVariableDeclarationListStatement vdls) {
			n++;
		}

		public void visit(_IPOUDeclarationStatement pds) {
			n++;
		}

		public void visit(_ITypeDeclarationStatement tds) {
			n++;
		}

		public void visit(_IEnumDeclarationStatement eds) {
			n++;
		}

		public void visit(_IEnumDeclarationListStatement eds) {
			n++;
		}

		public void visit(_IMultipleIndexInitialization errorst) {
			n++;
		}

		public void visit(_IArrayInitialization errorexp) {
			n++;
		}

		public void visit(_IStructureInitialization errorst) {
			n++;
		}

		public void visit(_IDefineReference defref) {
			n++;
		}

		public void visit(_IVariableReference varref) {
			n++;
		}

		public void visit(_ITypeReference typeref) {
			n++;
		}

		public void visit(_IPouReference pouref) {
			n++;
		}

		public void visit(_ITaskReference taskref) {
			n++;
		}

		public void visit(_IResourceReference resref) {
			n++;
		}

		public void visit(_IDefinedExpression defexp) {
			n++;
		}

		public void visit(_IPragmaOperatorExpression popexp) {
			n++;
		}

		public void visit(_IPragmaIfStatement pifst) {
			n++;
		}

		public void visit(_IBreakPointStatement bpstate) {
			n++;
		}

		public void visit(_IDefineStatement defstate) {
			n++;
		}

		public void visit(_IXRefExpression xref) {
			n++;
		}

		public void visit(_IHasTypeExpression hastype) {
			n++;
		}

		public void visit(_IIsEnumTypeExpression isenumtype) {
			n++;
		}

		public void visit(_IHasAttributeExpression hasattribute) {
			n++;
		}

		public void visit(_IHasValueExpression hasvalue) {
			n++;
		}

		public void visit(_IHasConstantValueExpression hasvalue) {
			n++;
		}

		public void visit(_IPragmaAssertion assertion) {
			n++;
		}

		public void visit(_ICompilerVersionExpression compversion) {
			n++;
		}

		/// <summary>
		/// A try-catch counts as one node; nodes in its blocks add to the total only as the
		/// traverser visits them.
		/// </summary>
		public void visit(_ITryCatchStatement trycatch) {
			n++;
		}
		
	}

}
