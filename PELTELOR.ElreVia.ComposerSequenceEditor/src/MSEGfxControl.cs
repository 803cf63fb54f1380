// Written for this build: part of 004's own code that was not shipped (the control that shows a sequence's cells and the lines between them).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>
    /// The drawing of the sequence editor: one cell per step (a tile for steps and the root, a diamond for branches, a
    /// bar for parallel steps, a thin line for the columns below them) on the host's graphic editor control, the lines
    /// from each step to the steps after it, editing of a cell's text line in place (double click) and picking the
    /// target of a jump (after <see cref="BeginReferenceSet"/>, the next step clicked).
    /// </summary>
    public class MSEGfxControl : UserControl
    {
        readonly GfxControl _gfx = new GfxControl();
        IModuleStepEditor _mse;
        bool _bPrinting;
        float _fScale = 1.0F;
        readonly List<ISequenceStep> _steps = new List<ISequenceStep>();
        readonly List<MSECell> _cells = new List<MSECell>();
        Control _editBox;
        IMSETextCell _editCell;
        IMSEJumpRefCell _referenceToSet;

        /// <summary>The control of the editor on screen (the editor is the one of the steps it gets).</summary>
        public MSEGfxControl()
        {
            _gfx.Dock = DockStyle.Fill;
            Controls.Add(_gfx);
            _gfx.Paint += OnGfxPaint;
            _gfx.CellMouseDown += OnCellMouseDown;
            _gfx.MouseDoubleClick += OnGfxDoubleClick;
        }

        /// <summary>A control of the editor's sequence for printing (drawn in the scale).</summary>
        public MSEGfxControl(IModuleStepEditor mse, bool bPrinting, float fScale)
            : this()
        {
            _mse = mse;
            _bPrinting = bPrinting;
            _fScale = fScale;
        }

        public GfxControl GfxControl
        {
            get { return _gfx; }
        }

        /// <summary>The cell the user pressed a mouse button on last; null when on none.</summary>
        public GfxCell RightClickedCell { get; set; }

        public GfxCellCollection SelectedCells
        {
            get { return _gfx.SelectedCells; }
        }

        /// <summary>The cells of the steps the sequence stopped at (their breakpoint is active).</summary>
        public IEnumerable<IMSECell> OnlineBreakpointActiveCells
        {
            get { return _cells.Where(c => c.IsOnlineBreakpointActive).Cast<IMSECell>().ToList(); }
        }

        /// <summary>Shows the steps: a cell for each (the steps before a step get theirs first), in the editor's scale.</summary>
        public void FillControlWithSequence(IEnumerable<ISequenceStep> steps)
        {
            ResetEditing();
            _referenceToSet = null;
            foreach (MSECell old in _cells)
            {
                _gfx.Paint -= old.OnAdditionalPaint;
                old.Dispose(true);
            }
            _cells.Clear();
            _gfx.Cells.Clear();
            _steps.Clear();
            List<ISequenceStep> all = steps.ToList();
            foreach (ISequenceStep step in InOrder(all))
            {
                IModuleStepEditor mse = _mse ?? step.ParentMSE;
                MSECell cell = CreateCell(mse, step);
                step.Cell = cell;
                _cells.Add(cell);
                _gfx.Cells.Add(cell);
                _gfx.Paint += cell.OnAdditionalPaint;
                _steps.Add(step);
            }
            _gfx.AutoScrollMinSize = _gfx.ContentSize;
            _gfx.Invalidate();
        }

        /// <summary>The steps with each after all the steps before it (those reached from the start first).</summary>
        static IEnumerable<ISequenceStep> InOrder(List<ISequenceStep> steps)
        {
            var pending = steps.ToDictionary(s => s, s => s.Parents.Count(p => steps.Contains(p)));
            var ready = new Queue<ISequenceStep>(steps.Where(s => pending[s] == 0));
            var done = new HashSet<ISequenceStep>();
            while (done.Count < steps.Count)
            {
                if (ready.Count == 0)
                    ready.Enqueue(steps.First(s => !done.Contains(s))); // a step only reached in a circle
                ISequenceStep step = ready.Dequeue();
                if (!done.Add(step))
                    continue;
                yield return step;
                foreach (ISequenceStep child in step.Childs)
                    if (pending.ContainsKey(child) && --pending[child] == 0 && !done.Contains(child))
                        ready.Enqueue(child);
            }
        }

        MSECell CreateCell(IModuleStepEditor mse, ISequenceStep step)
        {
            IModuleInstanceObject mio = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, step.Instance.InstanceGuid);
            IModuleStepDecl decl = mio.MetaData == null ? null : mio.MetaData.GetExtensionDecl(ModuleStepDeclCreator.ID) as IModuleStepDecl;
            if (decl != null && decl.IsParallel)
                return new MSECellParallel(mse, step, _bPrinting, _fScale);
            if (decl != null && decl.IsBranch)
                return new MSECellBranch(mse, step, _bPrinting, _fScale);
            if (decl == null || mio.MetaData == null || decl.IsStep || decl.IsRoot)
                return new MSECellStandard(mse, step, _bPrinting, _fScale);
            return new MSECellEmpty(mse, step, _bPrinting, _fScale);
        }

        /// <summary>Whether a text line is being edited in place.</summary>
        public bool IsEditing()
        {
            return _editBox != null;
        }

        /// <summary>Ends the editing in place without taking the text.</summary>
        public void ResetEditing()
        {
            if (_editBox == null)
                return;
            Control box = _editBox;
            _editBox = null;
            _editCell = null;
            box.Parent?.Controls.Remove(box);
            box.Dispose();
        }

        /// <summary>The next step clicked becomes the target of the jump of the cell.</summary>
        public void BeginReferenceSet(IMSEJumpRefCell cell)
        {
            _referenceToSet = cell;
            _gfx.Cursor = Cursors.Cross;
        }

        /// <summary>Whether a jump waits for its target (see <see cref="BeginReferenceSet"/>).</summary>
        public bool IsSettingReference
        {
            get { return _referenceToSet != null; }
        }

        /// <summary>Makes the step the target of the jump that waits for one; false when none waits.</summary>
        public bool SetReferenceTarget(ISequenceStep target)
        {
            IMSEJumpRefCell cell = _referenceToSet;
            _referenceToSet = null;
            _gfx.Cursor = Cursors.Default;
            if (cell == null || target == null)
                return false;
            IModuleStepEditor mse = ((IMSETextCell)cell).ParentCell.ModuleStepEditor;
            int nProj = Common.PrimaryProject().Handle;
            IModuleInstanceObject owner = cell.ModuleInstanceObject;
            IMetaObjectStub ownerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, owner.InstanceGuid);
            IModuleInstanceObject targetMio = OH.Resolve<IModuleInstanceObject>(nProj, target.Instance.InstanceGuid);
            MSEH.SetReference(ownerStub, cell.Slot, targetMio, cell.ModuleReferenceObject, mse.ModuleInstanceEditor, mse);
            mse.ReloadWithOldObject();
            return true;
        }

        void OnCellMouseDown(object sender, GfxCellMouseEventArgs e)
        {
            RightClickedCell = e.Cell;
            if (e.Mouse.Button == MouseButtons.Left && _referenceToSet != null)
            {
                GfxCell cell = e.Cell;
                while (cell != null && !(cell is IMSECell))
                    cell = cell.ParentCell;
                SetReferenceTarget(cell == null ? null : ((IMSECell)cell).Sequence);
                return;
            }
            if (e.Mouse.Button == MouseButtons.Right && e.Cell != null)
            {
                IFrame frame = APEnvironment.Engine.Frame;
                frame?.DisplayContextMenu(MSEH.GUID_COMPOSER_CMD_CATEGORY, null, null, _gfx, e.Mouse.Location);
            }
        }

        void OnGfxDoubleClick(object sender, MouseEventArgs e)
        {
            BeginEdit(_gfx.HitTest(_gfx.PointToDrawingArea(e.Location)) as IMSETextCell);
        }

        /// <summary>Opens the control to edit the text line in place; false when the line is not edited so (or the sequence is online).</summary>
        public bool BeginEdit(IMSETextCell cell)
        {
            ResetEditing();
            if (cell == null || cell.ParentCell.ModuleStepEditor.IsOnline)
                return false;
            Control box;
            if (!cell.InstanciateEditInputBox(out box) || box == null)
                return false;
            _editBox = box;
            _editCell = cell;
            box.KeyDown += (s, k) =>
            {
                if (k.KeyCode == Keys.Enter)
                    EndEdit(true);
                else if (k.KeyCode == Keys.Escape)
                    EndEdit(false);
            };
            box.Leave += (s, a) => EndEdit(true);
            _gfx.Controls.Add(box);
            box.Focus();
            return true;
        }

        /// <summary>Ends the editing in place; takes the text into the instance when <paramref name="bCommit"/>.</summary>
        public void EndEdit(bool bCommit)
        {
            if (_editBox == null)
                return;
            IMSETextCell cell = _editCell;
            string stText = _editBox.Text;
            ResetEditing();
            if (!bCommit)
                return;
            IModuleStepEditor mse = cell.ParentCell.ModuleStepEditor;
            if (cell is IMSEParamCell)
                mse.SetModuleInstanceData((IMSEParamCell)cell, stText);
            else if (cell is IMSECommentCell)
                mse.SetModuleInstanceData((IMSECommentCell)cell, stText);
            else if (cell is IMSEInstanceTextCell)
                mse.SetModuleInstanceName(cell, stText);
        }

        /// <summary>The lines from each step to the steps after it (below the cells).</summary>
        void OnGfxPaint(object sender, PaintEventArgs e)
        {
            var state = e.Graphics.Save();
            e.Graphics.TranslateTransform(_gfx.AutoScrollPosition.X, _gfx.AutoScrollPosition.Y);
            DrawConnections(e.Graphics);
            e.Graphics.Restore(state);
        }

        /// <summary>Draws the lines from each step's cell to the cells of the steps after it (the graphics are the drawing area's).</summary>
        public void DrawConnections(Graphics g)
        {
            foreach (ISequenceStep step in _steps)
            {
                IMSECell from = _cells.FirstOrDefault(c => c.Sequence == step);
                if (from == null || from.PFrom == null)
                    continue;
                foreach (ISequenceStep child in step.Childs)
                {
                    IMSECell to = _cells.FirstOrDefault(c => c.Sequence == child);
                    if (to == null || to.PTo == null)
                        continue;
                    Point start = Offset(from.AbsoluteBounds.Location, from.PFrom[1]);
                    Point end = Offset(to.AbsoluteBounds.Location, to.PTo[1]);
                    int nMiddle = start.Y + Math.Max(0, (end.Y - start.Y) / 2);
                    using (var pen = new Pen(child.ConnectionLineColor, Math.Max(1, from.Scaled(1))))
                    {
                        g.DrawLines(pen, new[] { start, new Point(start.X, nMiddle), new Point(end.X, nMiddle), end });
                        if (to.ToArrow)
                        {
                            int n = from.Scaled(4);
                            g.FillPolygon(new SolidBrush(child.ConnectionLineColor), new[] { end, new Point(end.X - n, end.Y - n), new Point(end.X + n, end.Y - n) });
                        }
                    }
                }
            }
        }

        static Point Offset(Point origin, Point p)
        {
            return new Point(origin.X + p.X, origin.Y + p.Y);
        }
    }
}
