/*
 * Converts the toolbox's favorite and customized tree nodes to and from the XML-serializable
 * CalleTiaFileData tree. SetCustomizedData takes live nodes, GenerateData walks them recursively
 * into MyFavoriteItemsData and CustomizedItemsData for saving, and ReGenerateData rebuilds live
 * nodes from those after loading. The live node properties are marked XmlIgnore, so only the data
 * copies and CultureInfo reach the XML, and each direction replaces the other side's fields
 * wholesale.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.EvvoLia.Itf;
using RALLAVIK.ToolBoxView2.Implementation;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    [Serializable]
    public class CustomizedToolBoxItemsData
    {
        private CalleTiaFileData _myFavoriteItemsData;
        private List<CalleTiaFileData> _customizedItemsData;
        private ICalleTiaTreeNodeItem _myFavoriteItems;
        private IEnumerable<ICalleTiaTreeNodeItem> _customizedItems;
        private string _cultureInfo;

        /// <summary>
        /// IsNullable = false makes the serializer omit the element instead of writing a nil marker
        /// when there is no favorites data.
        /// </summary>
        [XmlElement("MyFavoriteItemsData", IsNullable = false)]
        public CalleTiaFileData MyFavoriteItemsData
        {
            get { return _myFavoriteItemsData; }
            set { _myFavoriteItemsData = value; }
        }

        [XmlElement("CustomizedItemsData")]
        public List<CalleTiaFileData> CustomizedItemsData
        {
            get { return _customizedItemsData; }
            set { _customizedItemsData = value; }
        }

        [XmlIgnore]
        public ICalleTiaTreeNodeItem MyFavoriteItems
        {
            get { return _myFavoriteItems; }
            set { _myFavoriteItems = value; }
        }

        [XmlIgnore]
        public IEnumerable<ICalleTiaTreeNodeItem> CustomizedItems
        {
            get { return _customizedItems; }
            set { _customizedItems = value; }
        }

        [XmlElement("CultureInfo")]
        public string CultureInfo
        {
            get { return _cultureInfo; }
            set { _cultureInfo = value; }
        }

        public CustomizedToolBoxItemsData()
        {

        }

        /// <summary>
        /// Builds a fresh parentless root and attaches each child of the given favorites node to
        /// it, so the passed node itself is not kept; the customized collection is stored as given,
        /// without copying it.
        /// </summary>
        public void SetCustomizedData(ICalleTiaTreeNodeItem mMyFavoriteNode, ICollection<ICalleTiaTreeNodeItem> mCustomizedItems)
        {
            MyFavoriteItems = new CalleTiaItemNode(null);
            if (mMyFavoriteNode != null)
            {
                foreach (var child in mMyFavoriteNode.Nodes)
                {
                    MyFavoriteItems.AddChildItem(child);
                }
            }
            CustomizedItems = mCustomizedItems;
        }

        /// <summary>
        /// Needs MyFavoriteItems: without it nothing is written and both data fields keep their
        /// previous values, while a null CustomizedItems still leaves CustomizedItemsData as an
        /// empty list. Example: favorites with two children, one of them a category of three items,
        /// give a ChildNodes array of length 2 whose category entry holds its own array of length
        /// 3.
        /// </summary>
        public void GenerateData()
        {
            if (MyFavoriteItems == null)
                return;
            _myFavoriteItemsData = new CalleTiaFileData();
            _myFavoriteItemsData.ChildNodes = new CalleTiaFileData[MyFavoriteItems.Nodes.Count];
            for (int i = 0; i < MyFavoriteItems.Nodes.Count; i++)
            {
                _myFavoriteItemsData.ChildNodes[i] = CreateSerializeData(MyFavoriteItems.Nodes[i]);
            }

            _customizedItemsData = new List<CalleTiaFileData>();
            if (CustomizedItems == null)
                return;
            foreach (ICalleTiaTreeNodeItem customizeNode in CustomizedItems)
            {
                _customizedItemsData.Add(CreateSerializeData(customizeNode));
            }
        }

        public void ReGenerateData()
        {
            this.MyFavoriteItems = new CalleTiaItemNode(null);
            bool isDifferentCulture = false;
            // A null CultureInfo never equals the current culture name, so data saved without a
            // culture is treated as coming from a different culture.
            if (!FileDataHelper.CurrentCultureInfo.Name.Equals(this.CultureInfo))
                isDifferentCulture = true;
            if (MyFavoriteItemsData != null)
            {
                foreach (CalleTiaFileData data in MyFavoriteItemsData.ChildNodes)
                {
                    MyFavoriteItems.AddChildItem(CreateDeserializeData(null, data, CategoryTypes.MyFavorite, isDifferentCulture));
                }
            }
            CustomizedItems = new List<ICalleTiaTreeNodeItem>();
            if (CustomizedItemsData != null)
            {
                foreach (CalleTiaFileData data in CustomizedItemsData)
                {
                    (CustomizedItems as List<ICalleTiaTreeNodeItem>).Add(CreateDeserializeData(null, data, CategoryTypes.CustomizedItems, isDifferentCulture));
                }
            }
        }

        /// <summary>
        /// Copies one node and, recursively, all its descendants; Operator and LibTitle are filled
        /// only when the node's ItemEntry is an ICalleTiaItem and otherwise keep their defaults,
        /// and a leaf keeps ChildNodes null.
        /// </summary>
        private CalleTiaFileData CreateSerializeData(ICalleTiaTreeNodeItem Parent)
        {
            CalleTiaFileData currentItem = new CalleTiaFileData();
            currentItem.Name = Parent.DisplayName;
            currentItem.Description = Parent.Description;
            currentItem.IsItem = Parent.IsItem;

            currentItem.DataFormat = Parent.DataFormat;
            currentItem.ViewTypeID = Parent.CurrentViewTypeID;
            PelreLin.FenlaRex.EvvoLia.Itf.ICalleTiaItem item = Parent.ItemEntry as PelreLin.FenlaRex.EvvoLia.Itf.ICalleTiaItem;
            if (item != null)
            {
                currentItem.Operator = item.Operator;
                currentItem.LibTitle = item.LibTitle;
            }
            if (Parent.Nodes == null || Parent.Nodes.Count == 0)
            {
                return currentItem;
            }
            currentItem.ChildNodes = new CalleTiaFileData[Parent.Nodes.Count];
            for (int i = 0; i < Parent.Nodes.Count; i++)
            {
                currentItem.ChildNodes[i] = CreateSerializeData(Parent.Nodes[i]);
            }
            return currentItem;
        }
        /// <summary>
        /// Item entries become item nodes without reading their ChildNodes, while category entries
        /// are rebuilt with each child linked to the new node and the same category type passed to
        /// every descendant. In a cross-culture load, an item whose saved name contains a character
        /// in the U+4E00 to U+9FA5 range is flagged IsCurrentCulture = false.
        /// </summary>
        private ICalleTiaTreeNodeItem CreateDeserializeData(ICalleTiaTreeNodeItem parent, CalleTiaFileData data, CategoryTypes categoryType, bool isDifferentCulture)
        {
            ICalleTiaTreeNodeItem node;
            if (data.IsItem)
            {
                node = CalleTiaTreeNodeItemCreater.BuildItemNode(parent, data.Name, data.Description, data.Operator, data.LibTitle, categoryType, data.DataFormat, data.ViewTypeID);
                if (isDifferentCulture)
                {
                    if (HasChinese(data.Name))
                        node.IsCurrentCulture = false;
                }
            }
            else
            {
                node = CalleTiaTreeNodeItemCreater.BuildCategoryNode(parent, data.Name, data.Description, categoryType);
                if (data.ChildNodes != null)
                    foreach (CalleTiaFileData childData in data.ChildNodes)
                    {
                        node.AddChildItem(CreateDeserializeData(node, childData, categoryType, isDifferentCulture));
                    }
            }
            return node;
        }

        /// <summary>
        /// A null string throws from Regex.IsMatch.
        /// </summary>
        private static bool HasChinese(string str)
        {
            return Regex.IsMatch(str, @"[\u4e00-\u9fa5]");
        }
    }
}
