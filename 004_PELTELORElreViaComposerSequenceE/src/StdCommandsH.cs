/*
 * Holds the fixed Guids of the standard edit commands (undo, redo, edit object, cut, copy, paste
 * and delete) so the editor can refer to them by name.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
	internal static class StdCommandsH
	{
		/// <summary>
		/// Each field is readonly and parsed once, when the class is first used; code that compares
		/// command ids against these fields depends on these exact values.
		/// </summary>
		public static readonly Guid GUID_EDIT_UNDO   = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		public static readonly Guid GUID_EDIT_REDO   = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		public static readonly Guid GUID_EDIT_OBJECT = new Guid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}");
		public static readonly Guid GUID_EDIT_CUT    = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		public static readonly Guid GUID_EDIT_COPY   = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		public static readonly Guid GUID_EDIT_PASTE  = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		public static readonly Guid GUID_EDIT_DELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
    } // StdCommandsH
} // PELTELOR.ElreVia.ComposerSequenceEditor
