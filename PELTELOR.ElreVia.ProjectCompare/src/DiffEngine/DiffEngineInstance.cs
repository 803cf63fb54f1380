// Part 185's own code that was not shipped, written for this build: the diff engine's core (shortest edit script).
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Finds the longest common subsequence of two lists under an equality rule (the greedy shortest-edit-script
    /// search on the edit graph, after the common start and end are cut off) and turns the items outside it into
    /// hunks: the right list is the one edited ("file 0", deletions), the left list the result ("file 1", insertions).
    /// </summary>
    internal class DiffEngineInstance
    {
        readonly IList _leftList;
        readonly IList _rightList;
        readonly EqualityComparer _comparer;

        internal DiffEngineInstance(IList leftList, IList rightList, EqualityComparer comparer)
        {
            if (leftList == null)
                throw new ArgumentNullException("leftList");
            if (rightList == null)
                throw new ArgumentNullException("rightList");
            if (comparer == null)
                throw new ArgumentNullException("comparer");
            _leftList = leftList;
            _rightList = rightList;
            _comparer = comparer;
        }

        /// <summary>The hunks in list order (null when the lists are equal).</summary>
        internal Change Diff()
        {
            int nRight = _rightList.Count;
            int nLeft = _leftList.Count;

            // Common start and end are equal anyway; only the middle is searched.
            int nPrefix = 0;
            while (nPrefix < nRight && nPrefix < nLeft && Equal(nPrefix, nPrefix))
                nPrefix++;
            int nSuffix = 0;
            while (nSuffix < nRight - nPrefix && nSuffix < nLeft - nPrefix && Equal(nRight - 1 - nSuffix, nLeft - 1 - nSuffix))
                nSuffix++;

            bool[] rightMatched = new bool[nRight];
            bool[] leftMatched = new bool[nLeft];
            for (int i = 0; i < nPrefix; i++)
                rightMatched[i] = leftMatched[i] = true;
            for (int i = 0; i < nSuffix; i++)
                rightMatched[nRight - 1 - i] = leftMatched[nLeft - 1 - i] = true;

            MatchMiddle(nPrefix, nRight - nSuffix, nPrefix, nLeft - nSuffix, rightMatched, leftMatched);

            // Runs of unmatched items on either side make one hunk each; the matched items between hunks pair up in order.
            Change first = null;
            Change last = null;
            int iRight = 0;
            int iLeft = 0;
            while (iRight < nRight || iLeft < nLeft)
            {
                if (iRight < nRight && iLeft < nLeft && rightMatched[iRight] && leftMatched[iLeft])
                {
                    iRight++;
                    iLeft++;
                    continue;
                }
                int iRightStart = iRight;
                int iLeftStart = iLeft;
                while (iRight < nRight && !rightMatched[iRight])
                    iRight++;
                while (iLeft < nLeft && !leftMatched[iLeft])
                    iLeft++;
                Change change = new Change(iRightStart, iLeftStart, iRight - iRightStart, iLeft - iLeftStart, null);
                if (last == null)
                    first = change;
                else
                    last.Link = change;
                last = change;
            }
            return first;
        }

        bool Equal(int iRight, int iLeft)
        {
            return _comparer.Equals(_leftList[iLeft], _rightList[iRight]);
        }

        /// <summary>
        /// Marks the items of the longest common subsequence of right[r0..r1) and left[l0..l1): the furthest reaching
        /// paths of the edit graph per number of edits d (inside the graph only), kept per d for the way back.
        /// </summary>
        void MatchMiddle(int r0, int r1, int l0, int l1, bool[] rightMatched, bool[] leftMatched)
        {
            int n = r1 - r0;
            int m = l1 - l0;
            if (n == 0 || m == 0)
                return;

            // trace[d][k + d]: the x reached on diagonal k (x - y) after d edits, or NONE.
            var trace = new List<int[]>();
            int dFound = -1;
            for (int d = 0; d <= n + m && dFound < 0; d++)
            {
                int[] reach = new int[2 * d + 1];
                for (int k = -d; k <= d; k += 2)
                {
                    int x;
                    if (d == 0)
                        x = 0;
                    else
                    {
                        int prevK;
                        x = Step(trace[d - 1], d, k, n, m, out prevK);
                        if (x == NONE)
                        {
                            reach[k + d] = NONE;
                            continue;
                        }
                    }
                    int y = x - k;
                    while (x < n && y < m && Equal(r0 + x, l0 + y))
                    {
                        x++;
                        y++;
                    }
                    reach[k + d] = x;
                    if (x == n && y == m)
                        dFound = d;
                }
                for (int i = 1; i < reach.Length; i += 2)
                    reach[i] = NONE;
                trace.Add(reach);
            }

            // Back from the end: each step undoes the diagonal run (matches) and then the one edit before it.
            int xb = n;
            int yb = m;
            for (int d = dFound; d > 0; d--)
            {
                int k = xb - yb;
                int prevK;
                int startX = Step(trace[d - 1], d, k, n, m, out prevK);
                int startY = startX - k;
                while (xb > startX && yb > startY)
                {
                    xb--;
                    yb--;
                    rightMatched[r0 + xb] = true;
                    leftMatched[l0 + yb] = true;
                }
                xb = trace[d - 1][prevK + d - 1];
                yb = xb - prevK;
            }
            // The run from the start of the graph needs no edit.
            while (xb > 0 && yb > 0)
            {
                xb--;
                yb--;
                rightMatched[r0 + xb] = true;
                leftMatched[l0 + yb] = true;
            }
        }

        const int NONE = int.MinValue;

        /// <summary>
        /// The point on diagonal k that one more edit (the d-th) reaches from the furthest points of the neighbouring
        /// diagonals: down from k + 1 (an item of the left list) or right from k - 1 (an item of the right list); the
        /// move must stay in the graph; of two, the one reaching further (down on a tie). NONE when neither fits.
        /// </summary>
        static int Step(int[] previous, int d, int k, int n, int m, out int prevK)
        {
            int down = NONE;
            if (k + 1 <= d - 1 && previous[k + 1 + d - 1] != NONE && previous[k + 1 + d - 1] - k <= m)
                down = previous[k + 1 + d - 1];
            int right = NONE;
            if (k - 1 >= -(d - 1) && previous[k - 1 + d - 1] != NONE && previous[k - 1 + d - 1] + 1 <= n)
                right = previous[k - 1 + d - 1] + 1;
            if (down != NONE && down >= right)
            {
                prevK = k + 1;
                return down;
            }
            prevK = k - 1;
            return right;
        }
    }
}
