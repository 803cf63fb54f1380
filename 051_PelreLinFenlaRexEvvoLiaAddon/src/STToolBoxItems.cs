/*
 * Defines five fixed toolbox items for ST statements, FOR, CASE, IF, WHILE and REPEAT, each tagged
 * with the "Standard" library title and the "ST" view type ID.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.EvvoLia.Itf;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
	public class STToolBoxItems
	{
		private const string Standard = "Standard";
		/// <summary>
		/// The ST list.
		/// </summary>
		/// <returns>It's a list of tool box items</returns>
		public IList<ICalleTiaTreeNodeItem> InitSTToolBoxItems()
		{
			// Each call returns a new list, but for one instance it holds the same node objects in
			// this order. The nodes have no parent until a caller sets one.
			return new List<ICalleTiaTreeNodeItem>
			{
				FOR_Item,
				CASE_Item,
				IF_Item,
				WHILE_Item,
				REPEAT_Item
			};
		}

		/// <summary>
		/// These are instance fields, so each STToolBoxItems object builds its own five nodes when
		/// constructed.
		/// </summary>
		readonly ICalleTiaTreeNodeItem FOR_Item = CalleTiaTreeNodeItemCreater.BuildItemNode(null, "FOR", string.Empty, Operator.st_for,
			Standard, CategoryTypes.ActiveViewItems, DeltaToolBoxData.DeltaToolBoxDataFormat,"ST");

		readonly ICalleTiaTreeNodeItem CASE_Item = CalleTiaTreeNodeItemCreater.BuildItemNode(null, "CASE", string.Empty, Operator.st_case,
			Standard, CategoryTypes.ActiveViewItems, DeltaToolBoxData.DeltaToolBoxDataFormat,"ST");

		readonly ICalleTiaTreeNodeItem IF_Item = CalleTiaTreeNodeItemCreater.BuildItemNode(null, "IF", string.Empty, Operator.st_if,
			Standard, CategoryTypes.ActiveViewItems, DeltaToolBoxData.DeltaToolBoxDataFormat,"ST");

		readonly ICalleTiaTreeNodeItem WHILE_Item = CalleTiaTreeNodeItemCreater.BuildItemNode(null, "WHILE", string.Empty, Operator.st_while,
			Standard, CategoryTypes.ActiveViewItems, DeltaToolBoxData.DeltaToolBoxDataFormat,"ST");

		readonly ICalleTiaTreeNodeItem REPEAT_Item = CalleTiaTreeNodeItemCreater.BuildItemNode(null, "REPEAT", string.Empty, Operator.st_repeat,
			Standard, CategoryTypes.ActiveViewItems, DeltaToolBoxData.DeltaToolBoxDataFormat,"ST");
	}
}
