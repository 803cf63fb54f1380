/*
 * A test case that adds a case type, a timeout string and an ordered step list to the shared
 * global properties. Its step list is created on first read through either _teststeps or
 * Teststeps. Unlike the inherited lists, it is therefore never seen as null from outside.
 * AddChildren and RemoveChildren handle the inherited lists first, then the step list.
 */
namespace PELTELOR.ElreVia.TestTableObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	[TypeGuid("{26556151-b684-448a-93ac-f4e5261e0180}")]
	[StorageVersion("0.0.9.1")]
	public class TestCase : GlobalTestPropertyDefiner, ITestCase, ITestCaseOrGroup, IGlobalTestPropertyDefiner, ITestTableElement, ITestTableElementAcceptor, System.ICloneable, ITestCaseOrGroupInternal, IHasParent, IHasChildren
	{
		/// <summary>
		/// A case that is never given a type stays TestCaseType.Normal.
		/// </summary>
		[DefaultSerialization("TestCaseType")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		internal TestCaseType _testCaseType = TestCaseType.Normal;

		public TestCaseType TestCaseType
		{
			get { return _testCaseType; }
			set
			{
				CheckWriteable();
				_testCaseType = value;
			}
		}

		/// <summary>
		/// Kept as a raw string; nothing here parses or validates the timeout.
		/// </summary>
		[DefaultSerialization("Timeout")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		internal string _timeout;

		public string Timeout
		{
			get { return _timeout; }
			set
			{
				CheckWriteable();
				_timeout = value;
			}
		}

		TestStepList _teststepsInternal = default(TestStepList);

		[DefaultSerialization("Teststeps")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Clone)]
		public TestStepList _teststeps
		{
			// Even this serializer-facing getter creates the list, so any read returns a list
			// already parented to this case.
			get
			{
				if (_teststepsInternal == null)
				{
					_teststepsInternal = new TestStepList();
					_teststepsInternal.SetParent(this);
				}
				return _teststepsInternal;
			}
			set
			{
				if (_teststepsInternal != null)
				{
					_teststepsInternal.SetParent(null);
				}
				_teststepsInternal = value;
				if (_teststepsInternal != null)
				{
					_teststepsInternal.SetParent(this);
				}
			}
		}

		public ITestSteps Teststeps
		{
			get { return _teststeps; }
		}

		public override void Accept(ITestTableElementVisitor visitor)
		{
			visitor.Visit((ITestCase)this);
		}

		public void AddChildren(TestTableObject table)
		{
			// The inherited initialization, forces and invariants lists are registered before the
			// step list.
			base.AddChildren(table);

			// _teststeps (TestStepList)
			if (_teststepsInternal != null)
			{
				table.AddElement(_teststepsInternal);
			}

		}

		public void RemoveChildren(TestTableObject table)
		{
			// Removal follows the same order as AddChildren: inherited lists first, then the step
			// list.
			base.RemoveChildren(table);

			// _teststeps (TestStepList)
			if (_teststepsInternal != null)
			{
				table.RemoveElement(_teststepsInternal);
			}

		}
	}
}
