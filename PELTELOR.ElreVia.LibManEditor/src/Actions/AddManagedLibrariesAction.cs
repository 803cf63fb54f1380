// Missing code of part 141 (library manager editor), written for this build: the undo step of a.dds managed libraries (by their display names); undone, they are removed again
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Adds managed libraries (by their display names); undone, they are removed again.</summary>
    internal class AddManagedLibrariesAction : IUndoableAction
    {
        readonly LibManControl _control;
        readonly string[] _libraries;
        readonly string[] _namespaces;
        readonly bool _bReplaceByPlaceholders;
        long[] _ids;

        public AddManagedLibrariesAction(LibManControl control, string[] libraries, string[] namespaces, bool replaceByPlaceholdersIfPossible)
        {
            _control = control;
            _libraries = libraries ?? new string[0];
            _namespaces = namespaces ?? new string[_libraries.Length];
            _bReplaceByPlaceholders = replaceByPlaceholdersIfPossible;
        }

        public string Description
        {
            get { return string.Empty; }
        }

        public object Redo()
        {
            var ids = new List<long>();
            for (int i = 0; i < _libraries.Length; i++)
            {
                long nId = _control.DoAddManagedLibrary(_ids != null && i < _ids.Length ? _ids[i] : -1, _libraries[i], i < _namespaces.Length ? _namespaces[i] : null, new ExtendedLibManItemAttributes(), null, _bReplaceByPlaceholders);
                ids.Add(nId);
            }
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
