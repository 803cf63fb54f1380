/*
 * Exception whose message is always the localized CannotOpenEditor_ExternalObject string.
 */
using System;

namespace PELTELOR.ElreVia.LibManEditor
{
	public sealed class CannotShowExternalObjectException : Exception
	{
		public CannotShowExternalObjectException() : base(Strings.CannotOpenEditor_ExternalObject)
		{
		}
	}
}
