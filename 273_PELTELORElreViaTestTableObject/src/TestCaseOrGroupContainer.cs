/*
 * Holds the shared state of a test case or group: a name, a description exposed as Comment, a
 * category list, and three child lists for initialization, forces and invariants. Each child list
 * is created lazily on first read of its public property. The serialized setters re-point the
 * child's parent link, so a replaced list is detached from this owner and the new one attached.
 * AddChildren and RemoveChildren register or unregister the base class's children and then any
 * child lists that already exist with a TestTableObject.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestTableObject {
    public abstract class TestCaseOrGroupContainer : AbstractCheckedList<ITestCaseOrGroup, ITestCaseOrGroupInternal>, ITestCaseOrGroupContainer {
        #region Fields

        [DefaultSerialization("Name")]
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue(null)]
        internal string _name;

        [DefaultSerialization("Description")]
        [StorageVersion("0.0.9.1")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
		[StorageDefaultValue(null)]
        internal string _description;

        /// <summary>
        /// Marked for deep duplication, so a copied container gets its own category list rather
        /// than sharing this one.
        /// </summary>
        [StorageVersion("0.0.9.1")]
        [DefaultSerialization("Categories")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageDefaultValueEmptyCollection]
        internal readonly List<string> CategoriesInternal = new List<string>();

        AssignmentList _initializationInternal;

        /// <summary>
        /// Serialization and duplication go through this setter: the old list's parent is cleared
        /// first, so it no longer points at this owner once replaced; a null value leaves the
        /// container without an initialization list until Initialization is read.
        /// </summary>
        [StorageVersion("0.0.9.1")]
        [DefaultSerialization("Initialization")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageDefaultValue(null)]
        public AssignmentList _initialization {
            get { return _initializationInternal; }
            set {
                if(_initializationInternal != null)
                    _initializationInternal.SetParent(null);
                _initializationInternal = value;
                if(_initializationInternal != null)
                    _initializationInternal.SetParent(this);
            }
        }


        /// <summary>
        /// Comment reads and writes the serialized _description field; the setter calls
        /// CheckWriteable before the value changes.
        /// </summary>
        public string Comment {
            get { return _description; }
            set {
                CheckWriteable();
                _description = value;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so edits made through it change the container directly
        /// and do not pass through CheckWriteable.
        /// </summary>
        public IList<string> Categories {
            get { return CategoriesInternal; }
        }

        /// <summary>
        /// Reading this never yields null: the first read creates an empty list and makes this
        /// container its parent, and later reads return that same instance.
        /// </summary>
        public IAssignmentList Initialization {
            get {
                if(_initializationInternal == null) {
                    _initializationInternal = new AssignmentList();
                    _initializationInternal.SetParent(this);
                }
                return _initializationInternal;
            }
        }

        AssignmentList _forcesInternal;

        [StorageVersion("0.0.9.1")]
        [DefaultSerialization("Forces")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        public AssignmentList _forces {
            get { return _forcesInternal; }
            set {
                if(_forcesInternal != null)
                    _forcesInternal.SetParent(null);
                _forcesInternal = value;
                if(_forcesInternal != null)
                    _forcesInternal.SetParent(this);
            }
        }

        /// <summary>
        /// Same lazy creation as Initialization, applied to the forces list.
        /// </summary>
        public IAssignmentList Forces {
            get {
                if(_forcesInternal == null) {
                    _forcesInternal = new AssignmentList();
                    _forcesInternal.SetParent(this);
                }
                return _forcesInternal;
            }
        }

        CheckList _invariantsInternal;

        [StorageVersion("0.0.9.1")]
        [DefaultSerialization("Invariants")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        public CheckList _invariants {
            get { return _invariantsInternal; }
            set {
                if(_invariantsInternal != null)
                    _invariantsInternal.SetParent(null);
                _invariantsInternal = value;
                if(_invariantsInternal != null)
                    _invariantsInternal.SetParent(this);
            }
        }

        /// <summary>
        /// Same lazy creation, but with a CheckList for invariants.
        /// </summary>
        public ICheckList Invariants {
            get {
                if(_invariantsInternal == null) {
                    _invariantsInternal = new CheckList();
                    _invariantsInternal.SetParent(this);
                }
                return _invariantsInternal;
            }
        }
        #endregion

        /// <summary>
        /// The base class's children are added first. After that, each of the three child lists is
        /// added only if it has already been created or assigned, so a list that was never touched
        /// is not registered.
        /// </summary>
        public void AddChildren(TestTableObject table) {
            base.AddChildren(table);

            if(_initializationInternal != null)
                table.AddElement(_initializationInternal);

            if(_forcesInternal != null)
                table.AddElement(_forcesInternal);

            if(_invariantsInternal != null)
                table.AddElement(_invariantsInternal);
        }

        /// <summary>
        /// Mirrors AddChildren: base children are removed first, then only those child lists that
        /// currently exist.
        /// </summary>
        public void RemoveChildren(TestTableObject table) {
            base.RemoveChildren(table);

            if(_initializationInternal != null)
                table.RemoveElement(_initializationInternal);

            if(_forcesInternal != null)
                table.RemoveElement(_forcesInternal);

            if(_invariantsInternal != null)
                table.RemoveElement(_invariantsInternal);
        }

        /// <summary>
        /// Virtual, so subclasses can change how the name is read or written; the base setter calls
        /// CheckWriteable before storing.
        /// </summary>
        public virtual string Name {
            get { return _name; }
            set {
                CheckWriteable();
                _name = value;
            }
        }
    }
}
