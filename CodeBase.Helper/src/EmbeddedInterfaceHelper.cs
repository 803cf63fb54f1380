// Missing vendor code (CodeBase.Helper), written for this build with only what its callers use (007, and 013's own
// POU and GVL helpers); not the vendor's own file. Compiled into 013_CodeBase.
namespace CodeBase.Helper
{
	using System;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.POUObject;
	using PELTELOR.ElreVia.VarDeclObject;

	/// <summary>
	/// The textual declaration of a POU (its embedded interface) or of an object that is itself a
	/// textual declaration (a GVL).
	/// </summary>
	public static class EmbeddedInterfaceHelper
	{
		/// <summary>
		/// Sets the declaration text; true when it changed.
		/// </summary>
		public static bool UpdateText(IEditor editor, string content)
			=> EmbeddedText.UpdateText(editor, content, obj =>
			{
				var declaration = (obj as IPOUObject)?.Interface as ITextVarDeclObject ?? obj as ITextVarDeclObject;
				if (declaration == null)
					throw new InvalidOperationException("The object doesn't have a textual declaration.");
				return declaration.TextDocument;
			});
	}
}
