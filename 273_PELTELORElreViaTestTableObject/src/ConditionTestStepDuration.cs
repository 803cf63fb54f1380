/*
 * Models a test step duration bounded by conditions, by time limits and by cycle limits. The
 * condition list is created lazily through Conditions or assigned through _conditions. Each
 * assignment detaches the old list and parents the new one here. AddChildren and RemoveChildren
 * register or unregister that list with a table. All five scalar setters call CheckWriteable
 * first, so they throw once the owning root reports itself read-only.
 */
namespace PELTELOR.ElreVia.TestTableObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	[TypeGuid("{afafbf40-b5d5-4313-8b22-a344052b8761}")]
	[StorageVersion("0.0.9.1")]
	public class ConditionTestStepDuration : TestStepDuration, IConditionTestStepDuration, ITestStepDuration, ITestTableElement, ITestTableElementAcceptor, System.ICloneable, IHasChildren
	{
		internal CheckList _conditionsInternal = default(CheckList);

		[DefaultSerialization("Conditions")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValue(null)]
		public CheckList _conditions
		{
			// Returns null until a list is assigned or Conditions has been read, because this
			// serializer-facing getter never creates one.
			get { return _conditionsInternal; }
			set
			{
				// The old list is unparented before the swap, so only the current list claims this
				// element as its parent.
				if (_conditionsInternal != null)
				{
					_conditionsInternal.SetParent(null);
				}
				_conditionsInternal = value;
				if (_conditionsInternal != null)
				{
					_conditionsInternal.SetParent(this);
				}
			}
		}

		public ICheckList Conditions
		{
			get
			{
				if (_conditionsInternal == null)
				{
					// Creates an empty list on first read, so callers always get a non-null
					// ICheckList parented like an assigned one.
					_conditionsInternal = new CheckList();
					_conditionsInternal.SetParent(this);
				}
				return _conditionsInternal;
			}
		}

		/// <summary>
		/// Null means no timing failure mode has been set; no default is chosen here.
		/// </summary>
		[DefaultSerialization("TimingFailureMode")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		internal FailureMode? _timingFailureMode = null;

		public FailureMode? TimingFailureMode
		{
			get { return _timingFailureMode; }
			set
			{
				CheckWriteable();
				_timingFailureMode = value;
			}
		}

		/// <summary>
		/// Time bounds are stored as raw strings; nothing here parses them or compares MinTime with
		/// MaxTime.
		/// </summary>
		[DefaultSerialization("MinTime")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		internal string _minTime;

		public string MinTime
		{
			get { return _minTime; }
			set
			{
				CheckWriteable();
				_minTime = value;
			}
		}

		[DefaultSerialization("MaxTime")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		internal string _maxTime;

		public string MaxTime
		{
			get { return _maxTime; }
			set
			{
				CheckWriteable();
				_maxTime = value;
			}
		}

		/// <summary>
		/// Cycle bounds start at 0 and accept any long value, negative included.
		/// </summary>
		[DefaultSerialization("MinCycles")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		internal long _minCycles;

		public long MinCycles
		{
			get { return _minCycles; }
			set
			{
				CheckWriteable();
				_minCycles = value;
			}
		}

		[DefaultSerialization("MaxCycles")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		internal long _maxCycles;

		public long MaxCycles
		{
			get { return _maxCycles; }
			set
			{
				CheckWriteable();
				_maxCycles = value;
			}
		}

		public override void Accept(ITestTableElementVisitor visitor)
		{
			visitor.Visit((IConditionTestStepDuration)this);
		}

		public void AddChildren(TestTableObject table)
		{
			// _conditions (CheckList)
			if (_conditionsInternal != null)
			{
				table.AddElement(_conditionsInternal);
			}

		}

		public void RemoveChildren(TestTableObject table)
		{
			// _conditions (CheckList)
			if (_conditionsInternal != null)
			{
				table.RemoveElement(_conditionsInternal);
			}

		}
	}
}
