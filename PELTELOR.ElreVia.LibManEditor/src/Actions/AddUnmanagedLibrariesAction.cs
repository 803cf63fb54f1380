// Missing code of part 141 (library manager editor), written for this build: the undo step of a.dds libraries by their file paths (converted by the factory, when one is given); undone, they are removed again
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Adds libraries by their file paths (converted by the factory, when one is given); undone, they are removed again.</summary>
    internal class AddUnmanagedLibrariesAction : IUndoableAction
    {
        readonly LibManControl _control;
        readonly string[] _paths;
        readonly Guid _converterGuid;
        long[] _ids;

        public AddUnmanagedLibrariesAction(LibManControl control, string[] paths, Guid projectConverterFactoryGuid)
        {
            _control = control;
            _paths = paths ?? new string[0];
            _converterGuid = projectConverterFactoryGuid;
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public object Redo()
        {
            var ids = new List<long>();
            for (int i = 0; i < _paths.Length; i++)
                ids.Add(_control.DoAddUnmanagedLibrary(_ids != null && i < _ids.Length ? _ids[i] : -1, _paths[i], _converterGuid, null, new ExtendedLibManItemAttributes()));
            _ids = ids.ToArray();
            return _ids;
        }

        public object Undo()
        {
            foreach (long nId in _ids ?? new long[0])
                if (nId != -1)
                    _control.DoDelete(nId);
            return null;
        }

        /// <summary>Each change is an undo step of its own.</summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}
