namespace PELTELOR.ElreVia.TestTableObject
{
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Common base for the three ways a step's length is given: a time span, a repeat count or a
	/// condition.
	/// </summary>
	public abstract class TestStepDuration : TestTableElement, ITestStepDuration, ITestTableElement, ITestTableElementAcceptor, System.ICloneable
	{
		#region Constructors and destructors

		/// <summary>
		///  Creates an new instance of a given Type.
		/// </summary>
		protected TestStepDuration()
		{
		}
		#endregion

	}
}
