/*
 * Lists the auto-indent modes, from none up to smart indenting with code completion.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
	public enum AutoIndent
	{
		None = 0,
		Block = 1,
		Smart = 2,
		SmartWithCodeCompletion = 3
	}
}
