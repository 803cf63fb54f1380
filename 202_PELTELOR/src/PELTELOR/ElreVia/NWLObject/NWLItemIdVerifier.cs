/*
 * Detects duplicate ids among the processed items: the first item with an id keeps it, and each
 * later item with that id is reset to -1 and sets Corrupted.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	public class NWLItemIdVerifier : AbstractItemProcessor
	{
		LHashSet<long> _ids;
		bool _bCorrupted;

		public bool Corrupted
		{
			get
			{
				return _bCorrupted;
			}
		}

		public NWLItemIdVerifier()
		{
			_ids = new LHashSet<long>();
			_bCorrupted = false;
		}

		public override void Process(INWLItem inwlItem)
		{
			if (inwlItem != null)
			{
				if (_ids.Contains(inwlItem.Id))
				{
					inwlItem.Id = -1;
					_bCorrupted = true;
				}
				else
				{
					_ids.Add(inwlItem.Id);
				}
			}
		}
	}
}
