using PELTELOR.ElreVia.STObject;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NWLObject
{
	#region Abstract methods
	/// <summary>
	/// Abstract class for a NWLRefactorer. Implements <see cref="INWLItemVisitor"/>.
	/// </summary>
	/// <remarks>
	/// Implements <see cref="INWLItemVisitor"/>.
	/// </remarks>
	/// <since>3.4.0.0</since>
	internal abstract class AbstractNWLRefactorer : INWLItemVisitor2
	{
		/// <summary>
		/// Lazy object to get a refactoring helper.
		/// </summary>
		protected static readonly System.Lazy<IRefactoringHelper3> s_refactoringHelper3
			= new System.Lazy<IRefactoringHelper3>(() => APEnvironment.RefactoringService.Helper as IRefactoringHelper3);
		/// <summary>
		/// Holds the CrossRefCollection
		/// </summary>
		protected System.Collections.Generic.IDictionary<long, ICrossRefCollection> _dict;
		/// <summary>
		/// Flag, that specifies if the item was modified.
		/// </summary>
		protected bool _bModified;
		/// <summary>
		/// Flag, that specifies, whether the NWObject has the textualLanguageModel property set or the NWObject implementation has a ST network or ST snippet.
		/// </summary>
		protected bool _bTextualLanguageModel;
		/// <summary>
		/// Holds the header of an IL network if any.
		/// </summary>
		protected IILStatement _ilHeadStatement;
		/// <summary>
		/// Holds the current visited network. Is needed for modifying contents of e.g. IBoxOperands
		/// </summary>
		protected INetwork4 _currentNetwork;
		/// <summary>
		/// Holds the information whether the current visited network has side effects or not.
		/// Side effects of a network means: Any outgoing variable binding of an assignment or any outgoing VAR_OUTPUT of a call. 
		/// </summary>
		protected bool _bHasSideEffects;
		/// <summary>
		/// Id generator for a reference id.
		/// </summary>
		protected IUniqueIdGenerator _idGenerator;
		/// <summary>
		/// Holds the index of the visited IL head statement.
		/// </summary>
		protected int _nIlHeadStatementIndex;
		/// <summary>
		/// Holds the information whether the item was modified or not.
		/// </summary>
		public bool Modified
		{
			get { return _bModified; }
		}

		/// <summary>
		/// The string, that is attached to a refactor name.
		/// </summary>
		protected readonly string ST_REFACTOR = "_REFACTOR_";

		#region Constructor

		/// <summary>
		/// Creates an instance of a <see cref="AbstractNWLRefactorer"/>.
		/// </summary>
		/// <param name="dict">The crossrefcollection of the current network list object.</param>
		/// <param name="idGenerator">Id generator for a reference id.</param>
		public AbstractNWLRefactorer(System.Collections.Generic.IDictionary<long,ICrossRefCollection> dict, IUniqueIdGenerator idGenerator)
		{
			// The dictionary is keyed by item, line or snippet id; lookups below use snippet ids,
			// text line ids, box ids and instance ids.
			_dict = dict;
			this._idGenerator = idGenerator;

			// Ver. 3.5.1.0
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
			{
				_bTextualLanguageModel = true;
			}
		}

		#endregion

		#region Virtual methods that can be overridden

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="impl"/> cannot be null.
		/// </remarks>
		/// <param name="impl">The implementation object to refactor.</param>
		protected virtual void Process(INWLImplementationObject impl) { }

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="inw"/> cannot be null.
		/// </remarks>
		/// <param name="inw">The network to refactor.</param>
		protected virtual void Process(INetwork inw) { }

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibtt"/> cannot be null.
		/// </remarks>
		/// <param name="ibtt">The terminator to refactor.</param>
		protected virtual void Process(IBoxTreeTerminator ibtt) { }

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibtdm"/> cannot be null.
		/// </remarks>
		/// <param name="ibtdm">The demux to refactor.</param>
		protected virtual void Process(IBoxTreeDemux ibtdm) { }

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibtm"/> cannot be null.
		/// </remarks>
		/// <param name="ibtm">The mux item to refactor.</param>
		protected virtual void Process(IBoxTreeMux ibtm) { }

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibto"/> cannot be null.
		/// </remarks>
		/// <param name="ibto">The opearnd to refactor.</param>
		protected virtual void Process(IBoxTreeOperand ibto) { }

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibtb"/> cannot be null.
		/// </remarks>
		/// <param name="ibtb">The box to refactor.</param>
		protected virtual void Process(IBoxTreeBox ibtb) { }

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibta"/> cannot be null.
		/// </remarks>
		/// <param name="ibta">The assignment to refactor.</param>
		protected virtual void Process(IBoxTreeAssign ibta) { }

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="iILStatement"/> cannot be null.
		/// </remarks>
		/// <param name="iILStatement">The IL statement to refactor.</param>
		protected virtual void Process(IILStatement iILStatement) { }

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="iop"/> cannot be null.
		/// </remarks>
		/// <param name="iop">The operand to refactor.</param>
		protected virtual void Process(IOperand iop) { }

		/// <summary>
		/// Depending on the inheriting class, a specific task is executed for the parallel. 
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibtp"/> cannot be null.
		/// </remarks>
		/// <param name="ibtp">The boxtree parallel to refactor.</param>
		protected virtual void Process(IBoxTreeParallel ibtp) { }

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="snippet"/> cannot be null.
		/// </remarks>
		/// <param name="snippet">The snippet to refactor.</param>
		protected virtual void Process(ISTSnippet snippet) { }

		/// <summary>
		/// Gets called by the implementation object at the end. Default implementation does nothing.
		/// </summary>
		/// <param name="impl">The network list object.</param>
		protected virtual void ProcessFinal(INWLImplementationObject impl) { }
		#endregion

		#region implement INWLItemVisitor
		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="impl"/> cannot be null.
		/// </remarks>
		/// <param name="impl">The network list to refactor.</param>
		public void Visit(INWLImplementationObject impl)
		{
			if (impl == null)
				throw new ArgumentNullException("impl");

			Process(impl);
			for (int i = 0; i < impl.NetworkList.Length; i++)
			{
				INetwork inw = impl.GetNetwork(i);
				(inw as INetwork4).Accept(this);
			}

			// Runs after all networks, including out-commented ones that were skipped, so
			// overrides can apply collected changes once.
			ProcessFinal(impl);
		}

		/// <summary>
		/// Default implementation just visits the items in the network expecting a visitable network.
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="inw"/> cannot be null.
		/// </remarks>
		/// <param name="inw">The network to process.</param>
		public void Visit(INetwork inw)
		{
			if (inw == null)
				throw new ArgumentNullException("inw");

			// Set even for out-commented networks and cleared at the end, so Process overrides
			// only see it non-null while a network is being walked.
			this._currentNetwork = inw as INetwork4;

			// Ver. 3.5.0.0 SP3 [3.5.1.5]
			// Don't refactor commented out networks
			if (!inw.OutCommented)
			{
				// Ver. 3.5.1.0
				bool bOldTextualLanguageModel = _bTextualLanguageModel;
				Process(inw);

				// Ver.3.5.0.0 SP3 [3.5.1.5]
				// An IL network has no boxtrees within its network, which prevents calling the INetwork visit function, 
				// because getting IBoxTree does not work and will crash.
				// Analogous to semantical consistency check visit INetwork only if it is an ST or FBD network.
				// Ver.3.5.2.0 we can visit IL networks as HO only providing an IL network
				INetworkWithIL inwIL = inw as INetworkWithIL;
				if (inwIL != null && inwIL.ILActive)
				{
					// Ver. 3.5.1.0
					_bTextualLanguageModel = true;
					// After an IL line was visited, its operand is visited as well (Visit(IILStatement)).
					for (int i = 0; i < inwIL.ILLineCount; i++)
					{
						IILStatement ilStatement = inwIL.GetILLine(i);
						// Ver. 3.5.2.0
						if (!Common.IsValidIECIdentifier(ilStatement.Operator))
						{
							_ilHeadStatement = ilStatement;
							_nIlHeadStatementIndex = i;
						}

						this.Visit(ilStatement);
					}
				}
				else
				{
					for (int i = 0; i < inw.NetworkItemCount; i++)
					{
						IBoxTree ibt = inw.GetTree(i);
						if (ibt != null)
							ibt.Visit(this);
						else
						{
							// Items without a box tree may provide a split point operand,
							// which is visited as well.
							IOperand op = inw.GetSplitPoint(i);
							if (op != null)
								this.Visit(op);
						}
					}
				}
				_bTextualLanguageModel = bOldTextualLanguageModel;
			}

			this._currentNetwork = null;
		}

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="iILStatement"/> cannot be null.
		/// </remarks>
		/// <param name="iILStatement">The IL statement to refactor.</param>
		public void Visit(IILStatement iILStatement)
		{
			if (iILStatement == null)
				throw new ArgumentNullException("iILStatement");

			Process(iILStatement);
			// A null operand on an IL line makes Visit(IOperand) throw.
			this.Visit(iILStatement.Operand);
		}

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="iop"/> cannot be null.
		/// </remarks>
		/// <param name="iop">The operand to refactor.</param>
		public void Visit(IOperand iop)
		{
			if (iop == null)
				throw new ArgumentNullException("iop");

			Process(iop);
		}
		#endregion

		#region implement IBoxTreeVisitor

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibtt"/> cannot be null.
		/// </remarks>
		/// <param name="ibtt">The terminator to refactor.</param>
		public void Visit(IBoxTreeTerminator ibtt)
		{
			if (ibtt == null)
				throw new ArgumentNullException("ibtt");

			Process(ibtt);
		}

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibtdm"/> cannot be null.
		/// </remarks>
		/// <param name="ibtdm">The demux to refactor.</param>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (ibtdm == null)
				throw new ArgumentNullException("ibtdm");

			Process(ibtdm);
			if (ibtdm.Input != null)
				ibtdm.Input.Visit(this);
		}

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibtm"/> cannot be null.
		/// </remarks>
		/// <param name="ibtm">The multiplexer to refactor.</param>
		public void VisitMux(IBoxTreeMux ibtm)
		{
			if (ibtm == null)
				throw new ArgumentNullException("ibtm");

			Process(ibtm);
		}

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibto"/> cannot be null.
		/// </remarks>
		/// <param name="ibto">The operand to refactor.</param>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (ibto == null)
				throw new ArgumentNullException("ibto");

			Process(ibto);
			this.Visit(ibto.Operand);
		}

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="snippet"/> cannot be null.
		/// </remarks>
		/// <param name="snippet">The snippet to refactor.</param>
		public void VisitStSnippet(ISTSnippet snippet)
		{
			if (snippet == null)
				throw new ArgumentNullException("snippet");

			Process(snippet);
		}

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibtb"/> cannot be null.
		/// </remarks>
		/// <param name="ibtb">The box to refactor.</param>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (ibtb == null)
				throw new ArgumentNullException("ibtb");

			Process(ibtb);
			// No variables output with HO FBD
			foreach (IBoxTree ibt in ibtb.InputItemList)
			{
				if (ibt != null)
					ibt.Visit(this);
			}
			foreach (IOperand op in ibtb.Outputs.List)
			{
				if (op != null)
					this.Visit(op);
			}
			if (ibtb.Instance != null)
				this.Visit(ibtb.Instance);

			// Ver. 3.4.0.0: Implemented interfaces for snippets
			IBoxTreeBox8 ibtb8 = (ibtb as IBoxTreeBox8);
			if (ibtb8.ProvidesSTSnippet)
			{
				VisitStSnippet(ibtb8.STSnippet);
			}
		}

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibta"/> cannot be null.
		/// </remarks>
		/// <param name="ibta">The assignment to refactor.</param>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (ibta == null)
				throw new ArgumentNullException("ibta");

			Process(ibta);
			if (ibta.RValue != null)
			{
				// The side-effect flag is true only while the r-value subtree is walked. It is
				// reset to false, not to its previous value, so a nested assignment clears it for
				// the rest of the outer r-value.
				this._bHasSideEffects = true;
				ibta.RValue.Visit(this);
				this._bHasSideEffects = false;
			}

			if (ibta.Outputs.List != null)
			{
				foreach (IOperand ofirm in ibta.Outputs.List)
					this.Visit(ofirm);
			}
		}

		/// <summary>
		/// Inheriting class might decide to execute certain operations. Given network item should not be changed in this method, as follow up steps
		/// - visiting subitems - depend on the current structure of the network item!
		/// </summary>
		/// <remarks>
		/// Note that <paramref name="ibtp"/> cannot be null.
		/// </remarks>
		/// <param name="ibtp">The boxtree parallel to refactor.</param>
		public void Visit(IBoxTreeParallel ibtp)
		{
			if (ibtp == null)
				throw new ArgumentNullException("ibtp");

			Process(ibtp);
			if (ibtp.Input != null)
				ibtp.Input.Visit(this);
			foreach (IBoxTree ibt in ibtp.Trees)
				ibt.Visit(this);
		}

		#endregion
		#region Additional features

		/// <summary>
		/// Processes a ST Snippet. This method will format the STSnippets depending on the refactor rename.
		/// Therefore a cross ref collection has to be found for a given snippet.
		/// </summary>
		/// <param name="snippet">The snippet of a box.</param>
		/// <param name="owningGuid">The owning identifier of the impl object.</param>
		protected void ProcessSnippet(ISTSnippet snippet, Guid owningGuid)
		{

			ICrossRefCollection cCol = null;
			// The snippet's own id is tried first; per-line collections are only merged when there
			// is no entry for the whole snippet.
			_dict.TryGetValue(snippet.Id, out cCol);

			if (cCol == null)
			{
				// What we have to do now a visit over all lines of the st snippet. That's because we need to check only those lines, that have references.
				// Usually this was done before when visiting an ST Network but not if the snippet is attached to an e.g. plc procedural block.
				ISTImplementationObject spt = snippet.Snippet;
				for (int i = 0; i < spt.TextDocument.LineCount; ++i)
				{
					long lineId = spt.TextDocument.GetLineId(i);
					ICrossRefCollection cColLine = null;
					if (_dict.TryGetValue(lineId, out cColLine))
					{
						// Merges every line collection found into one. For example, with line
						// collections A and B, the result is A.GetUnion(B).
						cCol = (cCol == null || cColLine == null) ? cColLine : cCol.GetUnion(cColLine);
					}
				}
			}

			if (cCol == null)
				return;

			// Needs to be done to update the indentation.
			foreach (ICrossReferenceNode cNode in cCol)
			{
				IRefactoringOperation refOp = cCol[cNode];
				// Supported?
				if (AbstractNWLRefactorer.s_refactoringHelper3.Value.SupportsStandardOperationForText(refOp.GetType()))
				{
					_bModified |= AbstractNWLRefactorer.s_refactoringHelper3.Value.PerformStandardOperationForTextDocument(null, cCol, owningGuid, snippet.Snippet.TextDocument);
				}
			}
		}


		/// <summary>
		/// Checks whether the expected expression is given in <paramref name="stSourceText"/> on
		/// the <paramref name="nPositionOffset"/> with a length of <paramref name="nLength"/>
		/// </summary>
		/// <param name="stSourceText">The st snippet to check.</param>
		/// <param name="stExpectedText">The text that is expected.</param>
		/// <param name="nPositionOffset">The position.</param>
		/// <param name="nLength">The length of the expression of <paramref name="stExpectedText"/>.</param>
		/// <returns></returns>
		public bool ChangeTextPossible(string stSourceText, string stExpectedText, short nPositionOffset, int nLength)
		{
			// The comparison ignores case, as IEC identifiers do. For example, offset 4 and length
			// 3 on "a := Foo;" compare "Foo" with the expected text. The length check prevents
			// Substring from throwing past the end of the text, but a negative offset is not
			// checked.
			return stSourceText.Length >= nPositionOffset + nLength && String.Equals(stSourceText.Substring(nPositionOffset, nLength), stExpectedText, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// This method changes the given <paramref name="stSourceText"/> if the expression in the
		/// <paramref name="stSourceText"/> on the <paramref name="nPositionOffset"/> position with the length given by <paramref name="nLength"/>,
		/// is the same as <paramref name="stExpectedText"/>. Otherwise, if <paramref name="bAllowShift"/> is set to <code>true</code>,
		/// the method will search on the expression on the next char for <paramref name="stExpectedText"/>
		/// 
		/// If the expressions is correct, this method will replace the expression with <paramref name="stNewName"/>.
		/// </summary>
		/// <param name="stSourceText">The source text.</param>
		/// <param name="stNewName">The new name.</param>
		/// <param name="stExpectedText">The expected name.</param>
		/// <param name="nPositionOffset">The position.</param>
		/// <param name="nLength">The length of the expression of <paramref name="stExpectedText"/>.</param>
		/// <param name="bAllowShift">Whether the operation should serch one char right from the <paramref name="nPositionOffset"/> position.</param>
		/// <returns></returns>
		public bool DoTextChangeIfPossible(ref string stSourceText, string stNewName, string stExpectedText, short nPositionOffset, int nLength, bool bAllowShift)
		{
			string stCurrentSnippetText = stSourceText;
			if (ChangeTextPossible(stCurrentSnippetText, stExpectedText, nPositionOffset, nLength))
			{
				stCurrentSnippetText = stCurrentSnippetText.Remove(nPositionOffset, nLength);
				stSourceText = stCurrentSnippetText.Insert(nPositionOffset, stNewName);
				return true;
			}
			else if (bAllowShift && nPositionOffset > 0 && ChangeTextPossible(stCurrentSnippetText, stExpectedText, (short) (nPositionOffset - 1), nLength))
			{
				stCurrentSnippetText = stCurrentSnippetText.Remove(nPositionOffset - 1, nLength);
				stSourceText = stCurrentSnippetText.Insert(nPositionOffset - 1, stNewName);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the reference collection for a given box tree box.
		/// </summary>
		/// <param name="ibtb">The box.</param>
		/// <returns>The coros references or <code>null</code> if none were found.</returns>
		public ICrossRefCollection GetCrossReferencesByBox(IBoxTreeBox ibtb)
		{
			ICrossRefCollection cCol = null;
			if (ibtb.Instance != null && !String.IsNullOrEmpty(ibtb.Instance.OperandExpr))
			{
				this._dict.TryGetValue(ibtb.Instance.Id, out cCol);
			}
			if (cCol == null)
			{
				this._dict.TryGetValue(ibtb.Id, out cCol);
			}
			return cCol;
		}

		#endregion
	}

	#endregion
}
