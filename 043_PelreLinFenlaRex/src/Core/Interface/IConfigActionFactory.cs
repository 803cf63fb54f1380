using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Factory for creating config actions
    /// </summary>
    public interface IConfigActionFactory
    {
        /// <summary>
        /// Create add action
        /// </summary>
        /// <param name="guidController"></param>
        /// <param name="configElements"></param>
        /// <returns></returns>
        IEditorConfigAction CreateAddAction(Guid guidController, IList<IDeltaObject> configElements);

        /// <summary>
        /// Create delete action
        /// </summary>
        /// <param name="guidController"></param>
        /// <param name="configElements"></param>
        /// <returns></returns>
        IEditorConfigAction CreateDeleteAction(Guid guidController, IList<IDeltaObject> configElements);

        /// <summary>
        /// Create paste action
        /// </summary>
        /// <param name="guidController"></param>
        /// <param name="copyArchive"></param>
        /// <returns></returns>
        IEditorConfigAction CreatePasteAction(Guid guidController, IArchivable copyArchive);

        /// <summary>
        /// Create set master action
        /// </summary>
        /// <param name="guidController"></param>
        /// <param name="device"></param>
        /// <param name="connection"></param>
        /// <returns></returns>
        IEditorConfigAction CreateSetMasterAction(Guid guidController, IDevice device, IConnection connection);

        /// <summary>
        /// Create change comment action
        /// </summary>
        /// <param name="guidController"></param>
        /// <param name="configElements"></param>
        /// <param name="newComment"></param>
        /// <returns></returns>
        IEditorConfigAction CreateChangeCommentAction(Guid guidController, IList<IDeltaObject> configElements,
            string newComment);

        /// <summary>
        /// Create clear master action
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        IEditorConfigAction CreateClearMasterAction(IConnection connection);

        /// <summary>
        /// Create rename  action
        /// </summary>
        /// <param name="device"></param>
        /// <param name="newName"></param>
        /// <param name="oldName"></param>
        /// <returns></returns>
        IEditorConfigAction CreateRenameAction(IDevice device, string newName, string oldName);

        /// <summary>
        /// Create move connection action
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="oriFieldbus"></param>
        /// <param name="fieldbusUid"></param>
        /// <param name="oriPointY"></param>
        /// <param name="newPointY"></param>
        /// <returns></returns>
        IEditorConfigAction CreateMoveConnectionAction(IConnection connection,
          IFieldbus oriFieldbus, string fieldbusUid, double oriPointY, double newPointY);
    }
}
