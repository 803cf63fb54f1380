/*
 * Undo and redo support for the project tree: a native undo manager is attached or detached, edit
 * actions are collected between BeginGroupAction and EndGroupAction, and command actions between
 * their own Begin and End calls.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface
{
   /// <summary>
   /// Flags enum, so its values combine: NetworkConfig | HardwareConfig is 3.
   /// </summary>
   [Flags]
    public enum ProductConfigType
    {
        None = 0,
        NetworkConfig = 1,
        HardwareConfig = 2
    }

    public delegate void UndoRedoEventHandler(object sender, UndoRedoEventArgs e);

    public interface IProjectTreeUndoManager : IConfigUndoManager
    {
        void AttachNativeUndoManager();

        void UnattachNativeUndoManager();

        /// <summary>
        /// Besides its bool result, it hands back an action type through an out parameter.
        /// </summary>
        bool BeginGroupAction(out EditActionType actionType);

        void AddGroupAction(IEditorConfigAction configAction);

        void EndGroupAction();

        void BeginCommandAction(EditActionType actionType);

        void EndCommandAction();

        /// <summary>
        /// 是否要跳过当前操作针对 Undo/Redo 进行的额外处理操作
        /// </summary>
        /// <returns> True, 要跳过当前操作针对 Undo/Redo 进行的额外处理操作, 比如: Connect 不需要在这里进行设备替换操作
        ///           False, 要继续进行当前操作针对 Undo/Redo 进行的额外处理操作
        /// </returns>
        bool SkipCurrentAction();

        uint GetCurrentActionGroupId();

        bool IsCommandAction(EditActionType actionType);
    }

    /// <summary>
    /// The second version adds deferring an action and compound actions that open with a given
    /// action.
    /// </summary>
    public interface IProjectTreeUndoManager2 : IProjectTreeUndoManager, IConfigUndoManager
    {
        void DeferAction(IEditorConfigAction configAction);

        void BeginCompoundAction(IEditorConfigAction configAction);
        void EndCompoundAction();

    }
}
