namespace CodeBase.Helper
{
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.TextDocument;

	/// <summary>
	/// The flag tells the provider whether the document will be modified.
	/// </summary>
	public delegate ITextDocument GetTextDocument(bool isToModify);

	public delegate ITextDocument GetTextDocumentFromObject(IObject objectInstance);
}
