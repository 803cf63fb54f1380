/*
 * Records whether any processed box counts as callable, meaning a box with both EN and ENO
 * explicitly true, or one that is not an operator-like call. Once set, the flag is never turned
 * off.
 */
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.NWLObject
{
	class NWLItemBoxedAnalyzer : AbstractItemProcessor
	{
		private bool _bHasCallableBox;

		public bool HasCallableBox
		{
			get { return _bHasCallableBox; }
		}

		public override void Process(INWLItem inwlItem)
		{
			if (inwlItem is IBoxTreeBox)
			{
				IBoxTreeBox5 ibt = inwlItem as IBoxTreeBox5;
				if (ibt != null)
				{
					if (ibt.En.HasValue)
					{
						if (ibt.En.Value)
						{
							if (ibt.Eno.HasValue)
							{
								if (ibt.Eno.Value)
								{
									_bHasCallableBox = true;
								}
							}
						}
					}
				}
				if (!Common.OperatorLikeCall2(ibt))
				{
					_bHasCallableBox = true;
				}
			}
		}
	}
}
