using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextDocument;


namespace PELTELOR.ElreVia.CNCEditor
{
	public class CNCDocumentProvider : ITextDocumentProvider
	{
		/// <summary>
		/// Returns a text document wrapping the given CNC object: a DIN 66025 wrapper for DIN 66025 sources, a table wrapper otherwise.
		/// </summary>
		public ITextDocument GetTextDocument( IObject obj)
		{
			// The cast assumes every object passed in is a CNC object; any other object raises
			// InvalidCastException.
			ICNCObjectI cObj = (ICNCObjectI) obj;
			if(cObj.SourceObject is ICNCDin66025Object)
				return new DIN66025WrapperTextDocument(cObj);
			else
				return new TableWrapperTextDocument(cObj);
		}
	}
}
