/*
 * Resolves an expression string to the type of its single declaration. For the primary project the
 * context comes from the given application; for any other project handle it is the library context
 * whose path matches the project's Id. Failures become InvalidExpressionException, and several
 * declarations become AmbiguousExpressionException.
 */
using System; // ArgumentException, StringComparison
using PELTELOR.ElreVia.Core; // IProject
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Singletons; // IApplication, APEnvironment
using PELTELOR.ElreVia.Utilities; // Fun, Fun1

namespace PELTELOR.ElreVia.CNCEditor
{
	internal static class Symbol
	{
		public static IType Lookup(string stExp, int nProj, Guid appGuid)
		{
			IPreCompileContext pc;
			if (nProj == APEnvironment.Engine.Projects.PrimaryProject.Handle) {
				pc = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
			} else {
				pc = GetPreCompileContextForLibrary(nProj);
			}
			if (pc == null) throw new ArgumentException("Invalid project or application");
			IIdentifierInfo[] der = null;
			try {
				der = pc.GetIdentifierInfo(Guid.Empty, stExp);
			} catch (Exception e) {
				throw new InvalidExpressionException(stExp, e);
			}
			// No declarations, or a first one without a type, counts as invalid. Because this
			// check runs before the ambiguity check, an untyped first entry reports invalid even
			// when several exist.
			if (der == null || der.Length == 0 || der[0].Type == null) {
				throw new InvalidExpressionException(stExp);
			}
			if (der.Length > 1) throw new AmbiguousExpressionException(stExp, der);
			return der[0].Type;
		}

		private static IPreCompileContext GetPreCompileContextForLibrary(int nProj)
		{
			IProject prj = Fun.Find<IProject>(delegate(IProject p) { return p.Handle == nProj; }, APEnvironment.Engine.Projects.Projects);
			if (prj == null) return null;
			// The match ignores case under the invariant culture, so "Lib" and "LIB" are equal.
			// Null results when no project has the handle or no context matches.
			return Fun.Find(delegate(IPreCompileContext pc) { return StrEqCI(prj.Id, pc.LibraryPath); }, APEnvironment.LanguageModelMgr.LibraryContexts);
		}

		private static bool StrEqCI(string st1, string st2)
		{
			return String.Compare(st1, st2, StringComparison.InvariantCultureIgnoreCase) == 0;
		}
	}
}
