/*
 * Overwrites the id of every processed item with the next id from the generator, whatever its
 * current value.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	public class NWLItemIdSetter : AbstractItemProcessor
	{
		IUniqueIdGenerator _idGenerator;

		public NWLItemIdSetter(IUniqueIdGenerator idGenerator)
		{
			_idGenerator = idGenerator;
		}

		public override void Process(INWLItem inwlItem)
		{
			if (inwlItem != null)
			{
				inwlItem.Id = _idGenerator.GetNext(true);
			}
		}
	}
}
