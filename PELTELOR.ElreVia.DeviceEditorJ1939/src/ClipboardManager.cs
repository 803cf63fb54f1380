// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its clipboard of copied parameter groups and signals).
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Holds copied groups and signals as their serialized bytes (within the program), so that each paste makes new
    /// objects, independent of the copied ones and of each other.
    /// </summary>
    internal class ClipboardManager
    {
        private byte[] _content;

        public void CopyToClipboard(List<object> objects)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, objects);
                _content = stream.ToArray();
            }
        }

        /// <summary>New copies of what was copied last; null when nothing was.</summary>
        public List<object> GetFromClipboard()
        {
            if (_content == null)
                return null;
            using (var stream = new MemoryStream(_content))
                return (List<object>)new BinaryFormatter().Deserialize(stream);
        }
    }
}
