// Missing vendor code (CodeBase.Helper), written for this build with only what its callers use (007, and 013's own
// POU helper); not the vendor's own file. Compiled into 013_CodeBase.
namespace CodeBase.Helper
{
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.POUObject;
	using PELTELOR.ElreVia.STObject;

	/// <summary>
	/// The structured-text implementation embedded in a POU.
	/// </summary>
	public static class EmbeddedImplemetationHelper
	{
		/// <summary>
		/// Sets the implementation text; true when it changed. Throws
		/// <see cref="ExpectedSTImplementationException"/> when the POU has no ST implementation.
		/// </summary>
		public static bool UpdateText(IEditor editor, string content)
			=> EmbeddedText.UpdateText(editor, content, obj =>
			{
				var implementation = (obj as IPOUObject)?.Implementation as ISTImplementationObject;
				if (implementation == null)
					throw new ExpectedSTImplementationException();
				return implementation.TextDocument;
			});
	}
}
