/*
 * Colors text in the diff view. It keeps the base class's line scanning but, whenever the diff
 * callback reports a line as added, changed or deleted, replaces every token id on that line with
 * one diff id, so the line shows in one color. Spaces and tabs inside a token are emitted one
 * character at a time so they keep their whitespace rendering. Every editing, bracket,
 * IntelliSense and quick-tip hook returns a neutral value (false, null, -1 or 0), so the view
 * reacts to no typing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Token marker, responsible for syntax coloring in diff area.
	/// </summary>
	internal class DiffTokenMarker : AbstractTokenMarker
	{
		internal DiffTokenMarker(TextDiffCallbackHandler textDiffCallback)
			: base()
		{
			// This check runs after the base constructor has already created the scanners; a null
			// callback still fails construction.
			if (textDiffCallback == null)
			{
				throw new ArgumentNullException("textDiffCallback");
			}

			this._textDiffCallback = textDiffCallback;
		}

		#region implemented ITokenMarker methods

		public override bool AfterKeyDown(Controls.Controls.SynEdControl syned, KeyEventArgs e)
		{
			return false;
		}

		public override bool AfterUserInput(Controls.Controls.SynEdControl control, char ch)
		{
			return false;
		}

		public override string AutoIndent(Controls.Controls.SynEdControl control, int nLine)
		{
			return null;
		}

		public override bool BeforeUserInput(Controls.Controls.SynEdControl control, char ch)
		{
			return false;
		}

		public override void FindMatchingBracket(Controls.Controls.SynEdControl control, int nLine, int nLineOffset, bool bCancelIfTooSlow, out int nBracketOffset, out int nBracketLength)
		{
			nBracketOffset = -1;
			nBracketLength = 0;
		}

		public override Controls.Controls.Token FindPreSelectionToken(Controls.Controls.SynEdControl syned, int nPosition, out int nLineToken)
		{
			nLineToken = -1;
			return null;
		}

		public override int GetIndentForLine(Controls.Controls.SynEdControl control, int nLine)
		{
			return 0;
		}

		public override bool OpenIntellisenseOnUserInput(Controls.Controls.SynEdControl syned)
		{
			return false;
		}

		public override bool ReplaceIntelliSenseToken(Controls.Controls.SynEdControl control, Controls.Controls.Token token)
		{
			return false;
		}

		#endregion

		protected override void HandleToken(Controls.Controls.ITokenHandler tokenHandler, byte nId, int nLine, string stLine, int nLineOffset, int nLength, Graphics graphics)
		{
			ProjectCompare.DiffState diffState;
			ProjectCompare.AcceptState acceptState;
			// The callback is asked again for each token, keyed by line. A None state or any other
			// value not handled below keeps the syntax id from the base class.
			this._textDiffCallback(nLine, out diffState, out acceptState);

			switch (diffState)
			{
				case ProjectCompare.DiffState.Added:
					nId = DIFF_ADDED;
					break;
				case ProjectCompare.DiffState.Changed:
					nId = DIFF_CHANGED;
					break;
				case ProjectCompare.DiffState.Deleted:
					nId = DIFF_DELETED;
					break;
			}

			// Example: the comment token "(* a b *)" has length 9 and contains spaces, so it goes
			// out as nine one-character tokens: three WHITESPACE and six carrying nId. A token
			// with no space or tab takes the single call below.
			if (stLine.IndexOf(' ', nLineOffset, nLength) >= 0 || stLine.IndexOf('\t', nLineOffset, nLength) >= 0)
			{
				for (int i = nLineOffset; i < nLineOffset + nLength; i++)
				{
					char ch = stLine[i];
					if (ch == '\t')
					{
						tokenHandler.HandleToken(Controls.Controls.Token.TAB, i, 1, graphics, null);
					}
					else if (ch == ' ')
					{
						tokenHandler.HandleToken(Controls.Controls.Token.WHITESPACE, i, 1, graphics, null);
					}
					else
					{
						tokenHandler.HandleToken(nId, i, 1, graphics, null);
					}
				}
			}
			else
			{
				// Zero-length tokens are dropped. The loop above never sees one, because IndexOf
				// has to find a character inside the span first.
				if (nLength > 0)
				{
					tokenHandler.HandleToken(nId, nLineOffset, nLength, graphics, null);
				}
			}
		}

		#region Quick tip methods

		public override bool QueryContinueQuickTip(Controls.Controls.SynEdControl syned, int position, ref Controls.Controls.QuickTipData quickTipData, ref int quickTipPosition)
		{
			return false;
		}

		public override void QueryStartQuickTip(Controls.Controls.SynEdControl syned, int position)
		{
		}

		#endregion

		/// <summary>
		/// These diff ids sit between the base syntax ids (10 to 25) and ERROR (100), so they do
		/// not collide with them.
		/// </summary>
		public static readonly byte DIFF_ADDED = 50;
		public static readonly byte DIFF_CHANGED = 51;
		public static readonly byte DIFF_DELETED = 52;

		private TextDiffCallbackHandler _textDiffCallback;
	}
}
