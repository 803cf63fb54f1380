/*
 * Marks the end of a box-tree branch. It holds its own stored flags object and an optional input
 * tree, which is set through SetInputTree. Visit dispatches to IBoxTreeVisitor3, and ClearID runs
 * an id-clearing visitor over the node.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	#region BoxTreeTerminator
	[TypeGuid( "{5F9848D3-568D-4CC5-9E31-8E28E9607FF1}" )]
	[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
	[DebuggerDisplay("BoxTreeTerminator. Id = {_id}")]
	public class BoxTreeTerminator : AbstractNWLItem, IBoxTreeTerminator
	{
		
		[DefaultSerialization( "Flags" )]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication( DuplicationMethod.Deep )]
		private Flags _flags = new Flags();
		
		[DefaultSerialization( "Input" )]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication( DuplicationMethod.Deep )]
		private IBoxTree _ibtInput;

		#region IBoxTreeTerminator members

		public IBoxTree Input
		{
			get
			{
				return _ibtInput;
			}
		}
		#endregion

		#region IBoxTree members

		/// <summary>
		/// Unlike the mux and parallel nodes, this returns the stored object, so flag changes made
		/// through it stay on the node.
		/// </summary>
		public IFlags Flags
		{
			get
			{
				return _flags;
			}
		}

		public bool IsOperand()
		{
			return false;
		}

		public void Visit( IBoxTreeVisitor ibtv )
		{
			((IBoxTreeVisitor3)((ibtv is IBoxTreeVisitor3) ? ibtv : null)).Visit( this );
		}

		public void ClearID()
		{
			this.Visit( new NWLItemVisitor ( new NWLItemIdClearer() ) );
		}
		#endregion

		/// <summary>
		/// The index is ignored, and the tree replaces any earlier input. Passing null leaves the
		/// terminator without an input.
		/// </summary>
		public void SetInputTree( int iIndex, IBoxTree ibtTree )
		{
			_ibtInput = ibtTree;
		}
	}
	#endregion
}
