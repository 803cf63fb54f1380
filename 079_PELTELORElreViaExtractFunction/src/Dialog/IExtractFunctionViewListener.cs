/*
 * Requests a view sends back: initialization, a new name, the return parameter, and a parameter
 * reset.
 */
namespace PELTELOR.ElreVia.ExtractFunction.Dialog
{
	public interface IExtractFunctionViewListener
	{
		void Initialize();
		
		void SetName(string newName);
		
		void SetReturnParameter(string name);

		void ResetParameters();
	}
}
