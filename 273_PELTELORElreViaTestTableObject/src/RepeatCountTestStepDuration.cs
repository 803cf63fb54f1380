/*
 * A test step duration measured as a repeat count, stored as a long with no range check, so zero
 * and negative counts are accepted. Accept dispatches it to the visitor as
 * IRepeatCountTestStepDuration.
 */
namespace PELTELOR.ElreVia.TestTableObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	[TypeGuid("{fc5dee43-04c5-4594-82e1-ef5b8c74457a}")]
	[StorageVersion("0.0.9.1")]
	public class RepeatCountTestStepDuration : TestStepDuration, IRepeatCountTestStepDuration, ITestStepDuration, ITestTableElement, ITestTableElementAcceptor, System.ICloneable
	{
		[DefaultSerialization("Count")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		internal long _count;

		public long Count
		{
			get { return _count; }
			set
			{
				CheckWriteable();
				_count = value;
			}
		}

		public override void Accept(ITestTableElementVisitor visitor)
		{
			visitor.Visit((IRepeatCountTestStepDuration)this);
		}
	}
}
