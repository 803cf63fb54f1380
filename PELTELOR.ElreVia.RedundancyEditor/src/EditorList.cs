// Written for this build: the editors the redundancy editor shows, in tab order (device editors and redundancy editors).
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class EditorInfo
    {
        public EditorInfo(IBaseDeviceEditor editor)
        {
            BaseDeviceEditor = editor;
        }

        /// <summary>A communication editor: its pages come in as a device editor's (none if it is no device editor).</summary>
        public EditorInfo(ICommunicationEditor editor)
        {
            BaseDeviceEditor = editor as IBaseDeviceEditor;
        }

        public EditorInfo(IBaseRedundancyEditor editor)
        {
            BaseRedundancyEditor = editor;
        }

        public IBaseDeviceEditor BaseDeviceEditor { get; }

        public IBaseRedundancyEditor BaseRedundancyEditor { get; }

        /// <summary>The pages of the editor that the redundancy editor shows (set when it loads them; null before).</summary>
        public IEditorPage[] Pages { get; set; }

        /// <summary>Whether the editor's pages are allowed by the redundancy object.</summary>
        public bool ShowEditor { get; set; } = true;
    }

    internal class EditorList : IEnumerable<EditorInfo>
    {
        private readonly List<EditorInfo> _editors = new List<EditorInfo>();

        public void AddEditor(EditorInfo info) => _editors.Add(info);

        public void Clear() => _editors.Clear();

        public IEnumerator<EditorInfo> GetEnumerator() => _editors.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
