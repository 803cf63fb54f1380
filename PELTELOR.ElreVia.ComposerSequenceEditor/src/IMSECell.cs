// Written for this build: part of 004's own code that was not shipped (a step's cell as the editor and its commands use it).
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The cell (tile) of a step of the sequence.</summary>
    public interface IMSECell
    {
        ISequenceStep Sequence { get; set; }

        IModuleStepEditor ModuleStepEditor { get; }

        Point Location { get; set; }

        Size Size { get; set; }

        Rectangle AbsoluteBounds { get; }

        /// <summary>The cell's text lines (its sub-cells).</summary>
        GfxCellCollection Cells { get; }

        bool Printing { get; }

        float Scale { get; }

        /// <summary>Whether a line with an arrow leads to the cell.</summary>
        bool ToArrow { get; }

        /// <summary>The points the lines to the next steps start at (the middle one: straight down), in the cell's coordinates.</summary>
        Point[] PFrom { get; }

        /// <summary>The points the lines from the steps before end at, in the cell's coordinates.</summary>
        Point[] PTo { get; }

        /// <summary>Whether the step's variable says the step is active (online).</summary>
        bool IsOnlineActive { get; }

        /// <summary>The step's breakpoint variable (online); setting it writes the variable.</summary>
        bool OnlineBreakpoint { get; set; }

        /// <summary>Whether the sequence stopped at the step's breakpoint (online).</summary>
        bool IsOnlineBreakpointActive { get; }

        bool HasOnlineActiveMode { get; }

        bool HasOnlineBreakpointMode { get; }

        bool IsBranch();

        bool IsParallel();

        Point Scaled(Point p);

        Rectangle Scaled(Rectangle r);

        int Scaled(int i);

        Size Scaled(Size s);

        void CenterViewToCell();

        /// <summary>A watch of the expression below the step's function block instance in the online application.</summary>
        IOnlineVarRef2 CreateOnlineVar(string stExpr);

        void Dispose(bool disposing);
    }
}
