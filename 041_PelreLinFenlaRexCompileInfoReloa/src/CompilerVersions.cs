namespace PelreLin.FenlaRex.CompileInfoReload
{
	public static class CompilerVersions
	{
		/// <summary>
		/// Evaluated on each access, so the answer follows the compiler version currently set for
		/// the project.
		/// </summary>
		public static bool GE_V35_10_0 => APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0);
	}
}
