/*
 * Stores a mux node of a box tree: a numeric variable id plus a link to the box that merges it and
 * the input slot of that box. The merger and slot are set together through SetInputTree and read
 * back through Merger and InputIndex. Visit passes the node to VisitMux of a visitor that also
 * implements IBoxTreeVisitor2, and ClearID runs an id-clearing visitor over the node.
 */
using System;
using System.Xml.XPath;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	#region BoxTreeMuxSerialOutput
	[TypeGuid( "{B8388F1E-AD41-4a8e-B259-44C35321E2E5}" )]
	[StorageVersion("3.4.1.0")]
	class BoxTreeMux : AbstractNWLItem, IBoxTreeMux
	{
		[DefaultSerialization( "VarId" )]
		[StorageVersion("3.4.1.0")]
		[DefaultDuplication( DuplicationMethod.Shallow )]
		private int _varId = 0;

		[DefaultSerialization( "InputIndex" )]
		[StorageVersion("3.4.1.0")]
		[DefaultDuplication( DuplicationMethod.Shallow )]
		private int _iInputIndex = 0;

		/// <summary>
		/// The merger box is duplicated deep, while the two integer fields are copied shallow.
		/// </summary>
		[DefaultSerialization( "Merger" )]
		[StorageVersion("3.4.1.0")]
		[DefaultDuplication( DuplicationMethod.Deep )]
		private IBoxTreeBox _ibtbMerger = null;
		
		#region Свойства VarId, Merger, InputIndex, Flags

		public int VarId
		{
			get
			{
				return _varId;
			}
			set
			{
				_varId = value;
			}
		}

		public IBoxTreeBox Merger
		{
			get
			{
				return _ibtbMerger;
			}
		}

		public int InputIndex
		{
			get
			{
				return _iInputIndex;
			}
		}

		/// <summary>
		/// A fresh Flags object is built on every read, so flag changes made through this property
		/// are not stored on the node.
		/// </summary>
		public IFlags Flags
		{
			get
			{
                return new Flags();
			}
		}
		
		#endregion

		#region Visit, IsOperand, SetInputTree, ClearID

		public void Visit(IBoxTreeVisitor ibtv)
		{
			((IBoxTreeVisitor2)((ibtv is IBoxTreeVisitor2) ? ibtv : null)).VisitMux ( this );
		}

		public bool IsOperand()
		{
			return false;
		}

		public void ClearID()
		{
			this.Visit( new NWLItemVisitor ( new NWLItemIdClearer() ) );
		}

		/// <summary>
		/// A null tree or an index of -1 clears the link, leaving Merger null and InputIndex -1.
		/// Any tree that is not a box throws ArgumentException. For example, SetInputTree(2, box)
		/// gives Merger = box and InputIndex = 2.
		/// </summary>
		public void SetInputTree( int iIndex, IBoxTree ibtTree ) 
		{
			if ( ibtTree == null || iIndex == -1 )
			{
				_ibtbMerger = null;
				_iInputIndex = -1;
				return;
			}

			if ( !(ibtTree is IBoxTreeBox) )
				throw new ArgumentException("ibtTree");

			_ibtbMerger = ibtTree as IBoxTreeBox;
			_iInputIndex = iIndex;
		}
		#endregion
	}	
	#endregion
}
