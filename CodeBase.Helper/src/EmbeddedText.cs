// Missing vendor code (CodeBase.Helper), written for this build with only what its callers use (007, and 013's own
// POU and GVL helpers); not the vendor's own file. Compiled into 013_CodeBase.
namespace CodeBase.Helper
{
	using System;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.TextDocument;

	/// <summary>
	/// Replaces the whole text of a document embedded in the object of an editor.
	/// </summary>
	internal static class EmbeddedText
	{
		/// <summary>
		/// Reads first and opens the object for change only when the text differs; a null content
		/// leaves the text as it is. Returns whether the text was changed.
		/// </summary>
		public static bool UpdateText(IEditor editor, string content, Func<IObject, ITextDocument> getDocument)
		{
			if (editor == null)
				throw new ArgumentNullException(nameof(editor));
			if (content == null)
				return false;
			if (getDocument((IObject)editor.GetObjectToRead().Object).Text == content)
				return false;
			ITextDocument document = getDocument((IObject)editor.GetObjectToModify().Object);
			document.Remove(0, document.Length);
			document.Insert(0, content);
			return true;
		}
	}
}
