/*
 * Supplies the rows of a tree-table that compares a left and a right project. Each node holds the
 * two object GUIDs, a diff state, an accept state and any recorded failures, and GetValue turns
 * these into display records: column 0 shows the left side, column 1 shows four difference icons,
 * and column 2 shows the right side. Object names and icons come from stubs looked up through the
 * object manager in the model's left or right project. Accept and failure changes find their node
 * by a recursive search on the GUID pair, then tell the model through RaiseChanged, passing the
 * parent and the node's index. Each node stores its own index, so any code that reorders children
 * must re-stamp it, as AddChildNode and SwapChildren do.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Microsoft.Win32;

using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Node of the project diff view tree (contains raw data)
	/// </summary>
	internal class ProjectDiffViewNode : ITreeTableNode2
	{
		//
		// Section: Internal methods
		//
		internal ProjectDiffViewNode(
			ProjectDiffViewModel model,
			ProjectDiffViewNode parent,
			Guid leftObjectGuid,
			Guid rightObjectGuid,
			DiffState diffState,
			int nIndexInParent,
			IEnumerable<Exception> failures)
		{
			// The model is required because GetValue and every change notification read it. The
			// parent may be null for a top-level node, and notifications then fall back to the
			// model's Sentinel.
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
			_parent = parent;
			_leftObjectGuid = leftObjectGuid;
			_rightObjectGuid = rightObjectGuid;
			_diffState = diffState;
			_nIndexInParent = nIndexInParent;

			// A null sequence means no failures. Exception does not override equality, so the set
			// drops only repeats of the same instance.
			if (failures != null)
				_failures.UnionWith(failures);
		}

		/// <summary>
		/// Nothing in this class removes failures, so once set this stays true for the node's
		/// lifetime.
		/// </summary>
		internal bool MarkedAsFailure
		{
			get
			{
				return _failures.Count > 0;
			}
		}

		/// <summary>
		/// Prefers the right GUID and falls back to the left. For example, a node with only a left
		/// GUID reports that one, and a node with neither reports Guid.Empty.
		/// </summary>
		internal Guid Id
		{
			get 
			{
				if (_rightObjectGuid != Guid.Empty)
					return _rightObjectGuid;
				
				if (_leftObjectGuid != Guid.Empty)
					return _leftObjectGuid;

				return Guid.Empty;
			}
		}

		/// <summary>
		/// Appends the child and stamps it with its position, replacing the index given to its
		/// constructor. The third child added gets index 2.
		/// </summary>
		internal void AddChildNode(ProjectDiffViewNode childNode)
		{
			if (childNode == null)
				throw new ArgumentNullException("childNode");

			_childNodes.Add(childNode);
			childNode._nIndexInParent = _childNodes.Count - 1;
		}

		/// <summary>
		/// The setter writes the value as given and does not check it against the node's real
		/// position in its parent's list.
		/// </summary>
		internal int IndexInParent
		{
			get { return _nIndexInParent; }
			set { _nIndexInParent = value; }
		}

		internal DiffState DiffState
		{
			get { return _diffState; }
		}

		internal AcceptState AcceptState
		{
			get { return _acceptState; }
			// A change is raised only when the value differs, so assigning the same state twice
			// notifies once.
			set
			{
				if (_acceptState != value)
				{
					_acceptState = value;
					_model.RaiseChanged(new TreeTableModelEventArgs(_parent, _nIndexInParent, this));
				}
			}
		}

		internal Guid LeftObjectGuid
		{
			get { return _leftObjectGuid; }
			set { _leftObjectGuid = value; }
		}

		internal Guid RightObjectGuid
		{
			get { return _rightObjectGuid; }
		}

		//
		// Section: Interface implementation
		//

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return _childNodes.Count; }
		}

		/// <summary>
		/// Indexes the list directly, so an index out of range throws from the list itself.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
            return this._childNodes[nIndex];
	    }

		/// <summary>
		/// Returns the index stored in the node without checking that the node is a child of this
		/// one. Any other ITreeTableNode implementation gets -1.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
            if (node is ProjectDiffViewNode)
            {
                return ((ProjectDiffViewNode)node)._nIndexInParent;
            }

            return -1;
		}
        
        /// <summary>
        /// Objects whose type implements IHasLocalizedDisplayName are loaded in full to read the
        /// localized name. All other objects use the stub's plain Name.
        /// </summary>
        private static string GetObjectName(IMetaObjectStub mos)
        {
            if (typeof(IHasLocalizedDisplayName).IsAssignableFrom(mos.ObjectType))
            {
                return ((IHasLocalizedDisplayName)((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object).LocalizedDisplayName;
            }
            else
            {
                return mos.Name;
            }
        }

        /// <summary>
        /// Returns a ProjectDiffViewNodeObjectData for columns 0 and 2 and a
        /// ProjectDiffViewNodeDiffData for column 1. A failure mark takes precedence over every
        /// diff state.
        /// </summary>
        public object GetValue(int nColumnIndex)
		{
            switch (nColumnIndex)
            {
                case 0:
                    // For a failed node, the left stub is tried first and the right stub only if
                    // the left GUID is invalid. If both lookups throw, the outer catch still
                    // returns the failure row, with black on yellow and an empty name.
                    if (MarkedAsFailure)
                    {
                        try
                        {
                            IMetaObjectStub mos;

                            try
                            {
                                mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_model.LeftProject.ProjectHandle, _leftObjectGuid);
                            }
                            catch (InvalidObjectGuidException)
                            {
                                mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_model.RightProject.ProjectHandle, RightObjectGuid);
                            }

                            Debug.Assert(mos != null);

                            return new ProjectDiffViewNodeObjectData(Common.MarkedAsFailure, GetObjectName(mos), System.Drawing.Color.Black, System.Drawing.Color.Yellow, System.Drawing.FontStyle.Bold);
                        }
                        catch (InvalidObjectGuidException)
                        {
                            return new ProjectDiffViewNodeObjectData(Common.MarkedAsFailure, string.Empty, System.Drawing.Color.Black, System.Drawing.Color.Yellow, System.Drawing.FontStyle.Bold);
                        }     
                    }

                    // Identical objects are shown from the left project in plain black on white.
                    if (Common.IsEqual(_diffState))
                    {
                        IMetaObjectStub mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_model.LeftProject.ProjectHandle, _leftObjectGuid);
                        Debug.Assert(mos != null);
                        return new ProjectDiffViewNodeObjectData(GetImage(mos), GetObjectName(mos), Color.Black, Color.White, FontStyle.Regular);
                    }
                    else if (Common.IsAdded(_diffState))
                    {
                        // An added object is read from the left project. Once it is accepted, the
                        // single-column display still shows its icon and name, while the
                        // two-column display blanks them and keeps only the gold background.
                        IMetaObjectStub mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_model.LeftProject.ProjectHandle, _leftObjectGuid);
                        Debug.Assert(mos != null);
                        if (_model.SingleColumnDisplay && Common.IsContentAccepted(_acceptState))
                        {
                            return new ProjectDiffViewNodeObjectData(GetImage(mos), GetObjectName(mos), Color.Green, Color.Gold, FontStyle.Bold);
                        }
                        else if (Common.IsContentAccepted(_acceptState))
                        {
                            return new ProjectDiffViewNodeObjectData(Common.Empty, string.Empty, Color.Green, Color.Gold, FontStyle.Bold);
                        }
                        else
                        {
                            return new ProjectDiffViewNodeObjectData(GetImage(mos), GetObjectName(mos), Color.Green, Color.LightGray, FontStyle.Bold);
                        }
                    }
                    else if (Common.IsDeleted(_diffState))
                    {
                        // A deleted object is read from the right project. When it is not
                        // accepted, only the single-column display shows it in this column.
                        IMetaObjectStub mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_model.RightProject.ProjectHandle, _rightObjectGuid);
                        Debug.Assert(mos != null);
                        if (Common.IsContentAccepted(_acceptState))
                        {
                            return new ProjectDiffViewNodeObjectData(GetImage(mos), GetObjectName(mos), Color.Blue, Color.Gold, FontStyle.Bold);
                        }
                        else if (_model.SingleColumnDisplay)
                        {
                            return new ProjectDiffViewNodeObjectData(GetImage(mos), GetObjectName(mos), Color.Blue, Color.LightGray, FontStyle.Bold);
                        }
                        else
                        {
                            return new ProjectDiffViewNodeObjectData(Common.Empty, string.Empty, Color.Blue, Color.LightGray, FontStyle.Bold);
                        }
                    }
                    else if (Common.IsAnythingChanged(_diffState))
                    {
                        // The icon always comes from the left stub. The name switches to the right
                        // stub only when RightProjectContentChanged is set and the content is
                        // accepted, so an accepted change shows the right-hand name beside the
                        // left-hand icon.
                        IMetaObjectStub mosOld = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_model.LeftProject.ProjectHandle, _leftObjectGuid);
                        IMetaObjectStub mosNew = mosOld;
                        if (_diffState.HasFlag(DiffState.RightProjectContentChanged) && Common.IsContentAccepted(_acceptState))
                        {
                            mosNew = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_model.RightProject.ProjectHandle, _rightObjectGuid);
                        }
                        Debug.Assert(mosOld != null);
                        FontStyle fontStyle;
                        // Bold marks only content or name differences. A node that differs only in
                        // folder, access rights or properties is drawn in regular style.
                        if (Common.IsContentOrNameDifferent(_diffState))
                        {
                            fontStyle = System.Drawing.FontStyle.Bold;
                        }
                        else
                        {
                            fontStyle = System.Drawing.FontStyle.Regular;
                        }
                        if (Common.IsContentAccepted(_acceptState))
                        {
                            return new ProjectDiffViewNodeObjectData(GetImage(mosOld), GetObjectName(mosNew), Color.Red, Color.Gold, fontStyle);
                        }
                        else
                        {
                            return new ProjectDiffViewNodeObjectData(GetImage(mosOld), GetObjectName(mosNew), Color.Red, Color.LightGray, fontStyle);
                        }
                    }
                    else
                    {
                        // In a release build this reports nothing and the cell value is null.
                        Debug.Fail("Unknown diffstate");
                        return null;
                    }

                case 1:
                    {
                        // Slot 0 holds the failure, content/name or added/deleted mark, slot 1 the
                        // folder, slot 2 the access rights and slot 3 the properties. A slot whose
                        // aspect is unchanged holds Common.Empty, and a changed aspect shows its
                        // accepted image once that aspect is accepted.
                        Image[] images = new Image[4];

                        // The checks run in precedence order. A failed node shows only the failure
                        // mark in slot 0, even if its content also differs.
                        if (MarkedAsFailure)
                        {
                            images[0] = Common.MarkedAsFailure;
                        }
                        else if (Common.IsContentOrNameDifferent(_diffState))
                        {
                            if (Common.IsContentAccepted(_acceptState))
                            {
                                images[0] = Common.AcceptedContents;
                            }
                            else
                            {
                                images[0] = Common.DifferentContent;
                            }
                        }
                        else if (Common.IsAdded(_diffState) && Common.IsContentAccepted(_acceptState))
                        {
                            images[0] = Common.AcceptedDeletion;
                        }
                        else if (Common.IsDeleted(_diffState) && Common.IsContentAccepted(_acceptState))
                        {
                            images[0] = Common.AcceptedAddition;
                        }
                        else
                        {
                            images[0] = Common.Empty;
                        }

                        // Folder, access rights and properties are checked separately, so several
                        // of slots 1 to 3 can be filled at once. For example, a node with both
                        // folder and properties differences, where only the folder is accepted,
                        // gets AcceptedFolder and DifferentProperties.
                        images[1] = Common.IsFolderDifferent(_diffState) ?
                            Common.IsFolderAccepted(_acceptState) ? Common.AcceptedFolder : Common.DifferentFolder :
                            Common.Empty;

                        images[2] = Common.IsAccessRightsDifferent(_diffState) ?
                             Common.IsAccessRightsAccepted(_acceptState) ? Common.AcceptedAccessRights : Common.DifferentAccessRights :
                             Common.Empty;

                        images[3] = Common.IsPropertiesDifferent(_diffState) ?
                            Common.IsPropertiesAccepted(_acceptState) ? Common.AcceptedProperties : Common.DifferentProperties :
                            Common.Empty;

                        return new ProjectDiffViewNodeDiffData(images, _diffState, _acceptState);
                    }

                case 2:
                    // Unlike column 0, only the right stub is tried here. An invalid right GUID
                    // gives a failure row with an empty name.
                    if (MarkedAsFailure)
                    {
                        try
                        {
                            IMetaObjectStub mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_model.RightProject.ProjectHandle, _rightObjectGuid);
                            Debug.Assert(mos != null);

                            return new ProjectDiffViewNodeObjectData(Common.MarkedAsFailure, GetObjectName(mos), System.Drawing.Color.Black, System.Drawing.Color.Yellow, System.Drawing.FontStyle.Bold);
                        }
                        catch (InvalidObjectGuidException)
                        {
                            return new ProjectDiffViewNodeObjectData(Common.MarkedAsFailure, string.Empty, System.Drawing.Color.Black, System.Drawing.Color.Yellow, System.Drawing.FontStyle.Bold);
                        }     
                    }

                    if (Common.IsEqual(_diffState))
					{
						IMetaObjectStub mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_model.RightProject.ProjectHandle, _rightObjectGuid);
						Debug.Assert(mos != null);
						return new ProjectDiffViewNodeObjectData(GetImage(mos), GetObjectName(mos), Color.Black, Color.White, FontStyle.Regular);
					}
					else if (Common.IsAdded(_diffState))
					{
						// An added object has nothing to show on the right, so this column stays
						// blank whatever the accept state.
						return new ProjectDiffViewNodeObjectData(Common.Empty, string.Empty, Color.Green, Color.LightGray, FontStyle.Bold);
					}
					else if (Common.IsDeleted(_diffState))
					{
						IMetaObjectStub mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_model.RightProject.ProjectHandle, _rightObjectGuid);
						Debug.Assert(mos != null);
                        return new ProjectDiffViewNodeObjectData(GetImage(mos), GetObjectName(mos), Color.Blue, Color.LightGray, FontStyle.Bold);
					}
					else if (Common.IsAnythingChanged(_diffState))
					{
						// The right side of a changed object always uses the right stub and a
						// light gray background, because acceptance is shown in column 0 only.
						IMetaObjectStub mos = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_model.RightProject.ProjectHandle, _rightObjectGuid);
						Debug.Assert(mos != null);
						FontStyle fontStyle;
						if (Common.IsContentOrNameDifferent(_diffState))
						{
							fontStyle = System.Drawing.FontStyle.Bold;
						}
						else
						{
							fontStyle = System.Drawing.FontStyle.Regular;
						}
                        return new ProjectDiffViewNodeObjectData(GetImage(mos), GetObjectName(mos), Color.Red, Color.LightGray, fontStyle);
					}
					else
					{
						Debug.Fail("Unknown diffstate");
						return null;
					}

					default:
					// Only columns 0, 1 and 2 exist, and any other index throws.
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get { return _childNodes.Count > 0; }
		}

		/// <summary>
		/// Every column is read-only, which matches SetValue always throwing.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		/// <summary>
		/// After the swap both nodes are re-stamped so that GetIndex still matches list positions.
		/// Swapping an index with itself leaves everything unchanged.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ProjectDiffViewNode tempNode = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = tempNode;
 
			_childNodes[nIndex1]._nIndexInParent = nIndex1;
			_childNodes[nIndex2]._nIndexInParent = nIndex2;
		}

		#endregion

        #region ITreeTableNode2 Members

		/// <summary>
		/// A subtree is dirty as soon as any node in it has an accept state other than None. The
		/// search is depth-first and stops at the first hit.
		/// </summary>
		internal bool IsDirty()
		{
			if (_acceptState != AcceptState.None)
				return true;

			for (int i = 0; i < ChildCount; ++i)
			{
				if (((ProjectDiffViewNode)GetChild(i)).IsDirty()) return true;
			}
			return false;
		}

		/// <summary>
		/// Tries the frame's complex icon, small first and then large, when the frame supports
		/// IFrame2. Otherwise it converts the plain icon from GetIcon into a bitmap.
		/// </summary>
		private static Image GetImage(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null);
			IFrame iBaseFrame = APEnvironment.Engine.Frame;
			if (iBaseFrame != null && iBaseFrame is IFrame2)
			{
				IFrame2 iFrame = iBaseFrame as IFrame2;

				Image imgResult = iFrame.GetComplexIconForObject(mos,false); // try small icon first
				if (imgResult != null)
					return imgResult;

				imgResult = iFrame.GetComplexIconForObject(mos,true); // try big icon
				if (imgResult != null)
					return imgResult;
			}

			// get small icon
			System.Drawing.Icon iconSource = ProjectDiffViewNode.GetIcon(mos);

			if (iconSource != null)
				return System.Drawing.Bitmap.FromHicon(iconSource.Handle);

			return null;
		}

		private static System.Drawing.Icon GetIcon(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null);
			// Falls back from the small icon to the large one, and then to Common.EmptyIcon.
			System.Drawing.Icon iconSource = APEnvironment.Engine.Frame.GetIconForObject(mos, false);
			if (iconSource == null)
				iconSource = APEnvironment.Engine.Frame.GetIconForObject(mos, true);

			if (iconSource == null)
				iconSource = Common.EmptyIcon;

			return iconSource;
		}

        /// <summary>
        /// The same text is returned for every column: one failure message per line, in the set's
        /// enumeration order. A node without failures has no tooltip.
        /// </summary>
        public string GetToolTipText(int nColumnIndex)
        {
            if (_failures.Count > 0)
            {
                return string.Join(Environment.NewLine, _failures.Select(f => f.Message)); 
            }
            else
            {
                return null;
            }
        }

		#endregion

		/// <summary>
		/// Searches this node and then its subtree in pre-order for the first node whose left and
		/// right GUIDs both match. It adds the failures there and returns true, and the search
		/// stops at that match.
		/// </summary>
		internal bool MarkAsFailure(Guid leftObjectGuid, Guid rightObjectGuid, IEnumerable<Exception> failures)
		{
			Debug.Assert(failures != null);

			if ((LeftObjectGuid == leftObjectGuid) && (RightObjectGuid == rightObjectGuid))
			{
				_failures.UnionWith(failures);
				// A top-level node has no parent, so the model's Sentinel is asked for the index
				// instead.
				_model.RaiseChanged(new TreeTableModelEventArgs(_parent, (_parent ?? _model.Sentinel).GetIndex(this), this));
				return true;
			}
			else
			{
				foreach (ProjectDiffViewNode node in _childNodes)
				{
					if (node.MarkAsFailure(leftObjectGuid, rightObjectGuid, failures))
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Only changed nodes without failures take the new state, but the recursion still visits
		/// every child. This means failed or equal nodes deeper in the tree are skipped
		/// individually, not as whole branches.
		/// </summary>
		internal void SetAllAccepted(AcceptState state)
		{
			if (Common.IsAnythingChanged(DiffState) && _failures.Count == 0)
			{
				// The property setter already raises a change when the value differs, and the next
				// line raises one more unconditionally.
				AcceptState = state;
				_model.RaiseChanged(new TreeTableModelEventArgs(_parent, (_parent ?? _model.Sentinel).GetIndex(this), this));
			}

			foreach (ProjectDiffViewNode node in _childNodes)
			{
				node.SetAllAccepted(state);
			}
		}

		/// <summary>
		/// Uses the same GUID-pair search as MarkAsFailure. Unlike SetAllAccepted, it applies the
		/// state without checking the diff state or any failures.
		/// </summary>
		internal bool SetAcceptState(Guid leftObjectGuid, Guid rightObjectGuid, AcceptState state)
		{
			if ((LeftObjectGuid == leftObjectGuid) && (RightObjectGuid == rightObjectGuid))
			{
				AcceptState = state;
				_model.RaiseChanged(new TreeTableModelEventArgs(_parent, (_parent ?? _model.Sentinel).GetIndex(this), this));
				return true;
			}
			else
			{
				foreach (ProjectDiffViewNode node in _childNodes)
				{
					if (node.SetAcceptState(leftObjectGuid, rightObjectGuid, state))
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Equal nodes never block the result, while any non-equal node still at None makes the
		/// whole subtree unaccepted.
		/// </summary>
		internal bool IsEverythingAccepted()
		{
			if (_diffState != DiffState.Equal && _acceptState == AcceptState.None)
				return false;

			for (int i = 0; i < ChildCount; ++i)
			{
				if (!((ProjectDiffViewNode)GetChild(i)).IsEverythingAccepted()) return false;
			}

			return true;
		}

		/// <summary>
		/// Counts accepted nodes whose diff state shares at least one flag with the given mask. For
		/// example, a mask of two flags counts a node that has just one of them, provided it is
		/// accepted.
		/// </summary>
		internal int GetAcceptedDiffStateCount(DiffState state)
		{
			int nCount = 0;
			if ((DiffState & state) != DiffState.Equal && AcceptState != AcceptState.None)
				++nCount;

			for (int i = 0; i < ChildCount; ++i)
			{
				nCount += ((ProjectDiffViewNode)GetChild(i)).GetAcceptedDiffStateCount(state);
			}

			return nCount;
		}
		#region Implementation

		private readonly ProjectDiffViewModel _model;

		/// <summary>
		/// Children are kept in display order, and each child's _nIndexInParent must equal its
		/// position here for GetIndex to be correct.
		/// </summary>
		private LList<ProjectDiffViewNode> _childNodes = new LList<ProjectDiffViewNode>();
		private ProjectDiffViewNode _parent;

		private Guid _leftObjectGuid;
		private Guid _rightObjectGuid;

		/// <summary>
		/// Holds every failure reported for this node. It drives MarkedAsFailure, the failure
		/// styling in GetValue, the exclusion from SetAllAccepted and the tooltip text.
		/// </summary>
		private readonly HashSet<Exception> _failures = new HashSet<Exception>();

		private DiffState _diffState;
		private AcceptState _acceptState;
		private int _nIndexInParent; // count of objects with the same parent that are before this one in the CombinedTree

		#endregion
	}

	/// <summary>
	/// Name-/Image-/Diff-Comperator Conatiner 
	/// </summary>
	internal class ProjectDiffViewNodeObjectData
	{
		/// <summary>
		/// Describes one name cell, either column 0 or column 2: the icon, text, colors and font
		/// style chosen by GetValue.
		/// </summary>
		internal readonly Image Image;
		internal readonly string Name;
		internal readonly Color ForeColor, BackColor;
		internal readonly FontStyle FontStyle;

		internal ProjectDiffViewNodeObjectData(Image image, string stName, Color foreColor, Color backColor, FontStyle fontStyle)
		{
			Image = image;
			Name = stName;
			ForeColor = foreColor;
			BackColor = backColor;
			FontStyle = fontStyle;
		}
	}

	/// <summary>
	/// Diff Data Container
	/// </summary>
	internal class ProjectDiffViewNodeDiffData
	{
		internal readonly Image[] Images;
        internal readonly DiffState DiffState;
		internal readonly AcceptState AcceptState;

		internal ProjectDiffViewNodeDiffData(Image[] images, DiffState diffState, AcceptState acceptState)
		{
			// The constructor copies the array, so later changes to the caller's array do not
			// alter the cell data.
			Images = new Image[images.Length];
			images.CopyTo(Images, 0);
            DiffState = diffState;
			AcceptState = acceptState;
		}
	}
}
