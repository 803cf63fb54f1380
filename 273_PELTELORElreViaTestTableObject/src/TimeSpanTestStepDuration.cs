/*
 * A duration given as a time span and held as an unparsed string. Unlike sibling classes, its
 * storage attributes sit on the property rather than on a field. Accept dispatches it as
 * ITimeSpanTestStepDuration.
 */
namespace PELTELOR.ElreVia.TestTableObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	[TypeGuid("{edfe6544-bcb5-4f28-908c-85a8a0ce65c1}")]
	[StorageVersion("0.0.9.1")]
	public class TimeSpanTestStepDuration : TestStepDuration, ITimeSpanTestStepDuration, ITestStepDuration, ITestTableElement, ITestTableElementAcceptor, System.ICloneable
	{
		string _timeSpan;
		[DefaultSerialization("TimeSpan")]
		[StorageVersion("0.0.9.1")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		public string TimeSpan
		{
			get { return _timeSpan; }
			set
			{
				CheckWriteable();
				_timeSpan = value;
			}
		}

		public override void Accept(ITestTableElementVisitor visitor)
		{
			visitor.Visit((ITimeSpanTestStepDuration)this);
		}
	}
}
