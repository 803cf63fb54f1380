/*
 * Contract for project checks run with compile event data before compiling.
 */
namespace Protocols.ProjectConstraints
{
	using PELTELOR.ElreVia.Core.LanguageModel;

	public interface IProjectConstraintBeforeCompile
	{
		void VerifyOnBeforeCompile(int projectHandle, CompileEventArgs compileEventArgs);
	}
}
