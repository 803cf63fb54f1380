/*
 * Gives each processed item that still has the unassigned id -1 a new id from the shared
 * generator; items that already have ids keep them.
 */
using System;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	class NWLItemIdAdder : AbstractItemProcessor
	{
		IUniqueIdGenerator _idGenerator;

		public NWLItemIdAdder(IUniqueIdGenerator idGenerator)
		{
			_idGenerator = idGenerator;
		}

		public override void Process(INWLItem inwlItem)
		{
			if (inwlItem != null
				&& inwlItem.Id == -1)
			{
				inwlItem.Id = _idGenerator.GetNext(true);
			}
		}

		public override void ProcessSnippet(ISTSnippet snippet)
		{
			if (snippet != null
				&& snippet.Snippet != null)
			{
				// The text is cleared and set back after the generator is attached, and only then
				// does the snippet itself get an id if it has none.
				snippet.Snippet.TextDocument.SetUniqueIdGenerator(_idGenerator);
				string stSnippetText = snippet.Snippet.TextDocument.Text;
				snippet.Snippet.TextDocument.Text = String.Empty;
				snippet.Snippet.TextDocument.Text = stSnippetText;
				Process(snippet);
			}
		}
	}
}
