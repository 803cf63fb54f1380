/*
 * Builds the input-assistant tree for choosing frames in a project. A collector supplies one root
 * per start visualization, and each root holds frame nodes, the visualizations each frame can
 * show, and those visualizations' nested frames. GetItems first prunes childless visualization
 * nodes. It then hangs a selectable instance entry under every first-level frame. For roots nested
 * more than two levels deep, it detaches visualizations that hold further frames so they become
 * extra top-level entries. The two fields are shared by the helper methods and rebuilt on every
 * GetItems call. FrameInputAssistantItem computes dotted names from its parent links on each
 * access, so detaching a node changes the names of everything below it.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor
{
	[TypeGuid("{B47A43DA-45E5-4321-ACF0-54F787AAAC83}")]
	public class AvailableFrameElementsWithPathsInProjectInputAssistantCategory : IInputAssistantCategory
	{
		/// <summary>
		/// Frames already registered as targets, keyed by a dotted name; Dictionary.Add throws
		/// ArgumentException if two frames produce the same key.
		/// </summary>
		readonly System.Collections.Generic.Dictionary<string, FrameInputAssistantItem> _dictTopLevelItems = new System.Collections.Generic.Dictionary<string, FrameInputAssistantItem>();
		/// <summary>
		/// Roots returned by GetItems, in insertion order; the Contains checks before each Add keep
		/// every root in the list once.
		/// </summary>
		readonly System.Collections.Generic.List<FrameInputAssistantItem> _TopLevelItems = new System.Collections.Generic.List<FrameInputAssistantItem>();
		#region IInputAssistantCategory Members

		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			FramesCollector collector = new FramesCollector(nProjectHandle, objectGuid);
			FrameInputAssistantItem[] arrItems = collector.CollectItems();
			// Both collections are cleared because the category object is reused across calls;
			// stale keys would make the later Add calls throw.
			_dictTopLevelItems.Clear();
			_TopLevelItems.Clear();
			foreach (FrameInputAssistantItem item in arrItems)
			{
				item.RemoveEmptyVisuNodes();
				CreateInstanceFrameInputAssistantItem(item, true);
			}
			// The second pass starts only after every root's first-level frames are in the
			// dictionary, so nested frames can be looked up against all of them.
			foreach (FrameInputAssistantItem item in arrItems)
			{
				// Example: root R, frame F (level 1), visualization V (level 2), frame G (level 3)
				// gives 3 and is walked. A root holding only frames, their visualizations and "{}"
				// entries gives 2 and is skipped.
				if (item.GetChildLevels() > 2)
				{
					CreateInstanceFrameInputAssistantItem(item, false);
				}
			}
			return 	_TopLevelItems.ToArray();
		}

		/// <summary>
		/// Read from the resource manager when the instance is created; the setter can replace it.
		/// </summary>
		string m_stName = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "FramesProject");
		public string Name
		{
			get
			{
				return m_stName;
			}
			set
			{
				m_stName = value;
			}
		}

		public bool EnableStructuredView
		{
			get { return true; }
		}
		/// <summary>
		/// In the top-level case, each direct frame child of the root is registered under its
		/// QualifiedName, for example "R.F". It also gets a "{}" instance child, whose
		/// QualifiedName resolves to that same "R.F" because "{}" adds no prefix. A root with no
		/// children is never added.
		/// </summary>
		private void CreateInstanceFrameInputAssistantItem(FrameInputAssistantItem item, bool bTopLevel)
		{
			if (bTopLevel)
			{
				foreach (FrameInputAssistantItem child in item.GetItems())
				{
					if (!_TopLevelItems.Contains(item))
					{
						_TopLevelItems.Add(item);
					}
					_dictTopLevelItems.Add(child.QualifiedName, child);
					FrameInputAssistantItem inst = new FrameInputAssistantItem("{}", child, false, true);
					child.AddChildItem(inst);
				}
				return;
			}
			// In the nested case, only frames that still have visualizations under them are
			// walked.
			foreach (FrameInputAssistantItem child in item.GetItems())
			{
				if (child.ChildCount > 0)
				{
					HandleInstanceItemsRecursive(child);
				}
			}
		}

		/// <summary>
		/// item is a frame node. Each visualization child that itself holds frames has those frames
		/// turned into targets, and is then detached from item to stand as its own root.
		/// </summary>
		private void HandleInstanceItemsRecursive(FrameInputAssistantItem item)
		{

			// GetItems returns a copy of the child list, so removing child from item inside this
			// loop does not disturb the enumeration.
			foreach (FrameInputAssistantItem child in item.GetItems()) 
			{
				if (!child.FrameNode && child.ChildCount > 0)
				{
					foreach (FrameInputAssistantItem grandChild in child.GetItems())
					{
						FrameInputAssistantItem top;
						// TopLevelName joins only the immediate parent's name with the item's own,
						// for example "V.G".
						if (_dictTopLevelItems.TryGetValue(grandChild.TopLevelName, out top))
						{
							// The instance is named after the outer frame's full path, for example
							// "R.F", so its QualifiedName becomes "R.F" followed by the path of
							// top.
							FrameInputAssistantItem inst = new FrameInputAssistantItem(item.QualifiedName, top, false, true);
							top.AddChildItem(inst);
						}
						else
						{
							if (!_TopLevelItems.Contains(child))
							{
								_TopLevelItems.Add(child);
							}
							// Keyed by TopLevelName, as the lookup above: the child is still attached
							// here for the first grandchild, so its QualifiedName is the full path.
							_dictTopLevelItems.Add(grandChild.TopLevelName, grandChild);
							FrameInputAssistantItem inst = new FrameInputAssistantItem(item.QualifiedName, grandChild, false, true);
							child.AddChildItem(inst);
						}
						// Recursion runs before child is detached from item, while grandChild's
						// parent link is still intact.
						if (grandChild.ChildCount > 0)
						{
							HandleInstanceItemsRecursive(grandChild);
						}
						// Detaching V from F leaves V reachable only through _TopLevelItems. The
						// removal repeats for each grandchild, and every Remove after the first
						// finds nothing and does nothing.
						item.RemoveChildItem(child);
						child.SetParent(null);
					}
				}
			}
		}
		#endregion
	}
	/// <summary>
	/// A tree node that is a frame, a visualization or a selectable instance. The parent link and
	/// the child list are kept separately: AddChildItem does not set the child's parent, and
	/// SetParent does not touch any list, so callers keep both in step.
	/// </summary>
	public class FrameInputAssistantItem : IInputAssistantItem
	{
		private String _stName;
		private bool _bFrame;
		private bool _bInstance;
		private FrameInputAssistantItem _parent;
		private System.Collections.Generic.List<FrameInputAssistantItem> _children = new System.Collections.Generic.List<FrameInputAssistantItem>();

		public FrameInputAssistantItem(String stName, FrameInputAssistantItem parent, bool bFrame)
		{
			_parent = parent;
			_stName = stName;
			_bFrame = bFrame;
			_bInstance =  false;
		}
		public FrameInputAssistantItem(String stName, FrameInputAssistantItem parent, bool bFrame, bool bInstance)
		{
			_parent = parent;
			_stName = stName;
			_bFrame = bFrame;
			_bInstance = bInstance;
		}

		#region IInputAssistantItem Members
		/// <summary>
		/// Only instance entries can be chosen.
		/// </summary>
		public bool Selectable
		{
			get 
			{
				return _bInstance;
			}
		}

		public bool FrameNode
		{
			get { return _bFrame;	}
		}
		public string HtmlDocumentation
		{
			get { return null; }
		}


		internal void SetParent(FrameInputAssistantItem parent)
		{
			_parent = parent;
		}
		internal void AddChildItem(FrameInputAssistantItem item)
		{
			_children.Add(item);
		}

		internal void RemoveChildItem(FrameInputAssistantItem item)
		{
			_children.Remove(item);
		}

		/// <summary>
		/// Stores the list by reference, so later changes to the passed list show up here.
		/// </summary>
		internal void SetChildItems(System.Collections.Generic.List<FrameInputAssistantItem> items)
		{
			_children = items;
		}

		public IInputAssistantItem[] GetItems()
		{
			return _children.ToArray() ;
		}

		public int ChildCount
		{
			get { return _children.Count; }
		}

		public string Name
		{
			get { return _stName; }
		}

		public string Type
		{
			get { return null; }
		}

		public System.Drawing.Icon Icon
		{
			get 
			{
				if (_bFrame)
				{
					return Icons.FrameIconSmall;
				}
				else
				{
					if (_bInstance)
					{
						return Icons.VarIconSmall;
					}
					else
					{
						return Icons.VisuIconSmall; 
					}
				}
			}
		}

		/// <summary>
		/// For a non-instance node, every ancestor name is prefixed: G under V under F under R
		/// gives "R.F.V.G". For an instance, the parent chain is joined the same way and then its
		/// own name is prefixed unless it is "{}". For example, "R.F" under G, whose parent V has
		/// been detached, gives "R.F.V.G".
		/// </summary>
		public string QualifiedName
		{
			get 
			{
				FrameInputAssistantItem parent = _parent;
				string stRet = string.Empty;
				if (_bInstance)
				{
					int nCount = 0;
					while (parent != null)
					{

						if (nCount == 0)
						{
							stRet = parent._stName;
						}
						else
						{
							stRet = string.Format("{0}.{1}", parent._stName, stRet);
						}
						parent = parent._parent;
						nCount++;
					}
					if (_stName != "{}")
					{
						stRet = string.Format("{0}.{1}", _stName, stRet);
					}
				}
				else
				{
					stRet = _stName;
					while (parent != null)
					{
						stRet = string.Format("{0}.{1}", parent._stName, stRet);
						parent = parent._parent;
					}
				}
				return stRet;
			}
		}
		/// <summary>
		/// Uses only one parent level, never the full chain.
		/// </summary>
		public string TopLevelName
		{
			get
			{
				FrameInputAssistantItem parent = _parent;
				string stRet = _stName;
				if (parent != null)
				{
					stRet = string.Format("{0}.{1}", parent._stName, stRet);
				}
				return stRet;
			}
		}
		#endregion

		#region methods to remove empty frame nodes
		/// <summary>
		/// Works post-order and drops non-frame nodes without children; frame nodes are never
		/// removed. Instance entries also match the predicate, so this has to run before they are
		/// added.
		/// </summary>
		internal void RemoveEmptyVisuNodes()
		{
			foreach (FrameInputAssistantItem child in _children)
			{
				child.RemoveEmptyVisuNodes();
			}
			_children.RemoveAll(delegate(FrameInputAssistantItem current) { return !current.FrameNode && current.ChildCount == 0; });
		}
		#endregion

		#region methods to handle items recursively
		/// <summary>
		/// Counts ancestors; a root returns 0.
		/// </summary>
		internal int GetLevels()
		{
			int nCount = 0;
			FrameInputAssistantItem parent = _parent;
			while (parent != null)
			{
				nCount++;
				parent = parent._parent;
			}
			return nCount;
		}

		/// <summary>
		/// Deepest descendant level minus this node's level; returns 0 when there are no children.
		/// </summary>
		internal int GetChildLevels()
		{
			int nMax = 0;
			foreach (FrameInputAssistantItem child in GetItems())
			{
				GetMaxChildLevel(child, ref nMax);
			}
			return nMax - GetLevels();
		}

		private void GetMaxChildLevel(FrameInputAssistantItem item, ref int nLevel)
		{
			nLevel = Math.Max(item.GetLevels(), nLevel);
			foreach (FrameInputAssistantItem child in item.GetItems())
			{
				GetMaxChildLevel(child, ref nLevel);
			}
		}
		#endregion
	}
}
