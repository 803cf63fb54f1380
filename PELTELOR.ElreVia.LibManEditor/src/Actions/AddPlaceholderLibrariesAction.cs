// Missing code of part 141 (library manager editor), written for this build: the undo step of a.dds placeholder libraries (name and default resolution); undone, they are removed again
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Adds placeholder libraries (name and default resolution); undone, they are removed again.</summary>
    internal class AddPlaceholderLibrariesAction : IUndoableAction
    {
        readonly LibManControl _control;
        readonly string[] _placeholders;
        readonly string[] _defaultResolutions;
        readonly string[] _namespaces;
        long[] _ids;

        public AddPlaceholderLibrariesAction(LibManControl control, string[] placeholderNames, string[] defaultResolutions, string[] namespaces)
        {
            _control = control;
            _placeholders = placeholderNames ?? new string[0];
            _defaultResolutions = defaultResolutions ?? new string[_placeholders.Length];
            _namespaces = namespaces ?? new string[_placeholders.Length];
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public object Redo()
        {
            var ids = new List<long>();
            for (int i = 0; i < _placeholders.Length; i++)
                ids.Add(_control.DoAddPlaceholderLibrary(_ids != null && i < _ids.Length ? _ids[i] : -1, _placeholders[i], _defaultResolutions[i], Guid.Empty, i < _namespaces.Length ? _namespaces[i] : null, new ExtendedLibManItemAttributes()));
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
