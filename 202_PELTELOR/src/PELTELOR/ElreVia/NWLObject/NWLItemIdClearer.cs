/*
 * Resets each processed item's id to -1.
 */
namespace PELTELOR.ElreVia.NWLObject
{
	class NWLItemIdClearer : AbstractItemProcessor
	{
		public override void Process(INWLItem inwlItem)
		{
			if (inwlItem != null)
			{
				inwlItem.Id = -1;
			}
		}
	}
}
