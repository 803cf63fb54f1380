/*
 * An ordered list of test steps built on AbstractCheckedList and exposed as ITestSteps. Accept
 * passes the list itself to the visitor as ITestSteps.
 */
namespace PELTELOR.ElreVia.TestTableObject
{
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	[TypeGuid("{2659ccd3-7037-4247-9371-9ae7aec7a416}")]
	[StorageVersion("0.0.9.1")]
	public class TestStepList : AbstractCheckedList<ITestStep, TestStep>, ITestSteps, IList<ITestStep>, ICollection<ITestStep>, IEnumerable<ITestStep>, System.Collections.IEnumerable, ITestTableElement, ITestTableElementAcceptor, System.ICloneable
	{
		public override void Accept(ITestTableElementVisitor visitor)
		{
			visitor.Visit((ITestSteps)this);
		}
	}
}
