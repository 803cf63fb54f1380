/*
 * After the base action, marks each visited box's IOperand4 instance operand as an instance if it
 * is not one already.
 */
namespace PELTELOR.ElreVia.NWLObject
{
	internal class NWLInstanceOperandVisitor : AbstractNWLItemVisitor
	{
		protected override void DoAction(IBoxTreeBox fcIBT)
		{
			base.DoAction (fcIBT);
			if (fcIBT.Instance != null && fcIBT.Instance is IOperand4 && !((IOperand4)fcIBT.Instance).IsInstance)
			{
				((IOperand4)fcIBT.Instance).IsInstance = true;
			}
		}
	}
}
