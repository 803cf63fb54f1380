/*
 * Searches the processed items for the one with a given id and reports a match through Finished.
 */
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;


namespace PELTELOR.ElreVia.NWLObject
{
	class NWLItemFinder : AbstractItemProcessor
	{
		private long _id;
		private INWLItem _nwlitem;
		private bool _bFinished;

		public override bool Finished
		{
			get	{ return _bFinished; }
		}

		public INWLItem Item
		{
			get { return _nwlitem; }
		}

		public NWLItemFinder(long id)
		{
			_nwlitem = null;
			_id = id;
			_bFinished = false;
		}

		public override void Process(INWLItem inwlItem)
		{
			// The first match wins, and later items with the same id are ignored.
			if (inwlItem != null && inwlItem.Id == _id && _nwlitem == null)
			{
				_nwlitem = inwlItem;
				_bFinished = true;
			}
		}

		public override void ProcessSnippet(ISTSnippet snippet)
		{
			if (snippet == null)
				return;

            // A snippet matches either by its own id or by any line id in its text document, and
            // in both cases the snippet itself is stored as the item, not the line.
            if (snippet.Id == _id && _nwlitem == null)
            {
                _nwlitem = snippet;
                _bFinished = true;
            }

            ISTImplementationObject snippetImplObject = snippet.Snippet;
			if (snippetImplObject == null)
				return;
			for (int l = 0; l < snippetImplObject.TextDocument.LineCount; l++)
			{
				if (snippetImplObject.TextDocument.GetLineId(l) == _id)
				{
					_nwlitem = snippet;
					_bFinished = true;
                    break;
				}
			}
		}
	}
}
