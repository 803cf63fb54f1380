/*
 * Hands a selection-verification step to scripts: the action, the original objects, the final
 * selection, and the objects that hooks added or removed. The id collections are stored as given.
 * Each list property converts its collection through Common.CreateObjects on first read and caches
 * the result, so later reads return the same list instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    internal class SelectionModificationArgs : ISelectionModificationArgs
    {
        /// <summary>
        /// The collections are kept by reference, not copied; null added or removed collections
        /// count as empty for the flag properties.
        /// </summary>
        public SelectionModificationArgs(SvnSelectionVerificationAction action, IEnumerable<ISvnObjectId> objects, ICollection<ISvnObjectId> finalSelection, ICollection<ISvnObjectId> addedByHooks, ICollection<ISvnObjectId> removedByHooks)
        {
            _action = action;
            _originalObjects = objects;
            _finalSelection = finalSelection;
            _addedByHooks = addedByHooks;
            _removedByHooks = removedByHooks;
        }

        public SvnSelectionVerificationAction action
        {
            get { return _action; }
        }

        public bool objects_were_removed
        {
            // The flags read the raw collections, so checking them does not trigger any
            // conversion.
            get { return _removedByHooks != null && _removedByHooks.Count > 0;  }
        }

        public bool objects_were_added
        {
            get { return _addedByHooks != null && _addedByHooks.Count > 0;  }
        }


        public IList<Object> original_objects
        {
            get { return EnsureList( _originalObjects, ref _originalObjectsConverted ); }
        }

        public IList<Object> removed_objects
        {
            get { return EnsureList( _removedByHooks, ref _removedByHooksConverted ); }
        }

        public IList<Object> added_objects
        {
            get { return EnsureList( _addedByHooks, ref _addedByHooksConverted ); }
        }

        public IList<Object> result
        {
            get { return EnsureList( _finalSelection, ref _finalSelectionConverted ); }
        }

        /// <summary>
        /// The cache field is passed by ref, so the first call stores the converted list directly
        /// in that field; if CreateObjects returned null, the conversion would run again on the
        /// next read.
        /// </summary>
        private static IList<Object> EnsureList( IEnumerable<ISvnObjectId> original, ref IList<Object> converted )
        {
            if (converted == null)
            {
                converted = Common.CreateObjects( original );
            }
            return converted;
        }

        private readonly SvnSelectionVerificationAction _action;
        private readonly IEnumerable<ISvnObjectId> _originalObjects;
        private readonly ICollection<ISvnObjectId> _finalSelection;
        private readonly ICollection<ISvnObjectId> _addedByHooks;
        private readonly ICollection<ISvnObjectId> _removedByHooks;
        /// <summary>
        /// Per-property caches, which stay null until the matching property is first read.
        /// </summary>
        private IList<Object> _originalObjectsConverted;
        private IList<Object> _finalSelectionConverted;
        private IList<Object> _addedByHooksConverted;
        private IList<Object> _removedByHooksConverted;
    }
}
