// Written for this build: part of 004's own code that was not shipped (a step of the sequence the editor shows).
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>A step of the sequence the editor shows: a module instance, the steps before and after it, its place in the grid and its cell.</summary>
    public interface ISequenceStep
    {
        IModuleInstance Instance { get; }

        /// <summary>The editor that shows the step.</summary>
        IModuleStepEditor ParentMSE { get; }

        /// <summary>The steps that follow this one.</summary>
        IList<ISequenceStep> Childs { get; }

        /// <summary>The steps this one follows.</summary>
        IList<ISequenceStep> Parents { get; }

        /// <summary>The slots of the instance that refer to other instances (shown as references in its cell).</summary>
        IList<IModuleSlotObject> References { get; }

        /// <summary>The column in the grid.</summary>
        int X { get; set; }

        /// <summary>The row in the grid.</summary>
        int Y { get; set; }

        /// <summary>The cell that shows the step; null until the editor's control made it.</summary>
        IMSECell Cell { get; set; }

        /// <summary>The colour of the line that leads to the step.</summary>
        Color ConnectionLineColor { get; set; }

        /// <summary>The rows the step and the steps after it take (the longest way down).</summary>
        int SequenceHeightAfter();

        /// <summary>The columns the steps after this one take beside its own column, counting only instances below <paramref name="scope"/> (null: all).</summary>
        int SequenceWidthAfter(IModuleInstance scope);
    }
}
