// Written for this build: part of 004's own code that was not shipped (the sequence editor as its cells and commands use it).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The sequence editor (a subeditor of the module instance editor) as its cells and commands use it.</summary>
    public interface IModuleStepEditor
    {
        /// <summary>Whether the application of the sequence is logged in (then it is not edited).</summary>
        bool IsOnline { get; }

        OnlineState OnlineState { get; }

        /// <summary>The cell the user pressed the mouse on last.</summary>
        GfxCell RightClickedCell { get; }

        GfxCellCollection SelectedCells { get; }

        IUndoManager UndoManager { get; }

        /// <summary>Set while the editor itself changes the instances (their changes then keep the undo steps).</summary>
        bool MSEEdit { get; set; }

        MSEGfxControl MSEGfxControl { get; }

        IModuleInstanceEditor ModuleInstanceEditor { get; }

        /// <summary>The step of the instance; null when the editor shows none.</summary>
        ISequenceStep GetSequenceStep(IModuleInstanceObject mio);

        /// <summary>Builds the steps and cells again from the instance shown.</summary>
        void ReloadWithOldObject();

        void SetModuleInstanceName(IMSETextCell cell, string Name);

        void SetModuleInstanceData(IMSEParamCell cell, string Value);

        void SetModuleInstanceData(IMSECommentCell cell, string Value);

        void SetModuleInstanceData(IMSEIOCell cell, IIoConnection newCon);
    }
}
