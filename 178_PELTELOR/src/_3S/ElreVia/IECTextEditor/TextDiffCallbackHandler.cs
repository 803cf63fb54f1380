namespace PELTELOR.ElreVia.IECTextEditor
{
	using PELTELOR.ElreVia.ProjectCompare;

	/// <summary>
	/// Callback that reports the diff and accept state for one virtual line.
	/// </summary>
	internal delegate void TextDiffCallbackHandler(int nVirtualLine, out DiffState diffState, out AcceptState acceptState);
}
