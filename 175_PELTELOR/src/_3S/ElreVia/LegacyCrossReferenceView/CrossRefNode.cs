using System;
using System.Drawing;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CrossReferenceView;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	/// <summary>
	/// Represents a single cross reference as displayed by the
	/// cross reference view.
	/// </summary>
	internal partial class CrossRefNode : ITreeTableNode, IMessage
	{
		/// <summary>
		/// Creates a new instance of this type.
		/// </summary>
		/// <param name="baseNode">The underlying cross reference node</param>
		/// <param name="SequenceNumber">The sequence number corresponding to this node</param>
		public CrossRefNode(ICrossReferenceNode baseNode, int SequenceNumber)
		{
			this._baseNode = baseNode;
			this._nSequenceNumber = SequenceNumber;
		}

		#region Properties mapped to the BaseNode

		/// <summary>
		/// These properties read through to the base node on every access and cache nothing.
		/// </summary>
		private ISignature _signature
		{
			get { return this._baseNode.Signature; }
		}

		private IMetaObject _metaObject
		{
			get { return this._baseNode.MetaObject; }
		}

		// Reference-Location in Declaration/Implementation
		private string _stLocation
		{
			get { return this._baseNode.Location; }
		}

		private IAccessInfo _accessInfo
		{
			get { return _baseNode.AccessInfo; }
		}

		private IIdentifierInfo _identInfo
		{
			get { return _baseNode.IdentifierInfo; }
		}

		#endregion

		#region Implementation of ITreeTableNode

		/// <summary>
		/// Gets a boolean value indicating whether this node has children.
		/// </summary>
		public bool HasChildren
		{
			get {
				return false; 
			}
		}

		/// <summary>
		/// Gets the number of children of this node.
		/// </summary>
		public int ChildCount
		{
			get
			{
				return 0; 
			}
		}


		/// <summary>
		/// Returns the value for the specified cell.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				// This column returns cell data rather than a string, so the view can show the
				// activation icon. Entries with a message guid show the object name instead of the
				// qualified POU name.
				case CrossRefNode.COLIDX_POU:
					string qualifiedName;
					if (_signature != null && MessageGuid == Guid.Empty)
						qualifiedName = GetQualifiedName();
					else if (_metaObject != null)
						qualifiedName = _metaObject.Name;
					else
						qualifiedName = "???";
					return new CrossRefIconLabelTreeTableViewCellData(this, qualifiedName);
				case CrossRefNode.COLIDX_NAME:
					return this._baseNode.NameText;
				case CrossRefNode.COLIDX_ACCESS:
					return this._baseNode.AccessText;
				case CrossRefNode.COLIDX_TYPE:
					return this._baseNode.TypeText;
				case CrossRefNode.COLIDX_SCOPE:
					return this._baseNode.ScopeTypeText;
				case CrossRefNode.COLIDX_ADDRESS:
					return this._baseNode.AddressText;
				case CrossRefNode.COLIDX_LOCATION:
					return this._stLocation;
				case CrossRefNode.COLIDX_COMMENT:
					// Entries that carry a message guid show no comment.
					if (MessageGuid == Guid.Empty)
						return this._baseNode.CommentText;
					else
						return String.Empty;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public string GetStringValue(int nColumnIndex, bool bUppercase)
		{
			// The POU column must be special-cased because GetValue returns cell data here, not a
			// string. This path always uses the qualified name, whatever the message guid.
			if (nColumnIndex == CrossRefNode.COLIDX_POU)
				return bUppercase ? POUName.ToUpperInvariant() : POUName;

			string stResult = GetValue(nColumnIndex) as string;

			if (bUppercase)
				stResult = stResult.ToUpperInvariant();

			return stResult;
		}

		/// <summary>
		/// Sets the value of the specified cell.<br></br>
		/// Throws an <see cref="InvalidOperationException"/> since this cell is readonly.
		/// </summary>
		/// <exception cref="InvalidOperationException"><b>Always thrown.</b></exception>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This cell is read-only.");
		}

		/// <summary>
		/// Returns -1; this class is not used for arbitrary search operations.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Doesn't do anything; this method should never be called.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// never called, method has no meaning here
		}

		/// <summary>
		/// Returns the child at the specified index. Hence, always throws an <see cref="ArgumentOutOfRangeException"/>.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		/// <summary>
		/// Returns <b>false</b>; all cells are readonly.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Returns <b>null</b>; the <b>CrossRefView</b> does not provide a root node itself.
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return null; }
		}

		#endregion

		/// <summary>
		/// Gets the meta object of referencer.
		/// </summary>
		public IMetaObject MetaObject
		{
			get { return _metaObject; }
		}

		/// <summary>
		/// Gets the position of this
		/// cross reference.
		/// </summary>
		public ISourcePosition SourcePosition
		{
			get { return this._accessInfo != null ? this._accessInfo.Position : null; }
		}

		/// <summary>
		/// Gets or sets whether this node is currently activated.
		/// </summary>
		public bool Activated
		{
			get { return this._bActivated; }
			set {
				this._bActivated = value;
			}
		}

		/// <summary>
		/// Gets the access info of this
		/// cross reference.
		/// </summary>
		public IAccessInfo AccessInfo
		{
			get { return this._accessInfo; }
		}

		/// <summary>
		/// Gets the position of the definition of the
		/// object being referenced.
		/// </summary>
		public ISourcePosition GetDeclarationPosition(out IMetaObjectStub moStub)
		{
            // moStub can be set while the result is null, when the object exists but no variable
            // is known.
            moStub = null;

			if (this._identInfo == null || this._identInfo.Signature == null)
				return null;

			// The signature's library path is matched case-insensitively against project ids.
			// Without a match, the primary project is searched.
			IProject proj = CrossRefNode.GetProjectByLibraryId(this._identInfo.Signature.LibraryPath);
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if (proj != null)
				nProjectHandle = proj.Handle;

			if(APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, this._identInfo.Signature.ObjectGuid))
			{
                moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, this._identInfo.Signature.ObjectGuid);

				if(moStub != null && this._identInfo.Variable != null)
					return this._identInfo.Variable.SourcePosition;
			}
			
			return null;
		}

		private static IProject GetProjectByLibraryId(string stLibraryId)
		{
			foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
			{
				if (String.Compare(proj.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
					return proj;
			} // foreach
			return null;
		}

		/// <summary>
		/// Gets the full qualified name of POU.
		/// </summary>
		public string POUName
		{
			get { return GetQualifiedName(); }
		}

		/// <summary>
		/// Gets qualified name of POU.
		/// </summary>
		/// <returns>qualified name of POU</returns>
		private string GetQualifiedName()
		{
			if (_signature == null)
				return "???";

			// Only function blocks, functions and programs whose parent object still exists get
			// the parent name as prefix. Otherwise the plain original name is returned.
			if (_signature.POUType == Operator.FunctionBlock || _signature.POUType == Operator.Function || _signature.POUType == Operator.Program)
			{
				if (_signature.ParentObjectGuid != Guid.Empty && _accessInfo != null && _accessInfo.Position != null)
				{
					if (APEnvironment.ObjectMgr.ExistsObject(_accessInfo.Position.ProjectHandle, _signature.ParentObjectGuid))
					{
						IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(_accessInfo.Position.ProjectHandle, _signature.ParentObjectGuid);
						string name = parent.Name;
		                string orgName = _signature.OrgName;
				    
						if (_signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
						{
							// Property accessors are shown by property name plus accessor.
							// Example: parent "FB_Motor" with "__getSpeed" gives
							// "FB_Motor.Speed.Get". Transitions get no ".Get" or ".Set" suffix.
							if (orgName.StartsWith("__get"))
							{
								orgName = orgName.Replace("__get", "");
								if (!_signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION)) orgName += ".Get";
							}
							if (orgName.StartsWith("__set"))
							{
								orgName = orgName.Replace("__set", "");
								if (!_signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION)) orgName += ".Set";
							}
						}			
					
						return name + "." + orgName;
					}
				}
			}
			return _signature.OrgName;
		}

		/// <summary>
		/// Returns the location of the reference.
		/// </summary>
		public string Location
		{
			get { return this._stLocation; }
		}
		
		/// <summary>
		/// Retrieves the sequence number corresponding to this node.
		/// </summary>
		public int SequenceNumber
		{
			get { return this._nSequenceNumber; }
		}

		#region Printing functionality

		/// <summary>
		/// Returns the consumed height, or -1 if the row does not fit in outRect. In the -1 case
		/// nothing is drawn, so the caller can print the row on the next page.
		/// </summary>
		public int Print(Graphics g, Rectangle outRect, 
			Font font, Brush brush, Pen pen, LList<int> alColumnWidths)
		{
			int nHeight = 0;
			// The row height is the tallest wrapped cell among the columns with non-zero width.
			for(int i = 0; i < alColumnWidths.Count; i++)
			{
				int nCurrentWidth = alColumnWidths[i];
				if(nCurrentWidth != 0)
				{
					int nCurHeight = g.MeasureString(
						GetStringValue(i, false), font, nCurrentWidth).ToSize().Height;
					if(nCurHeight > nHeight)
						nHeight = nCurHeight;
				}
			}

			String stComment = this._baseNode.CommentText;
			// The comment sits below the cells and is indented by the POU column width. Its
			// height, however, is measured against the full row width.
			Rectangle rectCurComment = new Rectangle(
				(outRect.X + alColumnWidths[CrossRefNode.COLIDX_POU]), (outRect.Y + nHeight),
				(outRect.Width - alColumnWidths[CrossRefNode.COLIDX_POU]), outRect.Height);
			if(stComment != String.Empty)
			{
				int nAdditionalHeight = g.MeasureString(
					String.Concat("(*", stComment, "*)"), font, outRect.Width).ToSize().Height;
				nHeight += nAdditionalHeight;
			}

			// The 12-pixel gap also holds the dotted separator, drawn 6 pixels above the row's
			// end.
			nHeight += 12; // space between 2 rows						
			if(nHeight > outRect.Height)
				return -1; // page full
			
			int nCurrentX = outRect.X;
			for(int i = 0; i < alColumnWidths.Count; i++)
			{
				int nCurrentWidth = alColumnWidths[i];
				if(nCurrentWidth != 0)
				{
					Rectangle rectCell = new Rectangle(nCurrentX, outRect.Y, nCurrentWidth, outRect.Height);

					g.DrawString(GetStringValue(i, false), font, brush, rectCell);

					nCurrentX += nCurrentWidth;
				}
			}

			if(stComment != String.Empty)
				g.DrawString(String.Concat("(*", stComment, "*)"), font, brush, rectCurComment);

			// Print a line under each row => consuming (" headerheight + x") from outRect.Y

			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			g.DrawLine(pen, outRect.X, (outRect.Y + nHeight - 6), 
				(outRect.X + outRect.Width), (outRect.Y + nHeight - 6));
			// Restored because the pen is shared with the painter's solid header line.
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

			return nHeight;
		}

		#endregion

		#region Non-ITreeTableView Members

		/// <summary>
		/// Gets a boolean value indicating whether this referencer
		/// should be presented to the user.
		/// </summary>
		public bool Visible
		{
			get
			{
				return this._baseNode.Visible;
			}
		}

		/// <summary>
		/// Returns true if Reference on IEC address
		/// </summary>
		public bool IsIECAddress()
		{
			// IEC direct addresses begin with "%".
			if(_baseNode.Name.StartsWith("%"))
				return true;
			else
				return false;

		}

		#region implementation of IMessage
		/// <summary>
		/// Returns handle of the project owning the reference.
		/// </summary>
		public int ProjectHandle
		{
			// -1 when the reference has no source position.
			get { return AccessInfo != null && AccessInfo.Position != null ? AccessInfo.Position.ProjectHandle : -1; }
		}

		/// <summary>
		/// Gets external node position guid.
		/// </summary>
		public Guid PositionGuid
		{
			get
			{
				// A message guid takes precedence over the containing object's guid when locating
				// the entry.
				if (MessageGuid != Guid.Empty)
					return MessageGuid;
				else
					return ObjectGuid;
			}
		}

		/// <summary>
		/// Gets message guid of the reference.
		/// </summary>
		public Guid MessageGuid
		{
			get
			{
				// Only IAccessInfo2 carries a message guid. For other access infos the guid stays
				// empty.
				if (_accessInfo != null && _accessInfo is IAccessInfo2)
					return (_accessInfo as IAccessInfo2).MessageGuid;

				return Guid.Empty;
			}
		}

		/// <summary>
		/// Returns guid of the object containing the reference.
		/// </summary>
		public Guid ObjectGuid
		{
			get { return AccessInfo != null && AccessInfo.Position != null ? AccessInfo.Position.ObjectGuid : Guid.Empty; }
		}

		/// <summary>
		/// Returns guid of the application containing the object referencing
		/// the variable.
		/// </summary>
		public Guid ApplicationGuid
		{
			get 
			{
                if (_accessInfo != null && _accessInfo is IAccessInfo2)
                    return (_accessInfo as IAccessInfo2).ApplicationGuid;

                return Guid.Empty;
			}
		}

		/// <summary>
		/// Returns the position of a message in the marked area or object.
		/// </summary>
		public long Position
		{
			get { return AccessInfo != null && AccessInfo.Position != null ? AccessInfo.Position.Position : 0; }
		}

		/// <summary>
		/// Returns the column of a message in the marked area or object.
		/// </summary>
		public short PositionOffset
		{
			get { return AccessInfo != null && AccessInfo.Position != null ? AccessInfo.Position.PositionOffset : (short)0; }
		}

		/// <summary>
		/// Returns the length of the possible reference.
		/// </summary>
		public short Length
		{
			get { return AccessInfo != null && AccessInfo.Position != null ? AccessInfo.Position.Length : (short)0; }
		}

		/// <summary>
		/// Returns a message text.
		/// </summary>
		public string Text
		{
			get { return this._baseNode.Text; }
		}

		/// <summary>
		/// Returns the severity level of the message.
		/// </summary>
		public Severity Severity
		{
			get { return Severity.Text; }
		}

        #endregion

		/// <summary>
		/// Returns the name text of the referenced identifier.
		/// </summary>
		internal string GetNameText()
		{
			return this._baseNode.NameText;
		}

		#region language depended texts
		private static readonly string ACCESS_READ = CrossReferenceView.I18N("Read");
		private static readonly string ACCESS_WRITE = CrossReferenceView.I18N("Write");
		private static readonly string ACCESS_CALL = CrossReferenceView.I18N("Call");
		private static readonly string ACCESS_DECLARATIVE = CrossReferenceView.I18N("Declaration");
		private static readonly string ACCESS_UNKNOWN = CrossReferenceView.I18N("Unknown");
		private static readonly string SCOPE_GLOBAL = CrossReferenceView.I18N("Global");
		private static readonly string SCOPE_LOCAL = CrossReferenceView.I18N("Local");
		#endregion
		#endregion

		#region Private Stuff

		/// <summary>
		/// The rows and the painter index the column width list with these values, so they must
		/// match the model's column order. The painter gives COLIDX_COMMENT zero width and prints
		/// it separately.
		/// </summary>
		public const int COLIDX_POU      = 0;
		public const int COLIDX_NAME     = 1;
		public const int COLIDX_ACCESS   = 2;
		public const int COLIDX_TYPE     = 3;
		public const int COLIDX_SCOPE    = 4;
		public const int COLIDX_ADDRESS  = 5;
		public const int COLIDX_LOCATION = 6;
		public const int COLIDX_COMMENT  = 7;


		// Referenzierung von
		private readonly ICrossReferenceNode _baseNode;

		private readonly int _nSequenceNumber;

		/// <summary>
		/// Set by the view to mark the current hit. It is read at paint time by the POU cell data
		/// to show the icon.
		/// </summary>
		private bool _bActivated;
				
		#endregion
	}
}
