namespace PELTELOR.ElreVia.CNCEditor {
    using System.Windows.Forms;

    /// <summary>Implementation of the state pattern for the graph editor.</summary>
    interface IInteractionState {
        /// <summary>
        /// Each handler returns the state that handles the next event; returning this keeps the
        /// current state.
        /// </summary>
        IInteractionState OnMouseMove(MouseEventArgs e);
        IInteractionState OnMouseUp(MouseEventArgs e);
        IInteractionState OnMouseDown(MouseEventArgs e);
        IInteractionState OnKeyDown(KeyEventArgs e);
        /// <summary>
        /// Called when the state becomes the current one.
        /// </summary>
        void OnActivate();
    }

}
