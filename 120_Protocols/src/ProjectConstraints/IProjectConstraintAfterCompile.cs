/*
 * Contract for project checks run with compile event data after compiling.
 */
namespace Protocols.ProjectConstraints
{
	using PELTELOR.ElreVia.Core.LanguageModel;

	public interface IProjectConstraintAfterCompile
	{
		void VerifyOnAfterCompile(int projectHandle, CompileEventArgs compileEventArgs);
	}
}
