// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (a module of a GSD file).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// A module a GSD file describes (a Module ... EndModule block): its name, configuration bytes, reference number and
    /// user parameters (constant bytes and references to ExtUserPrmData definitions, by byte offset; the same for the
    /// fail-safe F parameters).
    /// </summary>
    public class Module
    {
        public string Name { get; internal set; }

        /// <summary>The configuration (identifier) bytes that follow the name.</summary>
        public byte[] Config { get; internal set; }

        /// <summary>The module's place in the file's list (from 0).</summary>
        public int Index { get; internal set; }

        /// <summary>The module's reference number (the number on the line after the module's name; its place from 1 when there is none).</summary>
        public int Reference { get; internal set; }

        /// <summary>The length of the module's user parameters (Ext_Module_Prm_Data_Len; -1 when not given).</summary>
        internal int ExtModulePrmDataLen { get; set; } = -1;

        /// <summary>The length of the module's F parameters (F_Ext_Module_Prm_Data_Len; -1 when not given).</summary>
        internal int FExtModulePrmDataLen { get; set; } = -1;

        internal SortedDictionary<int, byte[]> ExtUserPrmDataConst { get; } = new SortedDictionary<int, byte[]>();

        internal SortedDictionary<int, int> ExtUserPrmDataRef { get; } = new SortedDictionary<int, int>();

        internal SortedDictionary<int, byte[]> FExtUserPrmDataConst { get; } = new SortedDictionary<int, byte[]>();

        internal SortedDictionary<int, int> FExtUserPrmDataRef { get; } = new SortedDictionary<int, int>();

        /// <summary>Whether the module's user parameters refer to definitions (values an editor can show by name).</summary>
        public bool HasExtUserPrmData
        {
            get { return ExtUserPrmDataRef.Count > 0; }
        }
    }
}
