namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Copy data interface for config editor
    /// </summary>
    public interface IConfigCopyData
    {
        /// <summary>
        /// Revision of data
        /// </summary>
        uint Revision { get; set; }

        /// <summary>
        /// Config editor type: hw, nw
        /// </summary>
        ConfigEditorType EditorType { get; set; }

        /// <summary>
        /// Copied stream data
        /// </summary>
        byte[] StreamData { get; set; }
    }
}
