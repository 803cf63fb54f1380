/*
 * Declares delegates that return a text document, either from a modify flag or from an object.
 */
namespace CodeBase.Helper
{
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.TextDocument;

	public delegate ITextDocument GetTextDocument(bool isToModify);

	public delegate ITextDocument GetTextDocumentFromObject(IObject objectInstance);
}
