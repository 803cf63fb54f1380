/*
 * Names the editor field an error message is shown against.
 */
namespace PELTELOR.ElreVia.ExtractFunction.Dialog
{
	public enum EEditorPosition
	{
		NewName
	}
}
