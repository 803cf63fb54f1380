/*
 * A single test step that owns a duration, an input assignment list and a condition list. Each is
 * parented to the step and registered with a table through AddChildren and RemoveChildren.
 * CallTestee and the inputs list together keep one rule: inputs may exist only while CallTestee is
 * true. Whenever the inputs list is created or assigned, it receives CheckCallTestee as its
 * AdditionChecker. CallTestee also refuses to turn false while that list holds entries.
 */
namespace PELTELOR.ElreVia.TestTableObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	[TypeGuid("{48c9e02b-766f-4061-9bf7-c286efdc0a1c}")]
	[StorageVersion("0.0.9.1")]
	public class TestStep : TestTableElement, ITestStep, ITestTableElement, ITestTableElementAcceptor, System.ICloneable, IHasChildren
	{
		[DefaultSerialization("Name")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private string _name;

		public string Name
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
		private string _comment;

		public string Comment
		{
			get { return _comment; }
			set
			{
				CheckWriteable();
				_comment = value;
			}
		}

		TestStepDuration _durationInternal = default(TestStepDuration);

		[DefaultSerialization("Duration")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		public TestStepDuration _duration
		{
			// Null until a duration is assigned; unlike the lists, there is no lazy default.
			get { return _durationInternal; }
			set
			{
				if (_durationInternal != null)
				{
					_durationInternal.SetParent(null);
				}
				_durationInternal = value;
				if (_durationInternal != null)
				{
					_durationInternal.SetParent(this);
				}
			}
		}

		public ITestStepDuration Duration
		{
			get { return _duration; }
			// The write is guarded first, then the value is cast. A value implementing
			// ITestStepDuration that does not derive from TestStepDuration throws
			// InvalidCastException. Null detaches the current duration.
			set
			{
				CheckWriteable();
				_duration = (TestStepDuration)value;
			}
		}

		AssignmentList _inputsInternal = default(AssignmentList);

		[DefaultSerialization("Inputs")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValue(null)]
		public AssignmentList _inputs
		{
			get { return _inputsInternal; }
			set
			{
				if (_inputsInternal != null)
				{
					_inputsInternal.SetParent(null);
					// The checker is cleared on the outgoing list, so that list no longer consults
					// this step's CallTestee.
					_inputsInternal.AdditionChecker = null;
				}
				_inputsInternal = value;
				if (_inputsInternal != null)
				{
					_inputsInternal.SetParent(this);
					// Hooks the CallTestee rule into the newly assigned list.
					_inputsInternal.AdditionChecker = CheckCallTestee;
				}
			}
		}

		public IAssignmentList Inputs
		{
			get
			{
				if (_inputsInternal == null)
				{
					_inputsInternal = new AssignmentList();
					_inputsInternal.SetParent(this);
					// The lazily created list gets the same checker as an assigned one, so the
					// rule holds however the list came about.
					_inputsInternal.AdditionChecker = CheckCallTestee;
				}
				return _inputsInternal;
			}
		}

		/// <summary>
		/// Throws InvalidOperationException while CallTestee is false; installed as the inputs
		/// list's AdditionChecker.
		/// </summary>
		void CheckCallTestee()
		{
			if (!CallTestee)
			{
				throw new System.InvalidOperationException(Strings.InputsAreOnlyAllowedWhenCallTesteeIsSet);
			}
		}

		/// <summary>
		/// Starts true, so a new step accepts inputs straight away.
		/// </summary>
		[DefaultSerialization("CallTestee")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		private bool _callTestee = true;

		public bool CallTestee
		{
			get { return _callTestee; }
			set
			{
				CheckWriteable();
				// Only switching off is checked; switching on always succeeds. For example, with
				// two inputs present, setting false throws, while an empty or absent list lets it
				// through.
				if (!value)
				{
					if (_inputsInternal != null && _inputsInternal.Count > 0)
					{
						throw new System.InvalidOperationException(Strings.InputsAreOnlyAllowedWhenCallTesteeIsSet);
					}
				}
				_callTestee = value;
			}
		}

		CheckList _conditionsInternal = default(CheckList);

		[DefaultSerialization("Conditions")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		[StorageDefaultValue(null)]
		public CheckList _conditions
		{
			get { return _conditionsInternal; }
			set
			{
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
					_conditionsInternal = new CheckList();
					_conditionsInternal.SetParent(this);
				}
				return _conditionsInternal;
			}
		}

		public override void Accept(ITestTableElementVisitor visitor)
		{
			visitor.Visit((ITestStep)this);
		}

		/// <summary>
		/// Registers only the children that exist, in the order duration, inputs, conditions.
		/// </summary>
		public void AddChildren(TestTableObject table)
		{
			// _duration (TestStepDuration)
			if (_durationInternal != null)
			{
				table.AddElement(_durationInternal);
			}

			// _inputs (AssignmentList)
			if (_inputsInternal != null)
			{
				table.AddElement(_inputsInternal);
			}

			// _conditions (CheckList)
			if (_conditionsInternal != null)
			{
				table.AddElement(_conditionsInternal);
			}

		}

		/// <summary>
		/// Removes the same existing children in the same order as AddChildren.
		/// </summary>
		public void RemoveChildren(TestTableObject table)
		{
			// _duration (TestStepDuration)
			if (_durationInternal != null)
			{
				table.RemoveElement(_durationInternal);
			}

			// _inputs (AssignmentList)
			if (_inputsInternal != null)
			{
				table.RemoveElement(_inputsInternal);
			}

			// _conditions (CheckList)
			if (_conditionsInternal != null)
			{
				table.RemoveElement(_conditionsInternal);
			}

		}
	}
}
