/*
 * For a box whose type text maps to an operator, sets the call type to that operator and clears
 * the instance expression; other items are left untouched.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	class NWLItemBoxRepair : AbstractItemProcessor
	{
		public override void Process(INWLItem inwlItem)
		{
			if (inwlItem is IBoxTreeBox)
			{
				IBoxTreeBox ibtBox = inwlItem as IBoxTreeBox;

				Operator op = Common.GetOperator(ibtBox.BoxType);
				if (op != Operator.None)
				{
					ibtBox.CallType = op;
					if (ibtBox.Instance != null)
						ibtBox.Instance.OperandExpr = null;
				}
			}
		}
	}
}
