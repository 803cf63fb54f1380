using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// Shared helpers for the cross-reference commands and view: selection lookup, key state and
    /// column layout.
    /// </summary>
    internal class Common
    {
		/// <summary>
		/// Checks whether any key is pressed.
		/// </summary>
		/// <returns>
		/// True if any key is pressed, otherwise false
		/// </returns>
		internal static bool AnyKeyDown()
        {
			// GetKeyboardState fills exactly 256 virtual-key bytes.
			const int KEY_STATE_BUFFER_SIZE = 256;	// size of buffer (in bytes) to store key states
			// The first 8 entries cover mouse buttons and are skipped, so mouse clicks do not
			// count as key presses.
			const int MOUSE_STATES = 8;             // Number of mousestates these are followed by
			const byte KEY_PRESS_MASK = 0x80;		// Mask to filter key

			byte[] keyStates = new byte[KEY_STATE_BUFFER_SIZE];
			try
			{
                // If the native call fails, the result only triggers a debug assert; a thrown
                // exception is reported as "a key is down".
                bool b = NativeGetKeyboardState(keyStates);
                System.Diagnostics.Debug.Assert(b);
            }
			catch
			{
				return true;
            }
			// A set high bit means the key is down.
			return keyStates.Skip(MOUSE_STATES).Any(s => ((s & KEY_PRESS_MASK) != 0));
		}

		internal static void GetSelection(out string stExpression, out Guid objectGuid, out IPreCompileContext pcc)
		{
			APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.eAll, out stExpression, out objectGuid, out pcc);
        }

		private static SelectedElementTracker _selectedElement = new SelectedElementTracker();

		internal static void RecordCurrentSelectionForAutoUpdate()
        {
			_selectedElement.Track();
        }

		/// <summary>
		/// Shows the cross references for the currently selected identifier.
		/// </summary>
		/// <param name="auto">
		/// True if invocation of this method is due to an unspecific event (as opposed to a Command).
		/// </param>
		internal static void ShowCrossRefsForCurrentSelection(bool auto)
		{
			string stExpression;
			Guid objectGuid;
			IPreCompileContext pcc;
			bool hasChanged;

			// A manual call always counts as changed. An automatic call counts as changed only if
			// the selection differs from the last one tracked.
			_selectedElement.GetAndTrack(auto, out stExpression, out objectGuid, out pcc, out hasChanged);
            if (!hasChanged) return;
			if (string.IsNullOrWhiteSpace(stExpression))
				return;

			// Opening the view also brings up an existing instance; if the result is not a
			// CrossReferenceView, nothing is shown.
			CrossReferenceView crossRefView = APEnvironment.Engine.Frame.OpenView(CrossReferenceViewFactory.TypeGuid, null) as CrossReferenceView;
            if (crossRefView == null)
				return;

			// Without a compile context or an object, the search falls back to a plain text search
			// for the expression.
			if (pcc == null || objectGuid == Guid.Empty)
			{
				crossRefView.ShowCrossReferences(stExpression, auto);
				return;
			}

			IPrecompileScope5 pscope = pcc.CreatePrecompileScope(objectGuid) as IPrecompileScope5;
            if (pscope == null)
				return;

			IEnumerable<IIdentifierInfo> identifierInfo = pscope.GetIdentifierInfo(stExpression);
			if (identifierInfo == null)
				return;

			// Only entries with an ISignature6 are kept, plus an IVariable4 if a variable exists.
			// An empty result shows nothing.
			IEnumerable<Tuple<ISignature6, IVariable4>> searchElements = identifierInfo
                .Where((IIdentifierInfo info) => info.Signature is ISignature6 &&
                        (info.Variable == null || info.Variable is IVariable4))
				.Select((IIdentifierInfo info) => new Tuple<ISignature6, IVariable4>(info.Signature as ISignature6, info.Variable as IVariable4));

			if (searchElements == null || searchElements.Count() < 1)
				return;

			crossRefView.ShowCrossReferences(searchElements, auto);
		}

		// remembers which element was selected last, to enable "autoupdate" without ping-ponging when celistview is focused
		internal class SelectedElementTracker
		{
			/// <summary>
			/// Expression, object and context of the last automatic query; compared by value
			/// through Tuple.Equals.
			/// </summary>
			Tuple<string, Guid, IPreCompileContext> _lastQuery;

			public void GetAndTrack(bool auto, out string expression, out Guid objectGuid, out IPreCompileContext precom, out bool hasChanged)
			{
				GetSelection(out expression, out objectGuid, out precom);
				// A manual search clears the memory, so the next automatic event is always treated
				// as new.
				if (!auto)
                {
					hasChanged = true;
					_lastQuery = null;
					return; // always work on manual search
                }
                var query = new Tuple<string, Guid, IPreCompileContext>(expression, objectGuid, precom);
				hasChanged = _lastQuery == null || !_lastQuery.Equals(query);
				_lastQuery = query;
			}
			/// <summary>
			/// Find the current selection and remember it, to not trigger events made for that selection.
			/// </summary>
			public void Track() { bool auto = true; GetAndTrack(auto, out _, out _, out _, out _); }
		}

		/// <summary>
		/// Order must match the Columns array below, since the values are used as indexes.
		/// </summary>
		internal enum COLUMN_INDEXES
		{
			NAME = 0,
			POU,
			VARIABLE,
			ACCESS,
			TYPE,
			ADDRESS,
			LOCATION,
			OBJECT,
			COMMENT
		}

        [DllImport("user32.dll", EntryPoint = "GetKeyboardState", SetLastError = true)]
        private static extern bool NativeGetKeyboardState([Out] byte[] keyStates);
		
		internal static readonly string[] Columns =
			new string[]
				{
					Strings.Name,
					Strings.POU,
					Strings.Variable,
					Strings.Access,
					Strings.Type,
					Strings.Address,
					Strings.Location,
					Strings.Object,
					Strings.Comment
				};
	}
}
