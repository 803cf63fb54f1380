/*
 * Finds an object's text document only when the object is an IActionObject whose Implementation is
 * an ISTImplementationObject, and returns that implementation's TextDocument.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.ExtractFunction.Dialog
{
	class STSnippetTextDocumentProvider : ITextDocumentProvider
	{
		#region ITextDocumentProvider implementations
	
		public ITextDocument GetTextDocument(IObject obj)
		{
			var actionObject = obj as IActionObject;
			if (actionObject != null) {
				var implementation = actionObject.Implementation as ISTImplementationObject;
				if (implementation != null) {
					return implementation.TextDocument;
				}
			}
			
			// Reached for a null object, a non-action object, or an action whose implementation
			// has another type.
			throw new ArgumentException("Wrong type.");
		}

		#endregion
	}
}
