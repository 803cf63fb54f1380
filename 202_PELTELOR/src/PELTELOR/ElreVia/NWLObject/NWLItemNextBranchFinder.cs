/*
 * Computes one more than the highest branch number seen, from operands named "_B" followed by a
 * number and from demux VarId values.
 */
using System;

namespace PELTELOR.ElreVia.NWLObject
{
	class NWLItemNextBranchFinder : AbstractItemProcessor
	{
		private int _nNextBranch = 0;

		public int NextBranchCounter { get { return _nNextBranch; } }

		public override void Process(INWLItem inwlItem)
		{
			IOperand op = inwlItem as IOperand;
			IBoxTreeDemux demux = inwlItem as IBoxTreeDemux;

			if (op != null && op.OperandExpr != null)
			{
				int iNumber;
				// The text must be longer than four characters, so "_B12" is ignored while "_B123"
				// gives 123 and raises the counter to 124; a non-numeric suffix makes Convert
				// throw, and the item is skipped.
				if (op.OperandExpr.Length > 4 && op.OperandExpr.Substring(0, 2) == "_B")
				{
					try
					{
						iNumber = Convert.ToInt32(op.OperandExpr.Substring(2));
					}
					catch
					{
						return;
					}
					if (iNumber >= _nNextBranch)
					{
						_nNextBranch = iNumber + 1;
					}
				}
			}
			else if (demux != null)
			{
				int iNumber = demux.VarId;
				if (iNumber >= _nNextBranch)
				{
					_nNextBranch = iNumber + 1;
				}
			}
		}
	}
}
