/*
 * Event data carrying the editor configuration actions involved in an undo or redo.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Undo/Redo操作後のイベント属性クラス
    /// </summary>
    public class UndoRedoEventArgs : EventArgs
    {
        /// <summary>
        /// EditorConfigActionのリスト
        /// </summary>
        private readonly List<IEditorConfigAction> _actionList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="actionList">操作リスト</param>
        public UndoRedoEventArgs(List<IEditorConfigAction> actionList)
        {
            // The caller's list is kept by reference, not copied, and ActionList returns that same
            // instance, so changes by the caller or any handler are visible to all.
            _actionList = actionList;
        }

        /// <summary>
        /// EditorConfigActionのリスト
        /// </summary>
        public List<IEditorConfigAction> ActionList
        {
            get { return _actionList; }
        }
    }
}
