/*
 * Fills the current statement's text span in yellow, from its offset to offset plus length, when
 * the cached statement belongs to this editor's project, object and instance path; unlike the
 * margin arrow, it ignores the stack-top flag and the implicit return.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.IECTextEditor
{
  internal class CurrentStatementTextAreaExtension : CurrentStatementExtension
  {
    public override void PaintValidLine (Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine (g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
      if (_bHasCurrentStatement
        && _nCurrentProjectHandle == _textEditor.ProjectHandle
        && _currentObjectGuid == _textEditor.ObjectGuid
        && _stCurrentInstancePath == _textEditor.OnlineState.InstancePath
        && _nCurrentLine == nPhysicalLine)
      {
        int nX1;
        int nX2;
        Point pt = (Point)_textEditor.SynEdControl.OffsetToXY (nPhysicalLine, _nCurrentOffset);
        nX1 = pt.X;
        nX2 = ((Point)_textEditor.SynEdControl.OffsetToXY (nPhysicalLine, _nCurrentOffset + _nCurrentLength)).X;
        g.FillRectangle (Brushes.Yellow, nX1, y, nX2 - nX1, _textEditor.SynEdControl.TextArea.LineHeight);
      }
    }
  }
}
