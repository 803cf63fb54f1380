using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Clipboard interface for config editor
    /// </summary>
    public interface IConfigClipboard
    {
        /// <summary>
        /// Get CopyArchive
        /// </summary>
        /// <returns></returns>
        IConfigCopyArchive2 GetCopyArchive(ConfigEditorType editorType);

        /// <summary>
        /// Get CopyArchive
        /// </summary>
        /// <returns></returns>
        List<IDevice> GetCopyDevices(ConfigEditorType editorType);

        /// <summary>
        /// Check if we can paste
        /// </summary>
        /// <returns>True if can</returns>
        bool CanPaste(ConfigEditorType editorType);

        /// <summary>
        ///Copy Devices.
        /// </summary>
        /// <param name="editorType">Editor Type:nwEditor or hwEditor</param>
        /// <param name="devices">Copied devices</param>
        void CopyDevices(ConfigEditorType editorType, List<IDevice> devices);

        /// <summary>
        ///Copy Devices.
        /// </summary>
        /// <param name="editorType">Editor Type:nwEditor or hwEditor</param>
        /// <param name="devices">Copied devices</param>
        ///<param name="objGuidList">Object GUIDs in order</param>
        void CopyDevices(ConfigEditorType editorType, List<IDevice> devices,
          List<Guid> objGuidList);

        /// <summary>
        /// Clear clipboard
        /// </summary>
        void ClearClipboard();
    }
}
