/*
 * Holds an ordered list of subtrees that sit side by side, an optional input tree and an operation
 * mode. Subtrees are read through Trees or GetTree, and are changed through Set, Append, Insert,
 * Remove and RemoveAll. Visit dispatches to IBoxTreeVisitor4, and ClearID runs an id-clearing
 * visitor over the node.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	#region BoxTreeParallel
	[TypeGuid( "{827B9EC2-2032-40DA-9F4E-7670CA2D55A8}" )]
	[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
	[DebuggerDisplay("BoxTreeParallel. Mode = {_mode}, TreesCount = {_ibtTrees.Count}, Id = {_id}")]
	public class BoxTreeParallel : AbstractNWLItem, IBoxTreeParallel
	{
		#region Поля
		/// <summary>
		/// The subtrees and the input are duplicated deep, and the mode is copied shallow.
		/// </summary>
		[DefaultSerialization( "Trees" )]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication( DuplicationMethod.Deep )]
		private PELTELOR.ElreVia.Utilities.LList<IBoxTree> _ibtTrees = new PELTELOR.ElreVia.Utilities.LList<IBoxTree>();

		[DefaultSerialization( "Input" )]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication( DuplicationMethod.Deep )]
		private IBoxTree _ibtInput;

		[DefaultSerialization( "Mode" )]
		[StorageVersion("3.4.5.0-3.4.999.999;3.5.2.0")]
		[DefaultDuplication( DuplicationMethod.Shallow )]
		private OperationMode _mode;
		
		#endregion
		#region IBoxTreeParallel members

		public IBoxTree[] Trees
		{
			get
			{
				return _ibtTrees.ToArray();
			}
		}

		public OperationMode Mode
		{
			get
			{
				return _mode;
			}
			set
			{
				_mode = value;
			}
		}

		public IBoxTree Input
		{
			get
			{
				return _ibtInput;
			}
		}

		/// <summary>
		/// A fresh Flags object is built on every read, so flag changes are not kept on this node.
		/// </summary>
		public IFlags Flags
		{
			get
			{
				return new Flags();
			}
		}
		
		/// <summary>
		/// An index equal to or above Count throws ArgumentOutOfRangeException. With two trees,
		/// GetTree(2) throws and GetTree(1) returns the last tree.
		/// </summary>
		public IBoxTree GetTree( int i )
		{
			if (i >= _ibtTrees.Count)
				throw new ArgumentOutOfRangeException("i");

			return _ibtTrees[i];
		}

		public void Set( int i, IBoxTree ibt )
		{
			if (i >= _ibtTrees.Count)
				throw new ArgumentOutOfRangeException("i");

			_ibtTrees[i] = ibt;
		}

		public void Append( IBoxTree ibt )
		{
			_ibtTrees.Add( ibt );
		}

		/// <summary>
		/// Position Count is rejected here, so a tree is added at the end with Append rather than
		/// Insert.
		/// </summary>
		public void Insert( int i, IBoxTree ibt )
		{
			if (i >= _ibtTrees.Count)
				throw new ArgumentOutOfRangeException("i");
			_ibtTrees.Insert( i, ibt );
		}

		public void Remove( int i )
		{
			if (i >= _ibtTrees.Count)
				throw new ArgumentOutOfRangeException("i");
			_ibtTrees.RemoveAt( i );
		}

		public void RemoveAll()
		{
			_ibtTrees.Clear();
		}
		#endregion
		#region IBoxTree members

		public void Visit( IBoxTreeVisitor ibtv )
		{
			((IBoxTreeVisitor4)((ibtv is IBoxTreeVisitor4) ? ibtv : null)).Visit( this );
		}

		public bool IsOperand()
		{
			return false;
		}

		public void ClearID()
		{
			this.Visit( new NWLItemVisitor ( new NWLItemIdClearer() ) );
		}
		#endregion

		/// <summary>
		/// The index is ignored, and each call replaces the single input tree.
		/// </summary>
		public void SetInputTree( int iIndex, IBoxTree ibtTree )
		{
			_ibtInput = ibtTree;
		}
	}
	#endregion
}
