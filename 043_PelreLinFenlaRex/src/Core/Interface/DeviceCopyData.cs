/*
 * Serializable holder for copied configuration data: the constructor sets Revision and EditorType,
 * while StreamData stays null until it is assigned separately.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    [Serializable]
    public class DeviceCopyData : IConfigCopyData
    {
        #region IConfigCopyData メンバ

        public uint Revision { get; set; }

        public ConfigEditorType EditorType { get; set; }

        public byte[] StreamData { get; set; }

        #endregion

        public DeviceCopyData(uint revision, ConfigEditorType editorType)
        {
            Revision = revision;
            EditorType = editorType;
        }
    }
}
