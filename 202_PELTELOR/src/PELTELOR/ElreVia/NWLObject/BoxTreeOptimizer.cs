/*
 * Folds separate networks into one tree by substituting, for an operand that names an FB output,
 * the tree that computes it. The list of outputs and the network are index-aligned, so a match at
 * position j takes tree j from the network. Then item j is removed from both, so later positions
 * still line up.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Оптимизация: объединяет несколько вычислений в одно, если возможно
	/// </summary>
	public class BoxTreeOptimizer : IBoxTreeVisitor4
	{
		private PELTELOR.ElreVia.Utilities.LList<string> _outputsFB = null;
		private INetwork _inw = null;

		public BoxTreeOptimizer( PELTELOR.ElreVia.Utilities.LList<string> outputsFB, INetwork inw )
		{
			_outputsFB = outputsFB;
			_inw = inw; 
		}

		public void VisitOperand( IBoxTreeOperand ibto ) {}

		public void VisitBox( IBoxTreeBox ibtb )
		{
			//Проверяем, может вход i является выходом функции
			for ( int i = 0; i < ibtb.InputItemList.Length; ++i )
			{
				IBoxTree ibt = ibtb.InputItemList[i];
				IBoxTreeOperand ibto = ibt as IBoxTreeOperand;
				if (ibto != null)
				{
					for ( int j = 0; j < _outputsFB.Count; ++j)
					{
						// Only the operand side is upper-cased, so list entries must already be
						// upper case to match. For example, entry "X" matches operand "x", but
						// entry "x" matches nothing.
						if (_outputsFB[j] != null && _outputsFB[j] == ibto.Operand.OperandExpr.ToUpperInvariant())
						{
							((IBoxTreeBox6)(ibtb is IBoxTreeBox6 ? ibtb : null)).ReplaceInput( i, _inw.GetTree( j ) );
							// The network item and the list entry are removed at the same index so
							// the two stay aligned. The break stops the search for this input
							// after the first match.
							_inw.RemoveNetworkItem( j );
							_outputsFB.RemoveAt( j );
							break;
						}
					}
				}
			}

			//А теперь запускаем VisitBox для всех входящих сабтривов
			for ( int i = 0; i < ibtb.InputItemList.Length; ++i )
			{
				// This runs after substitution, so trees just inserted for operand inputs are
				// scanned as well.
				if (!(ibtb.InputItemList[i] is IBoxTreeOperand))
					ibtb.InputItemList[i].Visit( this );
			}
		}

		public void VisitAssign( IBoxTreeAssign ibta ) 
		{
			//Проверяем, может вход i является выходом функции
			IBoxTree ibt = ibta.RValue;
			IBoxTreeOperand ibto = ibt as IBoxTreeOperand;

			if (ibto != null)
			{
				for ( int j = 0; j < _outputsFB.Count; ++j)
				{
					if (_outputsFB[j] != null && _outputsFB[j] == ibto.Operand.OperandExpr.ToUpperInvariant())
					{
						// The substituted tree is not visited here, because the method returns
						// right after the replacement.
						ibta.RValue = _inw.GetTree( j );
						_inw.RemoveNetworkItem( j );
						_outputsFB.RemoveAt( j );
						return;
					}
				}
			}
			else
				ibta.RValue.Visit( this );
			
		}

		public void VisitDemux( IBoxTreeDemux ibtdm ) 
		{
			// A demux without an input is skipped.
			if( ibtdm.Input != null )
				ibtdm.Input.Visit( this ); 
		}

		public void VisitMux( IBoxTreeMux ibtm ) {}

		public void Visit( IBoxTreeTerminator ibtt ) {}

		public void Visit( IBoxTreeParallel ibtp ) {}
	}
}
