/*
 * Holds built-in toolbox entries as XML-serialized data and turns them into tree nodes. After
 * deserialization fills BuiltInItemsData, CreateBuiltInItems must be called to build BuiltInItems,
 * which is excluded from serialization.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace PelreLin.FenlaRex.EvvoLia.Addon
{
	[Serializable]
	public class BuiltInToolBoxItemsData
	{

		private List<CalleTiaFileData> _builtInItemsData;

		public void CreateBuiltInItems()
		{
			// Each call replaces the list. With no data, the list stays empty.
			BuiltInItems = new List<ICalleTiaTreeNodeItem>();
			if (BuiltInItemsData != null)
			{
				foreach (var item in BuiltInItemsData)
				{
					BuiltInItems.Add(CreateDeserializeData(null, item, CategoryTypes.BuiltInItems));
				}
			}
		}

		/// <summary>
		/// Works recursively. An entry marked IsItem becomes a leaf, and any other entry becomes a
		/// category node whose ChildNodes are built beneath it with it as parent.
		/// </summary>
		private ICalleTiaTreeNodeItem CreateDeserializeData(ICalleTiaTreeNodeItem parent, CalleTiaFileData data, CategoryTypes categoryType)
		{
			ICalleTiaTreeNodeItem treeItem;
			if (data.IsItem)
			{
				treeItem = CalleTiaTreeNodeItemCreater.BuildItemNode(parent, data.Name, data.Description, data.Operator,data.LibTitle,
					categoryType, data.DataFormat, data.ViewTypeID);
			}
			else
			{
				treeItem = CalleTiaTreeNodeItemCreater.BuildCategoryNode(parent, data.Name, data.Description, categoryType);
				foreach (var item in data.ChildNodes)
				{
					treeItem.AddChildItem(CreateDeserializeData(treeItem, item, categoryType));
				}
			}

			return treeItem;
		}

		[XmlElement("BuiltInItemsData")]
		public List<CalleTiaFileData> BuiltInItemsData
		{
			get => _builtInItemsData;
			set => _builtInItemsData = value;
		}

		[XmlIgnore]
		public IList<ICalleTiaTreeNodeItem> BuiltInItems
		{
			get;
			set;
		}
	}
}
