using System.Collections.Generic;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Abstract base class for Local Checkers.
	/// </summary>
	internal abstract class AbstractNWLChecker : INWLChecker
	{
		#region attributes

		/// <summary>
		/// For storing the correctness info of the last visited item.
		/// </summary>
		protected bool _bCorrect;
		/// <summary>
		/// For setting options of this <see cref="INWLChecker"/>.
		/// </summary>
		protected CheckingOptions _options;

		#endregion

		#region properties

		/// <summary>
		/// Subclasses should not alter the value, because it will be returned by the Visit methods (read-only).
		/// </summary>
		protected bool IsCorrect
		{
			get { return _bCorrect; }
			set { _bCorrect = value; }
		}

		/// <summary>
		/// Subclasses should not alter the options, because option is constant for a network list.
		/// </summary>
		protected CheckingOptions Options
		{
			get { return _options; }
			set { _options = value; }
		}
		#endregion

		// implement INWLChecker

		#region implement INWLChecker
		public virtual void Initialize(CheckingOptions options)
		{
			// Resets the verdict to true, so a checker instance can be reused for another network
			// list only after Initialize is called again.
			_bCorrect = true;
			_options = options;
		}

		public bool Check(IBoxTree ibt)
		{
			ibt.Visit(this);
			// Returns the accumulated flag, so a false set anywhere in the tree by a Process
			// override makes the whole check fail.
			return _bCorrect;
		}

		public bool Check(INetwork inw)
		{
			(inw as INetwork4).Accept(this);
			return _bCorrect;
		}

		public bool Check(INWLImplementationObject2 implObj)
		{
			implObj.Accept(this);
			return _bCorrect;
		}
		#endregion

		#region implement INWLItemVisitor
		public void Visit(INWLImplementationObject impl)
		{
			if (impl == null)
			{
				// A null item counts as a failed check instead of throwing, so a broken tree
				// yields false rather than an exception.
				_bCorrect = false;
				return;
			}
			Process(impl);
			// Once an override sets the flag to false, none of the networks are visited, so the
			// first denial ends the walk.
			if (_bCorrect)	// a subclass does not deny - process all networks
			{
				for (int i = 0; i < impl.NetworkList.Length; i++)
				{
					INetwork inw = impl.GetNetwork(i);
					(inw as INetwork4).Accept(this);
				}
			}
		}

		public void Visit(INetwork inw)
		{
			if (inw == null)
			{
				_bCorrect = false;
				return;
			}
			Process(inw);
			if (!_bCorrect)
				return;
			// An IL network has no boxtrees within its network, which prevents calling the INetwork visit function, 
			// because getting IBoxTree does not work and will crash.
			// Analogous to semantical consistency check visit INetwork only if it is an ST or FBD network.
			// After an IL line was visited, its operand is visited as well (Visit(IILStatement)).
			INetworkWithIL inwIL = inw as INetworkWithIL;
			// IL networks are walked line by line, because GetTree is not usable on them.
			if (inwIL != null && inwIL.ILActive)
			{
				for (int i = 0; i < inwIL.ILLineCount; i++)
				{
					IILStatement ilStatement = inwIL.GetILLine(i);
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
						// The split point is fetched but not checked, so an operand without a box
						// tree never influences the result.
						inw.GetSplitPoint(i);	// local checker does not check operand without boxtree, because boxtree would not be found - continue normally
					}
				}
			}
		}

		public void Visit(IILStatement iILStatement)
		{
			if (iILStatement == null)
			{
				_bCorrect = false;
				return;
			}
			Process(iILStatement);
			if (_bCorrect)	// a subclass does not deny - process the operand as well
			{
				// A null operand on an IL line reaches Visit(IOperand) and sets the verdict to
				// false.
				this.Visit(iILStatement.Operand);
			}
		}

		public void Visit(IOperand iop)
		{
			if (iop == null)
			{
				_bCorrect = false;
				return;
			}
			Process(iop);
		}
		#endregion

		#region implement IBoxTreeVisitor

		public void Visit(IBoxTreeTerminator ibtt)
		{
			if (ibtt == null)
			{
				_bCorrect = false;
				return;
			}
			Process(ibtt);
		}

		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (ibtdm == null)
			{
				_bCorrect = false;
				return;
			}
			Process(ibtdm);
			if (_bCorrect)	// a subclass does not deny - process the input as well
			{
				// A demux without an input is accepted; only the demux itself is checked.
				if (ibtdm.Input != null)
					ibtdm.Input.Visit(this);
			}
		}

		public void VisitMux(IBoxTreeMux ibtm)
		{
			if (ibtm == null)
			{
				_bCorrect = false;
				return;
			}
			Process(ibtm);
			if (_bCorrect && ibtm.Merger != null)	// a subclass does not deny - process the inputs of the merger as well
			{
				foreach (IBoxTree ibt in ibtm.Merger.InputItemList)
					ibt.Visit(this);
			}
		}

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (ibto == null)
			{
				_bCorrect = false;
				return;
			}
			Process(ibto);
			if (_bCorrect)	// a subclass does not deny - process the operand as well
			{
				this.Visit(ibto.Operand);
			}
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (ibtb == null)
			{
				_bCorrect = false;
				return;
			}
			Process(ibtb);
			if (!_bCorrect)	// a subclass denies - nothing to do any more
				return;
			// a subclass does not deny - process the inputs, outputs and instance
			foreach (IBoxTree ibt in ibtb.InputItemList)
			{
				// A null input slot makes the whole box incorrect and stops the walk before the
				// outputs and the instance are checked.
				if (ibt != null)
					ibt.Visit(this);
				else
				{
					_bCorrect = false;
					return;
				}
			}
			foreach (IOperand op in ibtb.Outputs.List)
			{
				// Unlike inputs, null outputs are skipped without affecting the result.
				if (op != null)
					this.Visit(op);
			}
			if (ibtb.Instance != null)
				this.Visit(ibtb.Instance);
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (ibta == null)
			{
				_bCorrect = false;
				return;
			}
			Process(ibta);
			if (!_bCorrect)	// a subclass denies - nothing to do any more
				return;
			// a subclass does not deny - process the l-values and the r-value
			if (ibta.RValue != null)
			{
				ibta.RValue.Visit(this);
				// The checks run in order: r-value first, then each output.
				if (ibta.Outputs.List != null)
				{
					foreach (IOperand op in ibta.Outputs.List)
						this.Visit(op);
				}
			}
			else
			{
				_bCorrect = false;
				return;
			}
		}

		public void Visit(IBoxTreeParallel ibtp)
		{
			if (ibtp == null)
			{
				_bCorrect = false;
				return;
			}
			Process(ibtp);
			if (!_bCorrect)	// a subclass denies - nothing to do any more
				return;
			// a subclass does not deny - process the input and the topmost boxtree of each parallel path
			if (ibtp.Input != null)
				ibtp.Input.Visit(this);
			// A null entry among the parallel paths fails the check and skips the remaining paths.
			foreach (IBoxTree ibt in ibtp.Trees)
			{
				if (ibt != null)
					ibt.Visit(this);
				else
				{
					_bCorrect = false;
					return;
				}
			}
		}
		#endregion

		#region virtual methods for specific item checkers

		/// <summary>
		/// Inheriting class does a specific check of the impl, optionally sets _bCorrect to false, and decides whether to process the contained networks.
		/// </summary>
		/// <remarks>
		/// Note that an impl will never be null.
		/// </remarks>
		/// <param name="impl">The impl object to check.</param>
		protected virtual void Process(INWLImplementationObject impl)
		{}


		/// <summary>
		/// Inheriting class does a specific check of the network, optionally sets _bCorrect to false, and decides whether to process the contained boxtrees.
		/// </summary>
		/// <remarks>
		/// Note that a network will never be null.
		/// </remarks>
		/// <param name="inw">The network object to check.</param>
		protected virtual void Process(INetwork inw)
		{}

		/// <summary>
		/// Inheriting class does a specific check of the boxtree terminator, optionally sets _bCorrect to false, and decides whether to process the operand.
		/// </summary>
		/// <remarks>
		/// Note that an ibtt will never be null.
		/// </remarks>
		/// <param name="ibtt">The boxtree terminator to check.</param>
		protected virtual void Process(IBoxTreeTerminator ibtt)
		{}


		/// <summary>
		/// Inheriting class does a specific check of the boxtree demux, optionally sets _bCorrect to false, and decides whether to process the input.
		/// </summary>
		/// <remarks>
		/// Note that an ibtdm will never be null.
		/// </remarks>
		/// <param name="ibtdm">The boxtree demux to check.</param>
		protected virtual void Process(IBoxTreeDemux ibtdm)
		{}


		/// <summary>
		/// Inheriting class does a specific check of the boxtree mux, optionally sets _bCorrect to false, and decides whether to process the inputs.
		/// </summary>
		/// <remarks>
		/// Note that an ibtm will never be null.
		/// </remarks>
		/// <param name="ibtm">The boxtree mux to check.</param>
		protected virtual void Process(IBoxTreeMux ibtm)
		{}


		/// <summary>
		/// Inheriting class does a specific check of the boxtree operand, optionally sets _bCorrect to false, and decides whether to process the operand.
		/// </summary>
		/// <remarks>
		/// Note that an ibto will never be null.
		/// </remarks>
		/// <param name="ibto">The boxtree operand to check.</param>
		protected virtual void Process(IBoxTreeOperand ibto)
		{}


		/// <summary>
		/// Inheriting class does a specific check of the boxtree box, optionally sets _bCorrect to false, and decides whether to process the inputs, outputs and instance.
		/// </summary>
		/// <remarks>
		/// Note that an ibtb will never be null.
		/// </remarks>
		/// <param name="ibtb">The boxtree box to check.</param>
		protected virtual void Process(IBoxTreeBox ibtb)
		{}


		/// <summary>
		/// Inheriting class does a specific check of the boxtree assignment, optionally sets _bCorrect to false, and decides whether to process the l-values and the r-value.
		/// </summary>
		/// <remarks>
		/// Note that an ibta will never be null.
		/// </remarks>
		/// <param name="ibta">The boxtree assignment to check.</param>
		protected virtual void Process(IBoxTreeAssign ibta)
		{}


		/// <summary>
		/// Inheriting class does a specific check of the IL statement, optionally sets _bCorrect to false, and decides whether to process the operand.
		/// </summary>
		/// <remarks>
		/// Note that an iILStatement will never be null.
		/// </remarks>
		/// <param name="iILStatement">The IL statement to check.</param>
		protected virtual void Process(IILStatement iILStatement)
		{}


		/// <summary>
		/// Inheriting class does a specific check of the operand, optionally sets _bCorrect to false.
		/// </summary>
		/// <remarks>
		/// Note that an iop will never be null.
		/// </remarks>
		/// <param name="iop">The operand to check.</param>
		protected virtual void Process(IOperand iop)
		{}

		/// <summary>
		/// Inheriting class does a specific check of the parallel, optionally sets _bCorrect to false, and decides whether to process the input and the path toplevels.
		/// </summary>
		/// <remarks>
		/// Note that an ibtp will never be null.
		/// </remarks>
		/// <param name="ibtp">The boxtree parallel to check.</param>
		protected virtual void Process(IBoxTreeParallel ibtp)
		{}
		#endregion
	}
}
