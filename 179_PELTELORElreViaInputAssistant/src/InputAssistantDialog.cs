/*
 * Backs the text search of the input assistant with a flat, two-column tree-table model.
 * TextSearchCategorieNodes takes a snapshot of one category's items and wraps each in a childless
 * TextSearchItemNode. TextSearchItemModel builds these snapshots once, on the first non-empty
 * search, and reuses them afterwards. Each Find lowercases the search text and matches it against
 * item names, optionally prefixed with a namespace. Prefix matches are listed before substring
 * matches, each ordered by key, and the result becomes the model's root nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.LogicalDeviceView;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// A leaf row pairing an item with the category that produced it. The category is kept so that
	/// Find can filter by category.
	/// </summary>
	internal class TextSearchItemNode : ITreeTableNode
	{
		private const int COLUMNINDEX_NAME = 0;
		private const int COLUMNINDEX_TYPE = 1;

		private IInputAssistantItem _item;
		private IInputAssistantCategory _category;

		public TextSearchItemNode(IInputAssistantItem item, IInputAssistantCategory category)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (category == null)
				throw new ArgumentNullException("category");
			_item = item;
			_category = category;
		}

		public IInputAssistantItem Item { get { return _item; } }
		public IInputAssistantCategory Category { get { return _category; } }
		#region ITreeTableNode Members

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		/// <summary>
		/// Column 0 returns the item object itself for the name renderer. Column 1 returns the type
		/// text, with an empty string for a null type. Any other index throws.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLUMNINDEX_NAME:
					return _item;
				case COLUMNINDEX_TYPE:
					if (!string.IsNullOrEmpty(_item.Type))
						return _item.Type;
					return string.Empty;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// Rows are read-only, which matches IsEditable returning false for every column.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException();
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		#endregion

		#region ITreeTableNode Members

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		#endregion

		#region ITreeTableNode Members
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		#endregion

		#region ITreeTableNode Members


		public ITreeTableNode Parent
		{
			get { return null; }
		}

		#endregion
	}

	/// <summary>
	/// Owns the search state. _categoryNodes is null until the first non-empty Find and is cached
	/// from then on.
	/// </summary>
	internal class TextSearchItemModel : VirtualTreeTableModel
	{
		#region fields

		private TreeTableView _view;
		private List<TextSearchCategorieNodes> _categoryNodes;
		private List<IInputAssistantCategory> _categories;
		private InputAssistantScope _assistantScope;
		/// <summary>
		/// Holds the trimmed, lowercased search text. The name renderer reads it through a lambda.
		/// </summary>
		private string _stFindWhat = string.Empty;
		#endregion

		#region ctor

		public TextSearchItemModel(List<IInputAssistantCategory> categories, InputAssistantScope assistantScope, TreeTableView view)
		{
			_categories = categories;
			_assistantScope = assistantScope;
			_view = view;

			string strName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Name");
			// The renderer gets a lambda rather than a string so that it reads the current search
			// text when it draws, not the empty value present at construction.
			base.AddColumn(strName, HorizontalAlignment.Left, new InputAssistantItemRenderer(() => _stFindWhat), TextBoxTreeTableViewEditor.TextBox, false);
			strName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Type");
			base.AddColumn(strName, HorizontalAlignment.Left, new ItalicTextItemRenderer(_view), TextBoxTreeTableViewEditor.TextBox, false);
		}
		#endregion

		public void Initialize()
		{
			// Splits the view's width, less 10 pixels, three to one with integer division. For a
			// width of 410 this gives (400 / 4) * 3 = 300 for Name and 100 for Type.
			_view.Columns[0].Width = (_view.Width - 10) / 4 * 3;
			_view.Columns[1].Width = (_view.Width - 10) / 4;
		}


		/// <summary>
		/// Returns the number of matches. Once 1000 are reached it sets bStopped and returns early,
		/// leaving the root nodes cleared. Blank search text also clears the list and returns 0.
		/// </summary>
		public int Find(string stFindWhat, InputAssistantDialog.TextSearchFilterItem tsfi, out bool bStopped)
		{
			bStopped = false;
			_stFindWhat = stFindWhat.Trim();
			_stFindWhat = _stFindWhat.ToLowerInvariant();

			base.SetRootNodes(null);
			if (_stFindWhat.Length == 0)
				return 0;

			// The item snapshot is taken only here, so later changes to the categories are not
			// seen by this model.
			if (_categoryNodes == null)
				BuildNodeList();
			IInputAssistantCategory category = tsfi.Category;

			// Keyed lists both order the results and drop duplicates: the first node seen for a
			// key is kept.
			SortedList<string, TextSearchItemNode> slistNamespaceMatches = new SortedList<string, TextSearchItemNode>();
			SortedList<string, TextSearchItemNode> slistSubstringMatches = new SortedList<string, TextSearchItemNode>();

			foreach (TextSearchCategorieNodes cat in _categoryNodes)
			{
				TextSearchItemNode[] items = cat.Nodes;
				foreach (TextSearchItemNode item in items)
				{
					// filter
					if (category != null && item.Category != category)
						continue;
	
					IInputAssistantItem item0 = item.Item;
					IPreCompileContext context = null;
					if (item.Item is IInputAssistantItem4)
						context = (item.Item as IInputAssistantItem4).PreCompileContext;

					string stComparisonName = item0.Name.ToLowerInvariant();

					IInputAssistantItem5 item5 = item0 as IInputAssistantItem5;
					if (item5 != null && !string.IsNullOrEmpty(item5.Namespace))
					{
						// With a namespace, matching runs against the qualified name. For example,
						// namespace "Lib" and name "Foo" give "lib.foo", which the text "lib.f"
						// matches as a prefix.
						stComparisonName = item5.Namespace.ToLowerInvariant() + "." + stComparisonName;
					}

					// The key comes from Common.GetKey using the lowercased name and the item's
					// pre-compile context. Items that share a name can therefore still be told
					// apart when their context differs.
					string stKey = Common.GetKey(stComparisonName, context);

					// Non-selectable items are skipped before they are matched, so they never
					// count toward the limit.
					if (!item0.Selectable)
					{
						continue;
					}

					// A prefix match goes to the first list. Otherwise the text is searched for
					// anywhere in the name. For example, "tim" matches "timer" as a prefix and
					// "ton_timer" as a substring.
					if (stComparisonName.StartsWith(_stFindWhat))
					{
						if (!slistNamespaceMatches.Keys.Contains(stKey))
							slistNamespaceMatches.Add(stKey, item);
					}
					else if (stComparisonName.IndexOf(_stFindWhat) >= 0)
					{
						if (!slistSubstringMatches.Keys.Contains(stKey))
							slistSubstringMatches.Add(stKey, item);	
					}

					// The limit is checked after every item, whether or not it matched, and counts
					// both lists together.
					int nCount = slistNamespaceMatches.Count + slistSubstringMatches.Count;
					if (nCount >= 1000)
					{
						bStopped = true;
						return nCount;
					}

				}
			}
				// The result array holds the prefix matches first, then the substring matches
				// appended after them.
				TextSearchItemNode[] nodes = new TextSearchItemNode[slistNamespaceMatches.Count + slistSubstringMatches.Count];

			slistNamespaceMatches.Values.CopyTo(nodes, 0);
			slistSubstringMatches.Values.CopyTo(nodes, slistNamespaceMatches.Count);
				base.SetRootNodes(nodes);
			

			return nodes.Length;
		}

		/// <summary>
		/// Stores the normalized search text, which the name renderer reads. It returns 0 in every
		/// case and does not rebuild the result list.
		/// </summary>
		public int FilterChanged(string stFindWhat, InputAssistantDialog.TextSearchFilterItem tsfi)
		{
			_stFindWhat = stFindWhat.Trim();
			_stFindWhat = _stFindWhat.ToLowerInvariant();

			if (_stFindWhat.Length == 0)
				return 0;

			return 0;
		}

		private void BuildNodeList()
		{
			_categoryNodes = new List<TextSearchCategorieNodes>();
			foreach (IInputAssistantCategory cat in _categories)
			{
				// Built-in categories receive the current scope before their items are requested,
				// since the items are fetched right after.
				if(cat is IBuidInInputAssistantCategory)
						(cat as IBuidInInputAssistantCategory).AssistantScope = _assistantScope;
				TextSearchCategorieNodes catNodes = new TextSearchCategorieNodes(cat, _assistantScope.ProjectHandle, _assistantScope.ObjectGuid);
				if (catNodes.Nodes != null)
					_categoryNodes.Add(catNodes);
			}
			// Categories are sorted by ascending item count. Smaller categories are scanned first
			// and win when keys collide.
			_categoryNodes.Sort(CompareCategoryNodes);
		}

		/// <summary>
		/// Returns a three-way comparison of node counts. Every category reaching this comparer has
		/// non-null Nodes, because BuildNodeList drops the others.
		/// </summary>
		private static int CompareCategoryNodes(TextSearchCategorieNodes tscn1, TextSearchCategorieNodes tscn2)
		{
			int x = tscn1.Nodes.Length;
			int y = tscn2.Nodes.Length;
			if (x == y)
				return 0;
			else if (x > y)
				return 1;
			else
				return -1;
		}
	}

	internal class TextSearchCategorieNodes
	{
		private IInputAssistantCategory _category;
		private TextSearchItemNode[] _nodes;

		/// <summary>
		/// Fetches the category's items once, for the given project handle and object Guid, and
		/// stores them as nodes.
		/// </summary>
		public TextSearchCategorieNodes(IInputAssistantCategory category, int nProjectHandle, Guid objectGuid)
		{
			_category = category;
			// Turns on preprocessed items only for the GetItems call and switches the flag off
			// afterwards, so later users of the category get its normal items.
			if (category is IInputAssistantCategory2)
				(category as IInputAssistantCategory2).SetFlag(CategoryFlags.RequestPreprocessedItems, true);
			IInputAssistantItem[] items = _category.GetItems(false, nProjectHandle, objectGuid);
			// When GetItems returns null, Nodes stays null and BuildNodeList leaves the category
			// out.
			if (items != null)
				_nodes = Array.ConvertAll(items, item => new TextSearchItemNode(item, category));
			if (category is IInputAssistantCategory2)
				(category as IInputAssistantCategory2).SetFlag(CategoryFlags.RequestPreprocessedItems, false);
		}

		public IInputAssistantCategory Categorie { get { return _category; } }
		public TextSearchItemNode[] Nodes { get { return _nodes; } }
	}
}
