/*
 * Keeps the parameter list editor's undo and redo history and raises the matching list events. It
 * also gives the host a factory that creates the editor. Each recorded insert, remove, move or
 * comment edit pushes an action object onto _undoStack and empties _redoStack. Undo and Redo pop
 * an action, run it against this editor and push it onto the other stack. The actions then call
 * back into AfterUndoRedoAction or AfterCommentUndoRedoAction to redraw the tree view and restore
 * a selection. Undo and redo are offered only while _parameterListState is
 * ParameterListState.Standard.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Settings;
    using PELTELOR.ElreVia.Core.Views;
    using ALDARIO;
    using ALDARIO.CmnUtils.GeneralUtils.Communication;
    using ALDARIO.CmnUtils.GeneralUtils.Conversion;
    using ALDARIO.CmnUtils.GeneralUtils.Device;
    using ALDARIO.Combivis.Base;
    using ALDARIO.Combivis.Base.Communication;
    using ALDARIO.Combivis.Base.ParameterList.Conversion;
    using ALDARIO.Combivis.Base.ParameterList.Conversion.Converters;
    using ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo;
    using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
    using ALDARIO.Combivis.Base.ParameterList.StorageModel;
    using ALDARIO.Combivis.Base.ParameterList.StorageModel.JsonDataContracts;
    using ALDARIO.Combivis.CommonUtilities.OnlineHelp;
    using ALDARIO.Combivis.ALDARIOControlLibrary.Controls;
    using ALDARIO.Combivis.ALDARIOControlLibrary.Utilities.DesignTime;
    using ALDARIO.Combivis.Options;
    using ALDARIO.Combivis.ProjectArchive;
    using ALDARIO.Combivis.Utilities;
    using ALDARIO.Combivis.Utilities.Events;
    using ALDARIO.Combivis.Utilities.InFlashPackages;
    using ALDARIO.Combivis.Utilities.TreeTable;
    using ALDARIO.Combivis.Utilities.Validation;
    using ALDARIO.CommonUtilities;
    using ALDARIO.CommonUtilities.Validation;
    using ALDARIO.Csp.ObjectUpdate;
    using ALDARIO.Csp.ObjectUpdate.CccModel;
    using ALDARIO.ParameterModel;
    using ALDARIO.Utilities.Icons;
    // (a type of the list-view library, not a namespace) using ObjectListView;
    using Parameterization;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    using Timer = System.Windows.Forms.Timer;

    // ReSharper disable once CheckNamespace
    /// <summary>
    /// Implementation of the custom parameter list editor.
    /// </summary>
    public partial class ALDARIOParameterListEditor : UserControl, IEditor, IEditorView, IView, IKEBCommClient, IKEBPrintableEditor, IHasAssociatedOnlineHelpTopic
    {
        private enum RemoveParametersSpeedUpApproach
        {
            RemoveAll,
            RemoveSelected
        }

        private static readonly Guid _exportFileStateGuid = new Guid("{B9781DE4-032E-4A47-9998-5F3925C08553}");

        #region UndoRedo events defined

        /// <summary> Event queue for all listeners interested in ParametersRemoved events. </summary>
        public event EventHandler<ParameterListInsertRemoveEventArgs> ParametersRemoved;

        /// <summary> Event queue for all listeners interested in ParametersInserted events. </summary>
        public event EventHandler<ParameterListInsertRemoveEventArgs> ParametersInserted;

        /// <summary> Event queue for all listeners interested in ParametersMoved events. </summary>
        public event EventHandler<ParameterListMoveEventArgs> ParametersMoved;

        #endregion

        /// <summary>
        /// Records the removal as undoable. The three-argument overload with undoable set to false
        /// only updates the caption and raises the event.
        /// </summary>
        private void OnParametersRemoved(IList<int> indices, IList<IParameterListEntry> parameters)
        {
            this.OnParametersRemoved(indices, parameters, true);
        }

        /// <summary>
        /// When undoable is true, the removal is recorded and the redo history is dropped, because
        /// actions on the redo stack describe a list state that no longer exists after this new
        /// edit. The caption refresh and the ParametersRemoved event happen in both cases.
        /// </summary>
        private void OnParametersRemoved(IList<int> indices, IList<IParameterListEntry> parameters, bool undoable)
        {
            if (undoable)
            {
                _undoStack.Push(new RemoveParametersAction(indices, parameters));
                _redoStack.Clear();
            }

            SystemInstances.Engine.Frame.UpdateCaption(this);

            // The delegate is copied to a local so that the null check and the call see the same
            // invocation list, even if a listener unsubscribes in between.
            var handler = ParametersRemoved;

            if (handler != null)
            {
                handler(this, new ParameterListInsertRemoveEventArgs(indices, parameters));
            }
        }

        /// <summary>
        /// Records the insertion as undoable; the overload below does the work.
        /// </summary>
        private void OnParametersInserted(IList<int> indices, IList<IParameterListEntry> parameters)
        {
            this.OnParametersInserted(indices, parameters, true);
        }

        /// <summary>
        /// Mirrors the removal path: with undoable true an InsertParametersAction is pushed and the
        /// redo history is cleared. The caption update and ParametersInserted follow either way.
        /// </summary>
        private void OnParametersInserted(IList<int> indices, IList<IParameterListEntry> parameters, bool undoable)
        {
            if (undoable)
            {
                _undoStack.Push(new InsertParametersAction(indices, parameters));
                _redoStack.Clear();
            }

            SystemInstances.Engine.Frame.UpdateCaption(this);

            var handler = ParametersInserted;

            if (handler != null)
            {
                handler(this, new ParameterListInsertRemoveEventArgs(indices, parameters));
            }
        }

        /// <summary>
        /// Moves are always recorded and, unlike inserts and removals, do not refresh the caption
        /// here. The action takes the new indices first and the removed indices second. The event
        /// args take the removed indices first, so their Indices hold the old positions and
        /// NewIndices the new ones.
        /// </summary>
        private void OnParametersMoved(IList<int> newNodeIndices, IList<int> removedIndices, IList<IParameterListEntry> parameters)
        {
            _undoStack.Push(new MoveParametersAction(newNodeIndices, removedIndices, parameters));
            _redoStack.Clear();

            var handler = ParametersMoved;
            if (handler != null)
            {
                handler(this, new ParameterListMoveEventArgs(removedIndices, newNodeIndices, parameters));
            }
        }

        /// <summary>
        /// A comment edit is recorded for undo and clears the redo history. It raises no list
        /// event, since no entry was inserted, removed or moved.
        /// </summary>
        private void OnCommentChanged(ALDARIOParameterListNode parameterNode, string oldComment, string newComment)
        {
            _undoStack.Push(new ChangeCommentAction(parameterNode, oldComment, newComment));
            _redoStack.Clear();
        }

        /// <summary>
        /// Enables the undo command: the history must be non-empty and the list must be in its
        /// standard state.
        /// </summary>
        private bool IsUndoPossible
        {
            get { return _undoStack.Count > 0 && _parameterListState == ParameterListState.Standard; }
        }

        /// <summary>
        /// Does not check the list state itself; callers rely on IsUndoPossible for that. The
        /// action is popped before it runs, so if action.Undo throws, the action ends up on neither
        /// stack.
        /// </summary>
        private void Undo()
        {
            if (_undoStack.Count > 0)
            {
                var action = _undoStack.Pop();
                action.Undo(this);
                _redoStack.Push(action);
            }
        }

        /// <summary>
        /// Applies the same rule as IsUndoPossible to the redo history.
        /// </summary>
        private bool IsRedoPossible
        {
            get { return _redoStack.Count > 0 && _parameterListState == ParameterListState.Standard; }
        }

        /// <summary>
        /// Inverse of Undo: a redone action goes back onto the undo stack, so Undo, Redo, Undo
        /// applies the same action each time.
        /// </summary>
        private void Redo()
        {
            if (_redoStack.Count > 0)
            {
                var action = _redoStack.Pop();
                action.Redo(this);
                _undoStack.Push(action);
            }
        }

        /// <summary>
        /// Called by ChangeCommentAction after it writes a comment. It repaints only that row,
        /// makes it the single selected row and scrolls it into view at the remembered column.
        /// </summary>
        internal void AfterCommentUndoRedoAction(ALDARIOParameterListNode editedNode)
        {
            // A negative _currentColumnIndex means no column is current, so column 0 is used for
            // scrolling instead.
            var currentColumnIndex = _currentColumnIndex >= 0 ? _currentColumnIndex : 0;

            this.refreshNodeDisplay(editedNode, false);

            var refreshedViewNode = treeTableViewParameters.GetViewNode(editedNode);

            // Clears every other selection so the edited row ends up as the only selected one.
            foreach (TreeTableViewNode viewNode in treeTableViewParameters.Nodes)
            {
                if (viewNode != refreshedViewNode)
                {
                    viewNode.Selected = false;
                }
            }

            refreshedViewNode.Selected = true;
            refreshedViewNode.EnsureVisible(currentColumnIndex);
        }

        /// <summary>
        /// Called by the list actions after they change the entries. It redraws the whole view,
        /// selects the given rows and recomputes the state that depends on the entries. Each index
        /// must be valid for the rebuilt view's Nodes, or the indexer throws.
        /// </summary>
        internal void AfterUndoRedoAction(IList<int> indicesToSelect)
        {
            try
            {
                var currentColumnIndex = _currentColumnIndex >= 0 ? _currentColumnIndex : 0;

                // Updates are batched so the full redraw and the selection changes repaint once.
                // The finally block ends the batch even if a step throws.
                this.treeTableViewParameters.BeginUpdate();
                this.treeTableViewParameters.SuspendLayout();

                this.updateDisplay();

                // A null or empty list leaves the selection as updateDisplay left it and does not
                // change _currentColumnIndex.
                if (indicesToSelect != null && indicesToSelect.Count > 0)
                {
                    foreach (var indexToSelect in indicesToSelect)
                    {
                        this.treeTableViewParameters.Nodes[indexToSelect].Selected = true;
                    }

                    // Only the last index in the list gets scrolling and focus. For indices {3,
                    // 7}, both rows are selected and row 7 is focused.
                    this.treeTableViewParameters.Nodes[indicesToSelect[indicesToSelect.Count - 1]].EnsureVisible(currentColumnIndex);
                    this.treeTableViewParameters.Nodes[indicesToSelect[indicesToSelect.Count - 1]].Focus(currentColumnIndex);
                    // Stores the resolved column, so a negative value becomes 0 once rows have
                    // been selected.
                    _currentColumnIndex = currentColumnIndex;
                }

                // These run after every list change because they depend on which entries are
                // present and in what order.
                rebuildContinousReadingRingList();
                updateConversionHints();
                updateListDeviceAssignmentRecommendation();
            }
            finally
            {
                this.treeTableViewParameters.EndUpdate();
                this.treeTableViewParameters.ResumeLayout();
            }
        }
    }

    /// <summary>
    /// A factory class which is used to create the editor model.
    /// </summary>
    [TypeGuid("{1B5DBF3F-957C-4219-8B11-CCA39502EFDF}")]
    class ALDARIOParameterListEditorViewFactory : IModelessEditorViewFactory, IEditorViewFactory
    {
        /// <summary>
        /// Creates the instance.
        /// </summary>
        public IEditorView Create()
        {
            // Each call returns a new, independent editor instance.
            return new ALDARIOParameterListEditor();
        }

        /// <summary>
        /// Determines whether the specified type is an accepted object type for the editor..
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="embeddedObjectTypes">The embedded object types.</param>
        /// <returns>
        /// <c>True</c> if the specified object type is an accepted object type for the editor; otherwise, <c>False</c>.
        /// </returns>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Only the object type decides the result; embeddedObjectTypes is not consulted.
            // Subclasses of PelteVia are accepted too.
            return typeof(ALDARIO.Combivis.Base.ParameterList.StorageModel.PelteVia).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get
            {
                return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListEditorFactoryDescription;
            }
        }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <value>
        /// The large icon.
        /// </value>
        public Icon LargeIcon
        {
            get
            {
                return IconList.ALDARIO_Parameterlist;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return ALDARIO.Combivis.Base.Properties.Resources.rsParameterListEditorFactoryName;
            }
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <value>
        /// The small icon.
        /// </value>
        public Icon SmallIcon
        {
            get
            {
                return IconList.ALDARIO_Parameterlist_Small;
            }
        }
    }
}
