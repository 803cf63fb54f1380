using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    // This enum stands twice in the part; the fuller copy (IValidator.cs) is built, this one is left out.
#if DUPLICATE_TYPE_LEFT_OUT
    /// <summary>
    /// Config action types.
    /// </summary>
    public enum EditActionType
    {
        /// <summary>
        /// Normal Action : Add, Remove, Load etc.
        /// </summary>
        NormalActionProcess = 0,

        /// <summary>
        /// Undo Action
        /// </summary>
        UndoActionProcess,

        /// <summary>
        /// Redo Action
        /// </summary>
        RedoActionProcess
    }
#endif

    /// <summary>
    /// Configuration actions
    /// </summary>
    public interface IEditorConfigAction : IConfigAction
    {
        /// <summary>
        /// Gets or sets the action id.
        /// </summary>
        /// <value>
        /// The action id.
        /// </value>
        uint ActionId { get; set; }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <returns></returns>
        bool CanExecute();

        /// <summary>
        /// Rollback this instance.
        /// </summary>
        void Rollback();

        /// <summary>
        /// Update action information
        /// </summary>
        /// <param name="node"></param>
        /// <param name="type"></param>
        void UpdateActionInfo(IPSNode node, EditActionType type);

        /// <summary>
        /// Gets the node in action.
        /// </summary>
        /// <value>
        /// The node in action.
        /// </value>
        IPSNode NodeInAction { get; }

        /// <summary>
        /// Gets the type of the action.
        /// </summary>
        /// <value>
        /// The type of the action.
        /// </value>
        EditActionType ActionType { get; }

        /// <summary>
        /// Called when [device node change] for upload
        /// to update the Station Id and GUID
        /// </summary>
        void UpdateStationId();

        /// <summary>
        /// Native config action applied in current action
        /// </summary>
        INativeConfigAction NativeAction { get; set; }
    }
}
