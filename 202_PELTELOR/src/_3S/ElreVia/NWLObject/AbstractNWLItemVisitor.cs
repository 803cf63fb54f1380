using System;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Implements a visitor, which actually does something with the visited item.
	/// </summary>
	/// <remarks>
	/// This class may be useful for example for the code generation algorithm.
	/// </remarks>
	public abstract class AbstractNWLItemVisitor : INWLItemVisitor2
	{
		/// <summary>
		/// Stop-functionality which can be implemented by subclasses.
		/// </summary>
		protected virtual bool Done
		{
			// Checked only after each network in Visit(INWLImplementationObject), so an override
			// can stop the walk only at network boundaries, not inside one.
			get { return false; }
		}

		/// <summary>
		/// Number of network currently visited.
		/// </summary>
		public int CurrentNetwork { get; private set; }

		#region implement INWLItemVisitor

		public virtual void Visit(INWLImplementationObject impl)
		{
			if (impl == null)
				throw new ArgumentNullException("impl");

			//Do the stuff first, then visit the subitems, as stated in the signature of DoAction
			DoAction(impl);
			for (int i = 0; i < impl.NetworkList.Length; i++)
			{
				// Set before the network is visited, so DoAction overrides for items within that
				// network can read its index.
				this.CurrentNetwork = i;
				INetwork inw = impl.GetNetwork(i);
				(inw as INetwork4).Accept(this);
				if (Done)
					break;
			}
		}

		public virtual void Visit(INetwork inw)
		{
			if (inw == null)
				throw new ArgumentNullException("inw");
			DoAction(inw);

			// An IL network has no boxtrees within its network, which prevents calling the INetwork visit function, 
			// because getting IBoxTree does not work and will crash.
			// Analogous to semantical consistency check visit INetwork only if it is an ST or FBD network.
			INetworkWithIL inwIL = inw as INetworkWithIL;
			if (inwIL != null && inwIL.ILActive)
			{
				// After an IL line was visited, its operand is visited as well (Visit(IILStatement)).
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
						// Split points are visited as operands here, unlike the checker, which
						// ignores them.
						IOperand op = inw.GetSplitPoint(i);
						this.Visit(op);
					}
				}
			}
		}

		public virtual void Visit(IBoxTreeTerminator ibtt)
		{
			if (ibtt == null)
				throw new ArgumentNullException("ibtt");

			//Do the stuff first, then visit the subitems, as stated in the signature of DoAction
			DoAction(ibtt);
		}

		public virtual void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (ibtdm == null)
				throw new ArgumentNullException("ibtdm");

			//Do the stuff first, then visit the subitems, as stated in the signature of DoAction
			DoAction(ibtdm);
			if (ibtdm.Input != null)
				ibtdm.Input.Visit(this);
		}

		public virtual void VisitMux(IBoxTreeMux ibtm)
		{
			if (ibtm == null)
				throw new ArgumentNullException("ibtdm");

			//Do the stuff first, then visit the subitems, as stated in the signature of DoAction
			DoAction(ibtm);
		}

		public virtual void VisitOperand(IBoxTreeOperand ibto)
		{
			// A null operand node is silently ignored here, while most other node kinds throw.
			if (ibto != null)
			{
				DoAction(ibto);

				// operand might provide st 
				IOperand op = ibto.Operand;
				IOperand3 op3 = op as IOperand3;
				// The operand is visited through Accept instead of Visit(IOperand), so an operand
				// that provides ST can route the visitor into that ST.
				op3.Accept(this);
			}
		}

		public virtual void VisitBox(IBoxTreeBox ibtb)
		{
			if (ibtb == null)
				return;

			//Do the stuff first, then visit the subitems, as stated in the signature of DoAction
			DoAction(ibtb);
			// Box outputs go straight to DoAction, before the inputs are visited, so the outputs
			// of a box are handled ahead of the items feeding it.
			foreach (IOperand IInput in ibtb.Outputs.List)
				DoAction(IInput);
			foreach (IBoxTree IInput in ibtb.InputItemList)
			{
				if (IInput != null)
					IInput.Visit(this);
			}
		}


		/// <summary>
		/// Post-order: the input and all paths are visited before DoAction runs on the parallel
		/// itself; a null path entry is not guarded and fails when it is visited.
		/// </summary>
		public virtual void Visit(IBoxTreeParallel ibtp)
		{
			if (ibtp == null)
				throw new ArgumentNullException("ibtp");
			if (ibtp.Input != null)
				ibtp.Input.Visit(this);
			foreach (IBoxTree ibt in ibtp.Trees)
				ibt.Visit(this);
			DoAction(ibtp);
		}

		public virtual void VisitAssign(IBoxTreeAssign ibta)
		{
			if (ibta == null)
				throw new ArgumentNullException("ibta");

			//First visit the RValue as the operator should be processed before local variables
			ibta.RValue.Visit(this);
			foreach (IOperand o in ibta.Outputs.List)
				DoAction(o);
			// DoAction for the assignment runs last, after its r-value and outputs.
			DoAction(ibta);
		}

		public virtual void Visit(IILStatement iILStatement)
		{
			if (iILStatement == null)
				throw new ArgumentNullException("iILStatement");
			//Do the stuff first, then visit the subitems, as stated in the signature of DoAction
			DoAction(iILStatement);
		}

		public void Visit(IOperand iop)
		{
			if (iop == null)
				throw new ArgumentNullException("iILStatement");
			//Do the stuff first, then visit the subitems, as stated in the signature of DoAction
			DoAction(iop);
		}
		#endregion


		#region do the stuff for various items
		/// <summary>
		/// Inheriting class does a specific task on the impl object and returns before visiting child objects.
		/// </summary>
		/// <remarks>
		/// Note that an impl will never be null.
		/// </remarks>
		/// <param name="impl">The impl object to process.</param>
		protected virtual void DoAction(INWLImplementationObject impl)
		{ }

		/// <summary>
		/// Inheriting class does a specific task on the network object and returns before visiting child objects.
		/// </summary>
		/// <remarks>
		/// Note that an network will never be null.
		/// </remarks>
		/// <param name="inw">The network object to process.</param>
		protected virtual void DoAction(INetwork inw)
		{ }

		/// <summary>
		/// Inheriting class does a specific task on the terminator object and returns before visiting child objects.
		/// </summary>
		/// <remarks>
		/// Note that an ibtt will never be null.
		/// </remarks>
		/// <param name="ibtt">The IBoxTreeTerminator object to process.</param>
		protected virtual void DoAction(IBoxTreeTerminator ibtt)
		{ }

		/// <summary>
		/// Inheriting class does a specific task on the demux object and returns before visiting child objects.
		/// </summary>
		/// <remarks>
		/// Note that an ibtdm will never be null.
		/// </remarks>
		/// <param name="ibtdm">The IBoxTreeDemux object to process.</param>
		protected virtual void DoAction(IBoxTreeDemux ibtdm)
		{ }

		/// <summary>
		/// Inheriting class does a specific task on the multiplexer object and returns before visiting child objects.
		/// </summary>
		/// <remarks>
		/// Note that an ibtm will never be null.
		/// </remarks>
		/// <param name="ibtm">The IBoxTreeMux object to process.</param>
		protected virtual void DoAction(IBoxTreeMux ibtm)
		{ }

		/// <summary>
		/// Inheriting class does a specific task on the operand object and returns before visiting child objects.
		/// </summary>
		/// <remarks>
		/// Note that an ibto will never be null.
		/// </remarks>
		/// <param name="ibto">The IBoxTreeOperand object to process.</param>
		protected virtual void DoAction(IBoxTreeOperand ibto)
		{ }

		/// <summary>
		/// Inheriting class does a specific task on the box object and returns before visiting child objects.
		/// </summary>
		/// <remarks>
		/// Note that an ibtb will never be null.
		/// </remarks>
		/// <param name="ibtb">The IBoxTreeBox object to process.</param>
		protected virtual void DoAction(IBoxTreeBox ibtb)
		{ }

		/// <summary>
		/// Inheriting class does a specific task on the assign object and returns before visiting child objects.
		/// </summary>
		/// <remarks>
		/// Note that an ibta will never be null.
		/// </remarks>
		/// <param name="ibta">The IBoxTreeAssign object to process.</param>
		protected virtual void DoAction(IBoxTreeAssign ibta)
		{ }

		/// <summary>
		/// Inheriting class does a specific task on the ILStatement object and returns before visiting child objects.
		/// </summary>
		/// <remarks>
		/// Note that an iILStatement will never be null.
		/// </remarks>
		/// <param name="iILStatement">The IILStatement object to process.</param>
		protected virtual void DoAction(IILStatement iILStatement)
		{ }


		/// <summary>
		/// Inheriting class does a specific task on the operand object and returns before visiting child objects.
		/// </summary>
		/// <remarks>
		/// Note that an iop will never be null.
		/// </remarks>
		/// <param name="iop">The IOperand object to process.</param>
		protected virtual void DoAction(IOperand iop)
		{ }

		/// <summary>
		/// Inheriting class does a specific task on the parallel object after its child objects were visited.
		/// </summary>
		/// <remarks>
		/// Note that an ibtp will never be null.
		/// </remarks>
		/// <param name="ibtp">The IBoxTreeParallel object to process.</param>
		protected virtual void DoAction(IBoxTreeParallel ibtp)
		{ }

		#endregion
	}
}
