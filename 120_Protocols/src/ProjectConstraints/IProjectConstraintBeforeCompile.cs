namespace Protocols.ProjectConstraints
{
	using _3S.ElreVia.Core.LanguageModel;

	/// <summary>
	/// Checks project constraints before compilation begins.
	/// </summary>
	public interface IProjectConstraintBeforeCompile
	{
		void VerifyOnBeforeCompile(int projectHandle, CompileEventArgs compileEventArgs);
	}
}
