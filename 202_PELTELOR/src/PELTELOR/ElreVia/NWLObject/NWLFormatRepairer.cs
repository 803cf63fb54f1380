/*
 * A visitor that walks every network of an NWL implementation and moves or clears modifier flags
 * according to the RepairerParams bits. Before each network tree it sets _bTopLevelElement, and
 * the first node visited clears it, so every node type can tell whether it is the root of a tree.
 * For a transition, it wraps the box of the last single-item network in an assignment to the
 * object name. Items whose Flags are marked Fixed keep their flags unchanged.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	internal class NWLFormatRepairer : INWLItemVisitor2, INWLItemVisitor, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor, IBoxTreeVisitor4
	{
		private bool _bTopLevelElement = false;
		private bool _bTransferFromRValueToAssignment = false;
		private bool _bTransferFromInputToBoxInput = false;
		private bool _bClearTopLevelAssignmentModifier = false;
		private bool _bAddTransitionAssignment = false;
		private TypeProvider _typeProvider = null;
		private NWLDisplayMode _dm;
		private bool _bLastNetwork = false;
		protected string ObjectName { get; }
		protected bool IsTransition { get; }

		public NWLFormatRepairer(RepairerParams parameters, int nProjectHandle, Guid objGuid, NWLDisplayMode dm, IObject owner)
		{
			// Bit 1 moves flags from an assignment's right side onto the assignment, bit 2 moves
			// them from box inputs onto box input slots, and bit 4 adds the transition assignment.
			_bTransferFromRValueToAssignment = ((int)parameters & 1) > 0;
			_bClearTopLevelAssignmentModifier = ((int)parameters & 3) > 0;
			_bTransferFromInputToBoxInput = ((int)parameters & 2) > 0;
			_bAddTransitionAssignment = ((int)parameters & 4) > 0;

			_typeProvider = new TypeProvider();
			_typeProvider.Initialize(nProjectHandle, objGuid);

			_dm = dm;

			// With no owner, ObjectName stays null and IsTransition false, so no transition
			// assignment is added.
			if (owner != null)
			{
				AdIdentifyObject.GetObjectType(owner, out string objectName, out bool isTransition, out _, out _, out _);
				ObjectName = objectName;
				IsTransition = isTransition;
			}
		}

		public void Visit(INWLImplementationObject impl)
		{
			if (impl == null)
			{
				throw new ArgumentNullException("impl");
			}

			// Scans backwards for the last network that is not commented out and has at most one
			// item. It is picked only if its first tree is a box; otherwise the scan stops with no
			// candidate. Example: of networks 0 to 3, network 3 is commented out and network 2
			// holds one box, so the value becomes 2.
			int nNetworkLastChance = -1;
			if (IsTransition && _bAddTransitionAssignment)
			{
				for (int i = impl.NetworkList.Length - 1; i >= 0; --i)
				{
					INetwork n = impl.GetNetwork(i);
					if (!n.OutCommented && n.NetworkItemCount <= 1)
					{
						if (!(n.GetTree(0) is IBoxTreeBox))
						{
							break;		// something we won't repair
						}

						nNetworkLastChance = i;		// candidate found => remember it
						break;
					}
				}
			}

			for (int n = 0; n < impl.NetworkList.Length; ++n)
			{
				INetwork net = impl.GetNetwork(n);
				if (nNetworkLastChance == n)
				{
					_bLastNetwork = true;
				}
				(net as INetwork4).Accept(this);
				// Reset after each network so that only the chosen network is wrapped.
				_bLastNetwork = false;
			}
		}

		public void Visit(INetwork inw)
		{
			if (inw == null)
			{
				throw new ArgumentNullException("inw");
			}

			// Networks in IL mode are skipped.
			if (inw is INetworkWithIL netWithIl && netWithIl.ILActive)
			{
				return;
			}

			for (int i = 0; i < inw.NetworkItemCount; ++i)
			{
				// Set again for every tree, so each tree's root counts as top level.
				_bTopLevelElement = true;
				IBoxTree ibt = inw.GetTree(i);
				if (ibt != null)
				{
					if (_bLastNetwork)
					{
						IBoxTreeBox box = ibt as IBoxTreeBox;
						// The box is wrapped in an assignment to the object name; the new
						// assignment is visited in place of the original tree, so the box inside
						// it is the one repaired.
						if (Common.GetBoxMainOutputIndex(box) != null)
						{
							BoxTreeAssign decoratedRValue = new BoxTreeAssign();
							Operand op = new Operand();
							op.OperandExpr = ObjectName;
							decoratedRValue.Outputs.AppendOutputItem(op);
							decoratedRValue.RValue = box;
							inw.SetTree(0, decoratedRValue);
							ibt = inw.GetTree(0);
						}
					}
					ibt.Visit(this);
				}
			}
		}

		public void Visit(IILStatement iILStatement)
		{
			if (iILStatement == null)
			{
				throw new ArgumentNullException("iILStatement");
			}
		}

		public void Visit(IOperand iop)
		{
			if (iop == null)
			{
				throw new ArgumentNullException("iop");
			}

			if (_bTopLevelElement)
			{
				Debug.Assert(false, "No transfer is possible => Error should not have been classified as guessable");
			}

			// Cleared so that nested nodes are not treated as the root.
			_bTopLevelElement = false;
		}

		public void Visit(IBoxTreeParallel ibtp)
		{
			if (ibtp == null)
			{
				throw new ArgumentNullException("ibtp");
			}

			if (_bTopLevelElement)
			{
				Debug.Assert(false, "No transfer is possible => Error should not have been classified as guessable");
			}

			_bTopLevelElement = false;

			if (ibtp.Input != null)
			{
				ibtp.Input.Visit(this);
			}

			IBoxTree[] trees = ibtp.Trees;
			foreach (IBoxTree t in trees)
			{
				t.Visit(this);
			}
		}

		public void Visit(IBoxTreeTerminator ibtt)
		{
			if (ibtt == null)
			{
				throw new ArgumentNullException("ibtt");
			}

			if (_bTopLevelElement)
			{
				Debug.Assert(false, "No transfer is possible => Error should not have been classified as guessable");
			}

			_bTopLevelElement = false;
		}

		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (ibtdm == null)
			{
				throw new ArgumentNullException("ibtdm");
			}

			_bTopLevelElement = false;
			if (ibtdm.Input != null)
			{
				ibtdm.Input.Visit(this);
			}
		}

		public void VisitMux(IBoxTreeMux ibtm)
		{
			if (ibtm == null)
			{
				throw new ArgumentNullException("ibtm");
			}
		}

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (ibto == null)
			{
				throw new ArgumentNullException("ibto");
			}

			if (_bTopLevelElement)
			{
				Debug.Assert(false, "No transfer is possible => Error should not have been classified as guessable");
			}
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (ibtb == null)
			{
				throw new ArgumentNullException("ibtb");
			}

			if (_bTopLevelElement)
			{
				Debug.Assert(false, "No transfer is possible => Error should not have been classified as guessable");
			}

			_bTopLevelElement = false;

			// Only an unwired box has its input flags moved onto its input slots.
			bool bWired = _typeProvider.Wired(ibtb, _dm, TypeHandlingMode.Adorned, true, null);
			if (_bTransferFromInputToBoxInput && ibtb is IBoxTreeBox6 box)
			{
				for (int i = 0; i < ibtb.InputItemList.Length; ++i)
				{
					IBoxTree input = ibtb.InputItemList[i];
					if (!bWired)
					{
						// Pure-ladder operand inputs and inputs already marked Fixed keep their
						// flags. Any other input has its flags copied onto slot i and is then
						// reset.
						bool bPureLadder = (input is IBoxTreeOperand operand && _typeProvider.IsPureLadder(operand, _dm, TypeHandlingMode.Adorned, true, null));
						if (!bPureLadder)
						{
							if (!(input.Flags as Flags).Fixed)
							{
								IFlags2 inputFlags = new Flags();
								inputFlags.CopyFrom(input.Flags as IFlags2);
								box.SetInputFlag(i, inputFlags);
								(input.Flags as IFlags2).CopyFrom(new Flags());
							}
						}
					}

					// Each input is visited after its flags have been handled, so nested boxes and
					// assignments get repaired too.
					ibtb.InputItemList[i].Visit(this);
				}
			}
			else
			{
				foreach (IBoxTree input in ibtb.InputItemList)
				{
					input.Visit(this);
				}
			}
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (ibta == null)
			{
				throw new ArgumentNullException("ibta");
			}

			// Read before clearing, because only the root assignment of a tree may lose its
			// modifier.
			bool bLhs = _bTopLevelElement;
			_bTopLevelElement = false;

			// The clearing runs before the transfer below, so flags moved in from the right side
			// are not cleared again.
			if (_bClearTopLevelAssignmentModifier && bLhs)
			{
				if (!(ibta.Flags as Flags).Fixed)
				{
					(ibta.Flags as IFlags2).CopyFrom(new Flags());
				}
			}

			if (_bTransferFromRValueToAssignment)
			{
				// Operand right sides and Fixed right sides keep their flags. Otherwise the right
				// side's flags replace the assignment's flags and the right side's own flags are
				// reset.
				if (ibta.RValue != null && !(ibta.RValue is IBoxTreeOperand) && (!(ibta.RValue.Flags as Flags).Fixed))
				{
					(ibta.Flags as IFlags2).CopyFrom(ibta.RValue.Flags as IFlags2);
					(ibta.RValue.Flags as IFlags2).CopyFrom(new Flags());
				}
			}

			if (ibta.RValue != null)
			{
				ibta.RValue.Visit(this);
			}
		}
	}
}
