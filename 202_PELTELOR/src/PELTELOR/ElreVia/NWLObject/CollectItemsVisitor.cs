/*
 * Gathers the visited items that satisfy a predicate. The base visitor calls one DoAction override
 * for each kind of item, and each override hands the item to CheckPredicate. CheckPredicate
 * appends matching items to a list in visit order, and that list is read through Result.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	class CollectItemsVisitor : AbstractNWLItemVisitor
	{
		private LList<INWLItem> _result = new LList<INWLItem>();
		private Predicate<INWLItem> _predicate;
 
		/// <summary>
		/// The live list is returned, so items collected by later visits also appear through an
		/// earlier reference.
		/// </summary>
		internal IEnumerable<INWLItem> Result
		{
			get
			{
				return _result;
			}
		}

		/// <summary>
		/// The predicate is required, and null throws ArgumentNullException.
		/// </summary>
		internal CollectItemsVisitor( Predicate<INWLItem> predicate )
		{
			if( predicate == null )
				throw new ArgumentNullException( "predicate" );
			_predicate = predicate;
		}

		#region AbstractNWLItemVisitor members

		protected override void DoAction( IBoxTreeAssign ibta )
		{
			CheckPredicate( ibta );
		}
		
		protected override void DoAction( IBoxTreeBox ibtb )
		{
			CheckPredicate( ibtb );
			// The box's instance operand is tested as well, so it can appear in the result right
			// after its box.
			DoAction( ibtb.Instance );
		}

		protected override void DoAction( IBoxTreeDemux ibtdm )
		{
			CheckPredicate( ibtdm );
		}

		protected override void DoAction( IBoxTreeMux ibtm ) 
		{
			CheckPredicate( ibtm );
		}

		protected override void DoAction( IBoxTreeOperand ibto )
		{
			CheckPredicate( ibto );
		}

		protected override void DoAction( IBoxTreeParallel ibtp )
		{
			CheckPredicate( ibtp );
		}
		
		protected override void DoAction( IBoxTreeTerminator ibtt ) 
		{
			CheckPredicate( ibtt );
		}

		protected override void DoAction( IILStatement iILStatement ) 
		{
			CheckPredicate( iILStatement );
		}

		protected override void DoAction( INetwork inw )
		{
			CheckPredicate( inw );
		}

		protected override void DoAction( IOperand iop )
		{
			CheckPredicate( iop );
		}

		#endregion

		/// <summary>
		/// Nothing is filtered out twice, so an item that is visited again is added again.
		/// </summary>
		private void CheckPredicate( INWLItem item )
		{
			if( _predicate( item ) )
				_result.Add( item );		  
		}
	}
}
