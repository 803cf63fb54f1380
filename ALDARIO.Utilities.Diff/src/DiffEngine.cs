// Written for this build: the ALDARIO diff library (ALDARIO.Utilities.Diff.Engine) that part 091's list compare uses.
using System;
using System.Collections.Generic;

namespace ALDARIO.Utilities.Diff.Engine
{
    /// <summary>What a span of the diff report says about its items.</summary>
    public enum DiffResultSpanStatus
    {
        Unchanged = 0,
        Replaced = 1,
        Deleted = 2,
        Added = 3,
        Modify = Replaced,
        Remove = Deleted,
        Add = Added,
    }

    /// <summary>How hard the engine looks for matches (this build always finds a longest common subsequence).</summary>
    public enum DiffEngineLevel
    {
        FastImperfect = 0,
        Medium = 1,
        SlowPerfect = 2,
    }

    /// <summary>A run of items of the same status. Indices are -1 where the span has no items on that side.</summary>
    public class DiffResultSpan
    {
        public DiffResultSpan(DiffResultSpanStatus status, int destIndex, int sourceIndex, int length)
        {
            Status = status;
            DestIndex = destIndex;
            SourceIndex = sourceIndex;
            Length = length;
        }

        public DiffResultSpanStatus Status { get; private set; }
        public int DestIndex { get; private set; }
        public int SourceIndex { get; private set; }
        public int Length { get; internal set; }

        public override string ToString()
        {
            return string.Format("{0} (Dest: {1},Source: {2}) {3}", Status, DestIndex, SourceIndex, Length);
        }
    }

    /// <summary>The list of items one side of a compare holds.</summary>
    public class DiffList<T> where T : IComparable<T>
    {
        public DiffList(IEnumerable<T> items)
        {
            Items = new List<T>(items ?? new T[0]);
        }

        public List<T> Items { get; private set; }

        public int Count()
        {
            return Items.Count;
        }

        public T GetItemByIndex(int index)
        {
            return Items[index];
        }
    }

    /// <summary>Compares two lists (items are equal when CompareTo gives 0) and reports the spans.</summary>
    public class DiffEngine<T> where T : IComparable<T>
    {
        private DiffList<T> _source;
        private DiffList<T> _dest;
        private List<DiffResultSpan> _report = new List<DiffResultSpan>();

        /// <summary>Compares source with destination; returns the time it took in seconds.</summary>
        public double ProcessDiff(DiffList<T> source, DiffList<T> destination, DiffEngineLevel level)
        {
            DateTime start = DateTime.Now;
            _source = source;
            _dest = destination;
            _report = Compute(source.Items, destination.Items);
            return (DateTime.Now - start).TotalSeconds;
        }

        public double ProcessDiff(DiffList<T> source, DiffList<T> destination)
        {
            return ProcessDiff(source, destination, DiffEngineLevel.FastImperfect);
        }

        /// <summary>The spans of the last compare, in order.</summary>
        public List<DiffResultSpan> DiffReport()
        {
            return new List<DiffResultSpan>(_report);
        }

        private static bool Same(T a, T b)
        {
            if (a == null || b == null)
                return a == null && b == null;
            return a.CompareTo(b) == 0;
        }

        private static List<DiffResultSpan> Compute(List<T> src, List<T> dst)
        {
            int n = src.Count, m = dst.Count;
            // lcs[i, j]: length of the longest common subsequence of src[i..] and dst[j..]
            int[,] lcs = new int[n + 1, m + 1];
            for (int i = n - 1; i >= 0; i--)
                for (int j = m - 1; j >= 0; j--)
                    lcs[i, j] = Same(src[i], dst[j]) ? lcs[i + 1, j + 1] + 1 : Math.Max(lcs[i + 1, j], lcs[i, j + 1]);

            var report = new List<DiffResultSpan>();
            int si = 0, di = 0;
            while (si < n || di < m)
            {
                if (si < n && di < m && Same(src[si], dst[di]))
                {
                    int len = 0;
                    while (si + len < n && di + len < m && Same(src[si + len], dst[di + len]) && lcs[si + len, di + len] == lcs[si + len + 1, di + len + 1] + 1)
                        len++;
                    report.Add(new DiffResultSpan(DiffResultSpanStatus.Unchanged, di, si, len));
                    si += len; di += len;
                    continue;
                }
                // a gap: items only in source, then items only in destination, up to the next match
                int s0 = si, d0 = di;
                while (si < n || di < m)
                {
                    if (si < n && di < m && Same(src[si], dst[di]) && lcs[si, di] == lcs[si + 1, di + 1] + 1)
                        break;
                    if (di >= m || (si < n && lcs[si + 1, di] >= lcs[si, di + 1]))
                        si++;
                    else
                        di++;
                }
                int deleted = si - s0, added = di - d0;
                int replaced = Math.Min(deleted, added);
                if (replaced > 0)
                    report.Add(new DiffResultSpan(DiffResultSpanStatus.Replaced, d0, s0, replaced));
                if (deleted > replaced)
                    report.Add(new DiffResultSpan(DiffResultSpanStatus.Deleted, -1, s0 + replaced, deleted - replaced));
                if (added > replaced)
                    report.Add(new DiffResultSpan(DiffResultSpanStatus.Added, d0 + replaced, -1, added - replaced));
            }
            return report;
        }
    }
}
