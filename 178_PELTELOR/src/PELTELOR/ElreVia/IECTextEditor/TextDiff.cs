using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// A text in which each line is marked as added, changed or deleted (a few lines are virtual, i.e.
	/// deleted lines from left text are displayed also in right text).
	/// </summary>
	internal class TextDiff
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TextDiff"/> class.
		/// </summary>
		/// <param name="stLeftText">The content of the left text (the text containing the declaration and as base for the declaration update).</param>
		/// <param name="stRightText">The content of the right text (the text in which the declaration changed).</param>
		/// <param name="bIgnoreWhitespace">Whether to ignore whitespace when comparing.</param>
		/// <param name="bIgnoreComments">Whether to ignore comments when comparing.</param>
		/// <param name="bOpposeChanges">
		/// Whether to oppose changes, i.e. in the case of one line changed on left
		/// and another different line changed on right, 2 change-directives will
		/// be returned instead of merging these changes to one change-directive.
		/// </param>
		internal TextDiff(string stLeftText, string stRightText, bool bIgnoreWhitespace, bool bIgnoreComments, bool bOpposeChanges)
		{
			if (stLeftText == null)
			{
				throw new ArgumentNullException("stLeftText");
			}
			if (stRightText == null)
			{
				throw new ArgumentNullException("stRightText");
			}

			this._stLeftText = stLeftText;
			this._stRightText = stRightText;
			this._bIgnoreWhitespace = bIgnoreWhitespace;
			this._bIgnoreComments = bIgnoreComments;
			this._bOpposeChanges = bOpposeChanges;
		}

		/// <summary>
		/// Returns the number of virtual lines.
		/// </summary>
		/// <returns>The number of virtual lines.</returns>
		/// <remarks>
		/// If one text has lines to be not shown (added by the other text), a virtual line
		/// count is needed for displaying these lines (the view needs to extend).
		/// </remarks>
		internal int GetVirtualLineCount()
		{
			Calculate();
			return this._diffItems.Length;
		}

		/// <summary>
		/// Returns the virtual left text.
		/// </summary>
		/// <returns>The virtual left text.</returns>
		internal string GetVirtualLeftText()
		{
			Calculate();
			StringBuilder sbVirtualLeftText = new StringBuilder();
			// Lines with nothing on this side are written as empty lines, so the text keeps one
			// line per virtual line and stays aligned with the other side.
			for (int i = 0; i < this._diffItems.Length; i++)
			{
				string stVirtualLineText = GetVirtualLeftLineText(i);
				if (stVirtualLineText == null)
				{
					stVirtualLineText = String.Empty;
				}
				sbVirtualLeftText.AppendLine(stVirtualLineText);
			}
			return sbVirtualLeftText.ToString();
		}

		/// <summary>
		/// Returns the virtual right text.
		/// </summary>
		/// <returns>The virtual right text.</returns>
		internal string GetVirtualRightText()
		{
			Calculate();
			StringBuilder sbVirtualRightText = new StringBuilder();
			for (int i = 0; i < this._diffItems.Length; i++)
			{
				string stVirtualLineText = GetVirtualRightLineText(i);
				if (stVirtualLineText == null)
				{
					stVirtualLineText = String.Empty;
				}
				sbVirtualRightText.AppendLine(stVirtualLineText);
			}
			return sbVirtualRightText.ToString();
		}

		/// <summary>
		/// Returns the virtual left line text of a virtual line.
		/// </summary>
		/// <param name="nVirtualLine">The virtual line index.</param>
		/// <returns>The virtual left line text or (or <c>null</c> when it does not exist on this side.</returns>
		internal string GetVirtualLeftLineText(int nVirtualLine)
		{
			Calculate();
			ProjectCompare.IDiffItem diffItem = this._diffItems[nVirtualLine];
			switch (diffItem.DiffState)
			{
				case ProjectCompare.DiffState.Added:
					// An added line belongs only to the left text. Accepting it removes it from
					// the virtual left text, and while undecided it stays in.
					ProjectCompare.AcceptState addedAcceptState = this._acceptStates[nVirtualLine];
					switch (addedAcceptState)
					{
						case ProjectCompare.AcceptState.Accepted:
							return null;
						case ProjectCompare.AcceptState.Undecided:
							return ((DiffLine)diffItem.LeftItem).Text;
						default:
							Debug.Fail("Unexpected accept-state");
							return null;
					}

				case ProjectCompare.DiffState.Changed:
					ProjectCompare.AcceptState acceptState = this._acceptStates[nVirtualLine];
					switch (acceptState)
					{
						// An accepted change shows the right line on the left side. The right side
						// may be absent, which makes this a virtual empty line.
						case ProjectCompare.AcceptState.Accepted:
							#region Accepted
							if (diffItem.RightItem == null)
							{
								return null;
							}
							else
							{
								return ((DiffLine)diffItem.RightItem).Text;
							}
						#endregion
						case ProjectCompare.AcceptState.Undecided:
							#region Undecided
							if (diffItem.LeftItem == null)
							{
								return null;
							}
							else
							{
								return ((DiffLine)diffItem.LeftItem).Text;
							}
						#endregion
						default:
							Debug.Fail("Unexpected accept-state");
							return null;
					}

				case ProjectCompare.DiffState.Deleted:
					ProjectCompare.AcceptState deletedAcceptState = this._acceptStates[nVirtualLine];
					switch (deletedAcceptState)
					{
						// An accepted deletion brings the right line back into the left text.
						// While it is undecided, the left side has no line here.
						case ProjectCompare.AcceptState.Accepted:
							return ((DiffLine)diffItem.RightItem).Text;
						case ProjectCompare.AcceptState.Undecided:
							return null;
						default:
							Debug.Fail("Unexpected accept-state");
							return null;
					}

				case ProjectCompare.DiffState.None:
					return ((DiffLine)diffItem.LeftItem).Text;

				default:
					Debug.Fail("Unexpected diff-state");
					return null;
			}
		}

		/// <summary>
		/// Returns the virtual right line text of a virtual line.
		/// </summary>
		/// <param name="nVirtualLine">The virtual line index.</param>
		/// <returns>The virtual right line text or (or <c>null</c> when it does not exist on this side.</returns>
		internal string GetVirtualRightLineText(int nVirtualLine)
		{
			Calculate();
			ProjectCompare.IDiffItem diffItem = this._diffItems[nVirtualLine];
			switch (diffItem.DiffState)
			{
				case ProjectCompare.DiffState.Added:
					return null;
				case ProjectCompare.DiffState.None:
				case ProjectCompare.DiffState.Changed:
				case ProjectCompare.DiffState.Deleted:
					if (diffItem.RightItem == null)
					{
						return null;
					}
					else
					{
						return ((DiffLine)diffItem.RightItem).Text;
					}
				default:
					Debug.Fail("Unexpected diff-state");
					return null;
			}
		}

		/// <summary>
		/// Returns the diff-state of a virtual line.
		/// </summary>
		/// <param name="nVirtualLine">The virtual line index.</param>
		/// <returns>The diff-state of a virtual line.</returns>
		internal ProjectCompare.DiffState GetDiffState(int nVirtualLine)
		{
			// GetDiffState, GetAcceptState and SetAcceptState do not call Calculate. They need one
			// of the Get... methods or GetVirtualLineCount to have run first, or the array is
			// still null.
			return this._diffItems[nVirtualLine].DiffState;
		}

		/// <summary>
		/// Returns the accept-state of a virtual line.
		/// </summary>
		/// <param name="nVirtualLine">The virtual line index.</param>
		/// <returns>The accept-state of a virtual line.</returns>
		internal ProjectCompare.AcceptState GetAcceptState(int nVirtualLine)
		{
			return this._acceptStates[nVirtualLine];
		}

		/// <summary>
		/// Sets the accept-state of a virtual line.
		/// </summary>
		/// <param name="nVirtualLine">The virtual line index.</param>
		/// <param name="acceptState">The new accept-state.</param>
		internal void SetAcceptState(int nVirtualLine, ProjectCompare.AcceptState acceptState)
		{
			this._acceptStates[nVirtualLine] = acceptState;
		}

		/// <summary>
		/// Returns the number of added lines.
		/// </summary>
		internal int AdditionsCount
		{
			// The three counts stay zero until Calculate has run.
			get { return this._nAdditionsCount; }
		}

		/// <summary>
		/// Returns the number of deleted lines.
		/// </summary>
		internal int DeletionsCount
		{
			get { return this._nDeletionsCount; }
		}

		/// <summary>
		/// Returns the number of changed lines.
		/// </summary>
		internal int ChangesCount
		{
			get { return this._nChangesCount; }
		}

		/// <summary>
		/// The diff is computed lazily once, on first use. Later calls return at once, so accept
		/// states that were set survive.
		/// </summary>
		private void Calculate()
		{
			if (this._diffItems != null && this._acceptStates != null)
			{
				return;
			}

			ReadOnlyCollection<DiffLine> colLeftLines = TokenizeText(this._stLeftText);
			ReadOnlyCollection<DiffLine> colRightLines = TokenizeText(this._stRightText);

			ProjectCompare.IDiffEngine diffEngine = APEnvironment.CreateDiffEngine();
			Debug.Assert(diffEngine != null);
			this._diffItems = diffEngine.Compare(colLeftLines, colRightLines, Comparer.Singleton,
				this._bIgnoreWhitespace, this._bIgnoreComments, true, this._bOpposeChanges);

			// Every accept state starts at the enum default, which the switches expect to be
			// Undecided.
			this._acceptStates = new ProjectCompare.AcceptState[this._diffItems.Length];

			this._nAdditionsCount = 0;
			this._nDeletionsCount = 0;
			this._nChangesCount = 0;
			foreach (ProjectCompare.IDiffItem diffItem in this._diffItems)
			{
				switch (diffItem.DiffState)
				{
					case ProjectCompare.DiffState.Added:
						this._nAdditionsCount++;
						break;
					case ProjectCompare.DiffState.Changed:
						this._nChangesCount++;
						break;
					case ProjectCompare.DiffState.Deleted:
						this._nDeletionsCount++;
						break;
				}
			}
		}

		private ReadOnlyCollection<DiffLine> TokenizeText(string stText)
		{
			List<DiffLine> lLines = new List<DiffLine>();

			// Comments and whitespace are left out of the token list when they are to be ignored,
			// so lines that differ only in them compare as equal.
			Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, !this._bIgnoreComments, true, true, !this._bIgnoreWhitespace);
			Debug.Assert(scanner != null);

			Core.LanguageModel.ILineScanner lineScanner = APEnvironment.CreateLineScanner();
			Debug.Assert(lineScanner != null);

			Core.LanguageModel.ILineScannerContext lineContext = null;

			//note: Last newline is ignored, i.e. if text ends with "\n", it's like the last line is missing.
			//      But we need to add an empty line, because else this line would never come to view,
			//      because our text box doesn't handle one virtual line more than physical line count.
			System.IO.StringReader reader = new System.IO.StringReader(stText);
			string stLine;
			while ((stLine = reader.ReadLine()) != null)
			{
				Core.LanguageModel.ILineScannerToken[] tokens;
				// The context is carried from line to line, so tokens that span several lines are
				// scanned correctly.
				lineContext = lineScanner.ScanLine(scanner, stLine, lineContext, true, out tokens);

				if (tokens != null)
				{
					DiffToken[] diffTokens = new DiffToken[tokens.Length];
					for (int i = 0; i < tokens.Length; i++)
					{
						diffTokens[i] = new DiffToken(tokens[i].Type, stLine.Substring(tokens[i].LineOffset, tokens[i].Length));
					}
					lLines.Add(new DiffLine(diffTokens, stLine));
				}
				else
				{
					lLines.Add(new DiffLine(new DiffToken[0], String.Empty));
				}
			}
			// ReadLine does not report an empty last line after a final newline. It is added here
			// so that line can be shown and compared.
			if (stText.EndsWith("\n"))
			{
				lLines.Add(new DiffLine(new DiffToken[0], String.Empty));
			}

			return lLines.AsReadOnly();
		}

		private class Comparer : ProjectCompare.IDiffComparer
		{
			private Comparer()
			{ }

			public static readonly Comparer Singleton = new Comparer();

			public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
			{
				DiffLine leftLine = (DiffLine)leftItem;
				DiffLine rightLine = (DiffLine)rightItem;

				// Lines are equal only when their token lists match in count, type and text. The
				// ignore flags take effect earlier, through the scanner in TokenizeText.
				if (leftLine.Tokens.Length != rightLine.Tokens.Length)
				{
					return false;
				}
				for (int i = 0; i < leftLine.Tokens.Length; i++)
				{
					if (leftLine.Tokens[i].Type != rightLine.Tokens[i].Type ||
						leftLine.Tokens[i].Text != rightLine.Tokens[i].Text)
					{
						return false;
					}
				}

				return true;
			}
			public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
			{
				DiffLine line = (DiffLine)item;

				// The hash is built with XOR over types and texts, so lines that compare equal
				// always hash equal. It does not depend on token order, however.
				int nHash = line.GetType().GetHashCode();
				for (int i = 0; i < line.Tokens.Length; i++)
				{
					nHash ^= line.Tokens[i].Type.GetHashCode();
					nHash ^= line.Tokens[i].Text.GetHashCode();
				}

				return nHash;
			}
		}

		private class DiffToken
		{
			internal readonly Core.LanguageModel.TokenType Type;
			internal readonly string Text;

			internal DiffToken(Core.LanguageModel.TokenType type, string stText)
			{
				Type = type;
				Text = stText;
			}
		}

		private class DiffLine
		{
			internal readonly DiffToken[] Tokens;
			internal readonly string Text;

			internal DiffLine(DiffToken[] tokens, string stText)
			{
				Tokens = tokens;
				Text = stText;
			}
		}

		private string _stLeftText;
		private string _stRightText;
		private bool _bIgnoreWhitespace;
		private bool _bIgnoreComments;
		private bool _bOpposeChanges;
		private ProjectCompare.IDiffItem[] _diffItems;
		private ProjectCompare.AcceptState[] _acceptStates;
		private int _nAdditionsCount;
		private int _nDeletionsCount;
		private int _nChangesCount;
	}
}
