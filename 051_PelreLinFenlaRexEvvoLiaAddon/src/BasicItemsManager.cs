/*
 * Assembles toolbox trees for editor views, keyed by a view type ID string. BuildItems returns the
 * general categories for a view. The "ST" entry is seeded at construction. Any other view is built
 * once from the active editors' toolbox items and then served from a cache. BuildPOUItems collects
 * the enabled items whose category text matches the POU text into the one shared POUCategory node,
 * which it refills on each call. CreateFromToolBoxItem and GetActivePOUItems split items by that
 * same category test, so a given item lands in only one of the two trees.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Globalization;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
	public class BasicItemsManager
	{

		/// <summary>
		/// Per-view cache of top-level nodes. A key is added only when its list is non-empty, so a
		/// view that yields nothing is rebuilt on every call.
		/// </summary>
		private readonly Dictionary<string,List<ICalleTiaTreeNodeItem>> EditorsBasicItems = new Dictionary<string, List<ICalleTiaTreeNodeItem>>();

		public BasicItemsManager()
		{
			// Because POUCategory exists from construction, BuildPOUItems normally clears and
			// refills this node rather than creating a new one.
			POUCategory = CalleTiaTreeNodeItemCreater.BuildCategoryNode(null, Resources.Resources.POU_CATEGORY_TEXT,Resources.Resources.POU_CATEGORY_DESC,
				CategoryTypes.ActiveViewItems);
			InitBasicItems();
		}

		private void InitBasicItems()
		{
			List<ICalleTiaTreeNodeItem> sainitils = new List<ICalleTiaTreeNodeItem>();
			// The ST statement items are grouped under one category stored under "ST", so
			// BuildItems answers that view from here and never reads editor items for it.
			ICalleTiaTreeNodeItem sacategory = CalleTiaTreeNodeItemCreater.BuildCategoryNode(null, Resources.Resources.ST_SENTENCE_CATEGORY_TEXT, string.Empty,
				CategoryTypes.ActiveViewItems);
			STToolBoxItems sastbitem = new STToolBoxItems();
			var items = sastbitem.InitSTToolBoxItems();
			if (items != null)
			{
				foreach (var pOUItem in items)
				{
					sacategory.AddChildItem(pOUItem);
					pOUItem.ParentNode = sacategory;
				}
			}
			sainitils.Add(sacategory);
			EditorsBasicItems.Add("ST", sainitils);
		}

		public ICalleTiaTreeNodeItem POUCategory
		{
			get;
			set;
		}

		/// <summary>
		/// Build the tool app box item.
		/// </summary>
		/// <returns>The app box item.</returns>
		public IEnumerable<ICalleTiaTreeNodeItem> BuildItems(IHasToolBoxItems[] activeHTBIs, string currentViewTypeID)
		{
			List<ICalleTiaTreeNodeItem> baseBoxItem = new List<ICalleTiaTreeNodeItem>();
			if (string.IsNullOrEmpty(currentViewTypeID))
			{
				return baseBoxItem;
			}

			// On a cache hit the stored nodes are copied into a new list, so callers can change
			// the returned list without touching the cache. The nodes themselves are shared.
			if (EditorsBasicItems.ContainsKey(currentViewTypeID))
			{
				baseBoxItem.AddRange(EditorsBasicItems[currentViewTypeID]);
				List<ICalleTiaTreeNodeItem> buildItems = new List<ICalleTiaTreeNodeItem>();
				buildItems.AddRange(baseBoxItem);
				return buildItems;
			}

			if (activeHTBIs == null)
			{
				return baseBoxItem;
			}

			foreach (var activeHTBI in activeHTBIs)
			{
				List<ICalleTiaTreeNodeItem> buildItem = BuildEditorItem(activeHTBI, currentViewTypeID);
				if (buildItem != null)
				{
					baseBoxItem.AddRange(buildItem);
				}
			}

			// Only non-empty results are cached, and the ContainsKey check above keeps Add from
			// meeting a duplicate key.
			if (baseBoxItem.Count > 0)
			{
				EditorsBasicItems.Add(currentViewTypeID, baseBoxItem);
			}

			List<ICalleTiaTreeNodeItem> newBoxItem = new List<ICalleTiaTreeNodeItem>();
			newBoxItem.AddRange(baseBoxItem);
			return newBoxItem;
		}

		private static List<ICalleTiaTreeNodeItem> BuildEditorItem(IHasToolBoxItems hasToolBoxItems, string currentViewTypeID)
		{
			List<IToolBoxItem> toolBoxItems = new List<IToolBoxItem>();
			IHasToolBoxItems2 hasToolBoxItems2 = hasToolBoxItems as IHasToolBoxItems2;
			// An editor is read unless it implements IHasToolBoxItems2 and reports no items. A
			// null item array counts as none.
			if (hasToolBoxItems2 == null || hasToolBoxItems2.HasToolBoxItems)
			{
				IToolBoxItem[] toolBoxItems2 = hasToolBoxItems.ToolBoxItems;
				if (toolBoxItems2 != null)
				{
					toolBoxItems.AddRange(toolBoxItems2);
				}
			}
			if (toolBoxItems.Count == 0)
			{
				return new List<ICalleTiaTreeNodeItem>();
			}
			return CreateFromToolBoxItem(toolBoxItems, currentViewTypeID);
		}

		/// <summary>
		/// Build the tool POU item.
		/// </summary>
		/// <returns>The app pou tool item.</returns>
		public ICalleTiaTreeNodeItem BuildPOUItems(IHasToolBoxItems[] activeHTBIs, string currentViewTypeID)
		{
			if (activeHTBIs == null)
			{
				return null;
			}

			// Only the first element is tested for IEditor. An empty array or a non-editor first
			// element returns null.
			if (activeHTBIs.Length > 0 && activeHTBIs[0] is IEditor)
			{
				LList<ICalleTiaTreeNodeItem> llist = new LList<ICalleTiaTreeNodeItem>();
				foreach (var item in activeHTBIs)
				{
					llist.AddRange(GetActivePOUItems(item, currentViewTypeID));
				}

				// With no POU items found, the node is returned as it stands, keeping children
				// from an earlier call. Otherwise its children are replaced by the new set.
				if (llist.Count > 0)
				{
					if (POUCategory == null)
					{
						POUCategory = CalleTiaTreeNodeItemCreater.BuildCategoryNode(null, Resources.Resources.POU_CATEGORY_TEXT, Resources.Resources.POU_CATEGORY_DESC,
						CategoryTypes.ActiveViewItems);
					}
					else
					{
						POUCategory.Nodes.Clear();
					}
					foreach (var item in llist)
					{
						POUCategory.AddChildItem(item);
						item.ParentNode = POUCategory;
					}
				}
			}
			else
			{
				return null;
			}

			return POUCategory;
		}
		/// <summary>
		/// Groups items under category nodes in order of first appearance, keyed by the category
		/// object. For example, items A(X), B(Y), C(X) give [X{A,C}, Y{B}].
		/// </summary>
		private static List<ICalleTiaTreeNodeItem> CreateFromToolBoxItem(List<IToolBoxItem> llist, string currentViewTypeID)
		{
			Dictionary<IToolBoxCategory, ICalleTiaTreeNodeItem> dictionary = new Dictionary<IToolBoxCategory, ICalleTiaTreeNodeItem>();
			List<ICalleTiaTreeNodeItem> treeItems = new List<ICalleTiaTreeNodeItem>();
			foreach (var iToolBoxItem in llist)
			{
				// Uncategorised items and items in the POU category are left to GetActivePOUItems.
				if (iToolBoxItem.Category == null || iToolBoxItem.Category.Text.Equals(Resources.Resources.POU_CATEGORY_TEXT, StringComparison.Ordinal))
				{
					continue;
				}
				ICalleTiaTreeNodeItem parentNode;
				dictionary.TryGetValue(iToolBoxItem.Category, out parentNode);
				if (parentNode == null)
				{
					parentNode = CalleTiaTreeNodeItemCreater.BuildCategoryNode(null, iToolBoxItem.Category.Text, iToolBoxItem.Category.Description,
						CategoryTypes.ActiveViewItems);
					treeItems.Add(parentNode);
					dictionary[iToolBoxItem.Category] = parentNode;
				}
				ICalleTiaTreeNodeItem calleTiatreenode = CalleTiaTreeNodeItemCreater.BuildItemNode(parentNode, iToolBoxItem, 
					CategoryTypes.ActiveViewItems, string.Empty, currentViewTypeID);
				// A disabled item's node is built but not attached. Its category node is still
				// returned even when all its items are disabled.
				if (iToolBoxItem.Enabled)
				{
					parentNode.AddChildItem(calleTiatreenode);
				}
			}
			return treeItems;
		}

		/// <summary>
		/// Collects only enabled POU-category items, built with no parent. BuildPOUItems attaches
		/// them to POUCategory.
		/// </summary>
		private static LList<ICalleTiaTreeNodeItem> GetActivePOUItems(IHasToolBoxItems activeHTBI, string currentViewTypeID)
		{
			List<IToolBoxItem> toolBoxItems = new List<IToolBoxItem>();
			IHasToolBoxItems2 hasToolBoxItems = activeHTBI as IHasToolBoxItems2;
			if (hasToolBoxItems == null || hasToolBoxItems.HasToolBoxItems)
			{
				IToolBoxItem[] hasToolBoxItems2 = activeHTBI.ToolBoxItems;
				if (hasToolBoxItems2 != null)
				{
					toolBoxItems.AddRange(hasToolBoxItems2);
				}
			}
			if(toolBoxItems.Count == 0)
			{
				return new LList<ICalleTiaTreeNodeItem>();
			}
			LList<ICalleTiaTreeNodeItem> llist = new LList<ICalleTiaTreeNodeItem>();
			foreach (var iHasToolBoxItems2 in toolBoxItems)
			{
				if (iHasToolBoxItems2.Category != null && iHasToolBoxItems2.Category.Text.Equals(
					Resources.Resources.POU_CATEGORY_TEXT, StringComparison.Ordinal) && iHasToolBoxItems2.Enabled)
				{
					ICalleTiaTreeNodeItem calleTiatreenode = CalleTiaTreeNodeItemCreater.BuildItemNode(null, iHasToolBoxItems2,
						CategoryTypes.ActiveViewItems, string.Empty, currentViewTypeID);
					llist.Add(calleTiatreenode);
				}
			}
			return llist;
		}
	}

	public class CategoryNameValidationRule : System.Windows.Controls.ValidationRule
	{
		public override System.Windows.Controls.ValidationResult Validate(Object value, CultureInfo cultureInfo)
		{
			// A null value, or one whose string form is empty, fails with the message
			// "Validation". Any other value passes.
			if (value == null || string.IsNullOrEmpty(value.ToString()))
			{
				return new System.Windows.Controls.ValidationResult(false, "Validation");
			}
			return new System.Windows.Controls.ValidationResult(true, "");
		}
	}
}
