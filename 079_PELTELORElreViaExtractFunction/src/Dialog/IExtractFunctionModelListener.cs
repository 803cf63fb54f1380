/*
 * Callbacks that receive extract-function results: the extracted function text, the replacement
 * call text with the span it replaces, the parameter table, the candidate and chosen return
 * parameters, the name, and errors.
 */
namespace PELTELOR.ElreVia.ExtractFunction.Dialog
{
	public interface IExtractFunctionModelListener
	{
		void UpdateExtractedFunction(string text);
	
		void UpdateCallContext(string text, int replacedOffset, int replacedLength);
		
		void SetParameterTableModel(ParameterListModel tableModel);
		
		void SetPossibleReturnParameters(string[] names);
		
		void SetName(string newName);
		
		void SetReturnParameter(string name);

		void ShowErrorMessage(EEditorPosition position, string message);
	}
}
