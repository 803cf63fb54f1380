/*
 * Orders clone lists for display: a higher Mass sorts first, and lists of equal mass fall back to
 * comparing their clone-master strings with string.CompareTo; one shared Instance serves every
 * sort.
 */
using PELTELOR.ElreVia.CloneDetection.ResultView.Nodes;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
	/// <summary>
	/// Used to sort clonelists calculated by the poor man's clone detection algorithm.
	/// </summary>
	internal sealed class CloneListComparer : IComparer<Clonelist>
	{
		static internal CloneListComparer Instance { get; } = new CloneListComparer();


		private CloneListComparer()
        {           
        }


		public int Compare(Clonelist x, Clonelist y)
		{
			int iResult = 0;

			// The result is inverted: x.Mass 120 and y.Mass 80 give -1, so x sorts before y.
			if (x.Mass < y.Mass)
			{
				iResult =  1;
			}
			else if (x.Mass > y.Mass)
			{
				iResult = -1;
			}

			if (0 == iResult)
			{
				string stX = x.GetCloneMaster();
				string stY = y.GetCloneMaster();

				iResult = stX.CompareTo(stY);
			}

			return iResult;
		}
	}
}
