/*
 * Fills the current statement's source range in yellow on its line, for any call-stack frame,
 * since the stack-top flag is not checked.
 */
using System.Drawing;

using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
	internal class CurrentStatementTextAreaExtension : CurrentStatementExtension
	{
		public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
		{
			base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
			// A value of -1 means the range ends at the offset plus the statement length; with
			// localization active, the line's end offset replaces that length.
			int lenOfPhysicalLine = -1;
			if (_textEditor != null && _textEditor.LocalizationActive)
				lenOfPhysicalLine = _textEditor.GetTextDocument(false).GetLineEndOffset(nPhysicalLine);
			if (_bHasCurrentStatement && _nCurrentProjectHandle == _textEditor.ProjectHandle && _currentObjectGuid == _textEditor.ObjectGuid
				&& _stCurrentInstancePath == _textEditor.OnlineState.InstancePath && _nCurrentLine == nPhysicalLine)
			{
				int startX = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, _nCurrentOffset).X;
				int endX = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, _nCurrentOffset + (lenOfPhysicalLine >= 0 ? lenOfPhysicalLine : _nCurrentLength)).X;
				g.FillRectangle(Brushes.Yellow, startX, y, endX - startX, _textEditor.SynEdControl.TextArea.LineHeight);
			}
		}
	}
}
