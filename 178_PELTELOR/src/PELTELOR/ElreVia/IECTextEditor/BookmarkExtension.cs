/*
 * Draws a cyan box on each editor line that holds a bookmark for this editor's project and object.
 * It keeps a set of line numbers in step with the bookmark manager's BookmarkSet and
 * BookmarkCleared events. Initialize fills the set and subscribes to the events, and Uninitialize
 * removes those subscriptions.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using Utilities = PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
	internal class BookmarkExtension : TextAreaExtension
	{
		public void Initialize(IECTextEditor textEditor)
		{
			if (textEditor == null)
				throw new ArgumentNullException("textEditor");

			_textEditor = textEditor;
			// The handlers are subscribed before existing bookmarks are read. A bookmark that
			// arrives in between may be added twice, which does no harm because the line set
			// ignores duplicates.
			APEnvironment.BookmarkMgr.BookmarkSet += new Bookmarks.BookmarkEventHandler(OnBookmarkSet);
			APEnvironment.BookmarkMgr.BookmarkCleared += new Bookmarks.BookmarkEventHandler(OnBookmarkCleared);

			Bookmarks.IBookmark[] bookmarks = APEnvironment.BookmarkMgr.GetBookmarks(_textEditor.ProjectHandle, _textEditor.ObjectGuid);
			System.Diagnostics.Debug.Assert(bookmarks != null);

			foreach (Bookmarks.IBookmark bookmark in bookmarks)
				AddBookmarkPosition(bookmark.Position); 

		}

		public void Uninitialize()
		{
			APEnvironment.BookmarkMgr.BookmarkSet -= new Bookmarks.BookmarkEventHandler(OnBookmarkSet);
			// Removing with a new delegate works because delegates compare by target and method.
			APEnvironment.BookmarkMgr.BookmarkCleared -= new Bookmarks.BookmarkEventHandler(OnBookmarkCleared);
		}

		public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
		{
			base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

			if (_textEditor != null && IsBookmarkLine(nPhysicalLine))
			{
				// With nStart 10, nEnd 110, y 40 and line height 18, the rectangle is at x 12, y
				// 43, 96 wide and 12 high, inset from the line.
				Rectangle rect = new Rectangle(nStart + 2, y + 3, nEnd - nStart - 4, _textEditor.SynEdControl.TextArea.LineHeight - 6);

				g.FillRectangle(Brushes.Cyan, rect);
				g.DrawRectangle(Pens.DarkCyan, rect);
			}
		}


		#region Bookmark

		/// <summary>
		/// Used as a set of physical line numbers: only keys matter, and values stay null.
		/// </summary>
		private Hashtable _bookmarkLines = new Hashtable();
		private IECTextEditor _textEditor;

		private void AddBookmarkPosition(long nPosition)
		{
			int nLine = GetLineByPosition(nPosition);
			if (nLine >= 0)
			{
				_bookmarkLines[nLine] = null;
				_textEditor.SynEdControl.MarginArea.Repaint();
			}
		}

		private void RemoveBookmarkPosition(long nPosition)
		{
			int nLine = GetLineByPosition(nPosition);
			_bookmarkLines.Remove(nLine);
			_textEditor.SynEdControl.MarginArea.Repaint();
		}

	
		private bool IsBookmarkLine(int nPhysicalLine)
		{
			return _bookmarkLines.ContainsKey(nPhysicalLine);
		}

		/// <summary>
		/// The offset part of the position is discarded, so any position on a line maps to that
		/// line; a negative result means the id was not found.
		/// </summary>
		private int GetLineByPosition(long nPosition)
		{
			long lObjectId;
			short nOffset;
			Utilities.PositionHelper.SplitPosition(nPosition, out lObjectId, out nOffset);

			return _textEditor.GetTextDocument(false).FindLineById(lObjectId);
		}


		private void OnBookmarkSet(object sender, Bookmarks.BookmarkEventArgs e)
		{
			// Filters manager-wide events so only bookmarks in this editor's project and object
			// change the set.
			if (_textEditor.ProjectHandle == e.Bookmark.ProjectHandle && _textEditor.ObjectGuid == e.Bookmark.ObjectGuid)
				AddBookmarkPosition(e.Bookmark.Position);
		}

		private void OnBookmarkCleared(object sender, Bookmarks.BookmarkEventArgs e)
		{
			if (_textEditor.ProjectHandle == e.Bookmark.ProjectHandle && _textEditor.ObjectGuid == e.Bookmark.ObjectGuid)
				RemoveBookmarkPosition(e.Bookmark.Position);
		}

		#endregion
	}
}
