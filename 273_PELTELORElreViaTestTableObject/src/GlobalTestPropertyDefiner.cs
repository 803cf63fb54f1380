/*
 * Holds the properties shared by elements that define global test settings: a name, a comment, a
 * category list, and three owned child lists for initialization assignments, forced assignments
 * and invariant checks. All three child lists follow one pattern. The internal property returns
 * the raw field, which may be null, and reparents on assignment. The public property creates an
 * empty list on first read and parents it here. AddChildren and RemoveChildren pass whichever
 * lists exist to a table in a fixed order: initialization, forces, invariants.
 */
namespace PELTELOR.ElreVia.TestTableObject
{
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	public abstract class GlobalTestPropertyDefiner : TestTableElement, IGlobalTestPropertyDefiner, ITestTableElement, ITestTableElementAcceptor, System.ICloneable, IHasChildren
	{
		#region Constructors and destructors

		/// <summary>
		///  Creates an new instance of a given Type.
		/// </summary>
		protected GlobalTestPropertyDefiner()
		{
		}
		#endregion

		[DefaultSerialization("Name")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageDefaultValue(null)]
		internal string _name;

		/// <summary>
		/// Virtual, so a subclass override may replace this CheckWriteable-guarded accessor pair.
		/// </summary>
		public virtual string Name
		{
			get { return _name; }
			set
			{
				CheckWriteable();
				_name = value;
			}
		}

		[DefaultSerialization("Comment")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageDefaultValue(null)]
		internal string _comment;

		public string Comment
		{
			get { return _comment; }
			set
			{
				CheckWriteable();
				_comment = value;
			}
		}

		/// <summary>
		///  Category list.
		/// </summary>
		[DefaultSerialization("Categories")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValueEmptyCollection]
		internal readonly List<string> CategoriesInternal = new List<string>();
		/// <summary>
		///  Category list.
		/// </summary>
		public IList<string> Categories
		{
			// Returns the live internal list. Changes made through Categories go straight into the
			// stored list and do not pass through CheckWriteable.
			get { return CategoriesInternal; }
		}

		/// <summary>
		/// Null until assigned or first read through Initialization.
		/// </summary>
		AssignmentList _initializationInternal = default(AssignmentList);

		[DefaultSerialization("Initialization")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValue(null)]
		internal AssignmentList _initialization
		{
			get { return _initializationInternal; }
			set
			{
				// The outgoing list is unparented first, so it stops pointing at this element once
				// it has been replaced.
				if (_initializationInternal != null)
				{
					_initializationInternal.SetParent(null);
				}
				_initializationInternal = value;
				if (_initializationInternal != null)
				{
					_initializationInternal.SetParent(this);
				}
			}
		}

		public IAssignmentList Initialization
		{
			get
			{
				if (_initializationInternal == null)
				{
					// The first read creates and parents an empty list, so callers never see null
					// from Initialization.
					_initializationInternal = new AssignmentList();
					_initializationInternal.SetParent(this);
				}
				return _initializationInternal;
			}
		}

		/// <summary>
		/// Forces uses the same lazy-create and reparent pattern as the initialization list.
		/// </summary>
		AssignmentList _forcesInternal = default(AssignmentList);

		[DefaultSerialization("Forces")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValue(null)]
		internal AssignmentList _forces
		{
			get { return _forcesInternal; }
			set
			{
				if (_forcesInternal != null)
				{
					_forcesInternal.SetParent(null);
				}
				_forcesInternal = value;
				if (_forcesInternal != null)
				{
					_forcesInternal.SetParent(this);
				}
			}
		}

		public IAssignmentList Forces
		{
			get
			{
				if (_forcesInternal == null)
				{
					_forcesInternal = new AssignmentList();
					_forcesInternal.SetParent(this);
				}
				return _forcesInternal;
			}
		}

		/// <summary>
		/// The invariant checks follow the same pattern, with a CheckList instead of an
		/// AssignmentList.
		/// </summary>
		CheckList _invariantsInternal = default(CheckList);

		[DefaultSerialization("Invariants")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValue(null)]
		internal CheckList _invariants
		{
			get { return _invariantsInternal; }
			set
			{
				if (_invariantsInternal != null)
				{
					_invariantsInternal.SetParent(null);
				}
				_invariantsInternal = value;
				if (_invariantsInternal != null)
				{
					_invariantsInternal.SetParent(this);
				}
			}
		}

		public ICheckList Invariants
		{
			get
			{
				if (_invariantsInternal == null)
				{
					_invariantsInternal = new CheckList();
					_invariantsInternal.SetParent(this);
				}
				return _invariantsInternal;
			}
		}

		/// <summary>
		/// Only lists that already exist are added, in the order initialization, forces,
		/// invariants. TestCase calls this before adding its own step list.
		/// </summary>
		public void AddChildren(TestTableObject table)
		{
			// _initialization (AssignmentList)
			if (_initializationInternal != null)
			{
				table.AddElement(_initializationInternal);
			}

			// _forces (AssignmentList)
			if (_forcesInternal != null)
			{
				table.AddElement(_forcesInternal);
			}

			// _invariants (CheckList)
			if (_invariantsInternal != null)
			{
				table.AddElement(_invariantsInternal);
			}

		}

		/// <summary>
		/// Mirrors AddChildren, removing the same existing lists in the same order.
		/// </summary>
		public void RemoveChildren(TestTableObject table)
		{
			// _initialization (AssignmentList)
			if (_initializationInternal != null)
			{
				table.RemoveElement(_initializationInternal);
			}

			// _forces (AssignmentList)
			if (_forcesInternal != null)
			{
				table.RemoveElement(_forcesInternal);
			}

			// _invariants (CheckList)
			if (_invariantsInternal != null)
			{
				table.RemoveElement(_invariantsInternal);
			}

		}
	}
}
