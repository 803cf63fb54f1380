// Stand-in of the host (IDE core) type Fun: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The host's functional helpers over sequences.</summary>
    public static class Fun
    {
        /// <summary>The element at the zero-based position; throws when the sequence is shorter.</summary>
        /// <summary>The value itself (the identity function).</summary>
        public static T Id<T>(T x)
        {
            return x;
        }

        public static T Nth<T>(int n, IEnumerable<T> seq)
        {
            return seq.ElementAt(n);
        }

        /// <summary>The first element that matches; default (null) when none does.</summary>
        public static T Find<T>(Fun1<T, bool> pred, IEnumerable<T> seq)
        {
            foreach (T element in seq)
                if (pred(element))
                    return element;
            return default(T);
        }

        /// <summary>The position of the first element that matches; -1 when none does.</summary>
        public static int FindFirstIdx<T>(Fun1<T, bool> pred, IEnumerable<T> seq)
        {
            int i = 0;
            foreach (T element in seq)
            {
                if (pred(element))
                    return i;
                i++;
            }
            return -1;
        }

        /// <summary>A new array of the elements.</summary>
        public static T[] ToArr<T>(this IEnumerable<T> seq)
        {
            return seq.ToArray();
        }

        /// <summary>The function applied to each element, in order.</summary>
        public static IEnumerable<R> Map<T, R>(Fun1<T, R> f, IEnumerable<T> seq)
        {
            return seq.Select(e => f(e));
        }

        /// <summary>The function applied to each element, in order, leaving out the results equal to <paramref name="skip"/> (e.g. empty names).</summary>
        public static IEnumerable<R> Map<T, R>(Fun1<T, R> f, R skip, IEnumerable<T> seq)
        {
            return seq.Select(e => f(e)).Where(r => !EqualityComparer<R>.Default.Equals(r, skip));
        }

        /// <summary>The elements without repeats, each at its first place.</summary>
        public static IEnumerable<T> Unique<T>(IEnumerable<T> seq)
        {
            return seq.Distinct();
        }

        /// <summary>A new list of the elements, sorted by the comparison (stable).</summary>
        public static IList<T> Sorted<T>(Comparison<T> cmp, IEnumerable<T> seq)
        {
            return seq.OrderBy(e => e, Comparer<T>.Create(cmp)).ToList();
        }

        /// <summary>The elements given, as a sequence (a list: some callers take it as one).</summary>
        public static IList<T> Tuple<T>(params T[] elements)
        {
            return elements;
        }

        /// <summary>The elements of the sequence (e.g. of an array), as a sequence.</summary>
        public static IEnumerable<T> Tuple<T>(this IEnumerable<T> seq)
        {
            return seq;
        }

        /// <summary>The elements that match, in order.</summary>
        public static IEnumerable<T> Filter<T>(Fun1<T, bool> pred, IEnumerable<T> seq)
        {
            return seq.Where(e => pred(e));
        }

        /// <summary>Whether an element matches.</summary>
        public static bool Exists<T>(IEnumerable<T> seq, Fun1<T, bool> pred)
        {
            foreach (T element in seq)
                if (pred(element))
                    return true;
            return false;
        }

        /// <summary>The first element; default (null) when there is none.</summary>
        public static T First<T>(IEnumerable<T> seq)
        {
            foreach (T element in seq)
                return element;
            return default(T);
        }

        /// <summary>The function with its first argument bound.</summary>
        public static Fun1<B, R> Bind1st<A, B, R>(Fun2<A, B, R> f, A a)
        {
            return b => f(a, b);
        }

        /// <summary>The function with its second argument bound.</summary>
        public static Fun1<A, R> Bind2nd<A, B, R>(Fun2<A, B, R> f, B b)
        {
            return a => f(a, b);
        }

        /// <summary>The predicate that holds where both hold (the second is asked only where the first holds).</summary>
        public static Fun1<T, bool> And<T>(Fun1<T, bool> p1, Fun1<T, bool> p2)
        {
            return e => p1(e) && p2(e);
        }

        /// <summary>The elements of the sequences one after the other.</summary>
        public static IEnumerable<T> Join<T>(params IEnumerable<T>[] seqs)
        {
            return seqs.SelectMany(seq => seq);
        }

        /// <summary>The elements of the sequences one after the other.</summary>
        public static IEnumerable<T> Join<T>(IEnumerable<IEnumerable<T>> seqs)
        {
            return seqs.SelectMany(seq => seq);
        }

        public static bool IsEmpty<T>(IEnumerable<T> seq)
        {
            return !seq.Any();
        }

        /// <summary>The elements in reverse order (taken when called).</summary>
        public static IEnumerable<T> Reversed<T>(IEnumerable<T> seq)
        {
            List<T> list = new List<T>(seq);
            list.Reverse();
            return list;
        }

        /// <summary>A new list of the elements cast to the type (an element of another type throws).</summary>
        public static IEnumerable<T> Cast<T>(System.Collections.IEnumerable seq)
        {
            return seq.Cast<T>().ToList();
        }

        public static Pair<A, B> Pair<A, B>(A a, B b)
        {
            return new Pair<A, B>(a, b);
        }

        /// <summary>The position of the first element equal to the value; -1 when none is.</summary>
        public static int FindFirstEqIdx<T>(T value, IEnumerable<T> seq)
        {
            return FindFirstIdx(element => EqualityComparer<T>.Default.Equals(element, value), seq);
        }

        /// <summary>Sorts the list in place by the elements' own order (IComparable); equal elements keep their order.</summary>
        public static void StableSort<T>(IList<T> list)
        {
            Comparer<T> comparer = Comparer<T>.Default;
            for (int i = 1; i < list.Count; i++)
            {
                T element = list[i];
                int j = i - 1;
                for (; j >= 0 && comparer.Compare(list[j], element) > 0; j--)
                    list[j + 1] = list[j];
                list[j + 1] = element;
            }
        }

        /// <summary>Sorts the list in place by the comparison; equal elements keep their order.</summary>
        public static void StableSort<T>(Comparison<T> cmp, IList<T> list)
        {
            for (int i = 1; i < list.Count; i++)
            {
                T element = list[i];
                int j = i - 1;
                for (; j >= 0 && cmp(list[j], element) > 0; j--)
                    list[j + 1] = list[j];
                list[j + 1] = element;
            }
        }

        /// <summary>The last element; default (null) when there is none.</summary>
        public static T Last<T>(IEnumerable<T> seq)
        {
            T last = default(T);
            foreach (T element in seq)
                last = element;
            return last;
        }

        public static int Count<T>(IEnumerable<T> seq)
        {
            return seq.Count();
        }

        /// <summary>The start, then f of it, then f of that, ... until f gives null.</summary>
        public static IEnumerable<T> IterateNull<T>(T start, Fun1<T, T> f) where T : class
        {
            for (T current = start; current != null; current = f(current))
                yield return current;
        }

        /// <summary>The elements folded from the left with the function, the first element as the start (default when empty).</summary>
        public static T Foldl1<T>(IEnumerable<T> seq, Fun2<T, T, T> f)
        {
            bool bFirst = true;
            T result = default(T);
            foreach (T element in seq)
            {
                result = bFirst ? element : f(result, element);
                bFirst = false;
            }
            return result;
        }

        /// <summary>Where a node comes in a depth-first walk: before its children or after them.</summary>
        public enum DFSOrder
        {
            Preorder,
            Postorder,
        }

        /// <summary>The nodes of the tree below the root (the root too) in a depth-first walk.</summary>
        public static IEnumerable<T> DFS<T>(T root, Fun1<T, IEnumerable<T>> children, DFSOrder order)
        {
            if (order == DFSOrder.Preorder)
                yield return root;
            foreach (T child in children(root))
                foreach (T node in DFS(child, children, order))
                    yield return node;
            if (order == DFSOrder.Postorder)
                yield return root;
        }


        /// <summary>Folds the sequence from the left: f(...f(f(start, x0), x1)..., xn).</summary>
        public static A Foldl<T, A>(IEnumerable<T> seq, Fun2<A, T, A> f, A start)
        {
            A acc = start;
            foreach (T x in seq)
                acc = f(acc, x);
            return acc;
        }

        /// <summary>Whether the two sequences are of the same length and pairwise equal by eq.</summary>
        public static bool SeqEq<T>(Fun2<T, T, bool> eq, IEnumerable<T> seq1, IEnumerable<T> seq2)
        {
            using (IEnumerator<T> e1 = seq1.GetEnumerator())
            using (IEnumerator<T> e2 = seq2.GetEnumerator())
            {
                while (true)
                {
                    bool b1 = e1.MoveNext();
                    bool b2 = e2.MoveNext();
                    if (b1 != b2)
                        return false;
                    if (!b1)
                        return true;
                    if (!eq(e1.Current, e2.Current))
                        return false;
                }
            }
        }

        /// <summary>Whether the predicate holds for every element.</summary>
        public static bool ForAll<T>(IEnumerable<T> seq, Fun1<T, bool> pred)
        {
            foreach (T x in seq)
            {
                if (!pred(x))
                    return false;
            }
            return true;
        }

        /// <summary>count values: start, start + step, start + 2 * step, ...</summary>
        public static IEnumerable<double> Seq(double start, double step, int count)
        {
            for (int i = 0; i < count; i++)
                yield return start + i * step;
        }

        /// <summary>The elements grouped into classes of elements that same says are the same, in the order of their first elements.</summary>
        public static IEnumerable<IList<T>> Partition<T>(Fun2<T, T, bool> same, IEnumerable<T> seq)
        {
            var classes = new List<IList<T>>();
            foreach (T x in seq)
            {
                IList<T> cls = classes.Find(c => same(c[0], x));
                if (cls == null)
                    classes.Add(new List<T> { x });
                else
                    cls.Add(x);
            }
            return classes;
        }

        /// <summary>A collection (of the initial capacity) holding the elements.</summary>
        public static ICollection<T> CollFromEnum<T>(int capacity, IEnumerable<T> seq)
        {
            var list = new List<T>(Math.Max(0, capacity));
            list.AddRange(seq);
            return list;
        }

        /// <summary>Copying between element types.</summary>
        public static class Co<T, S>
        {
            /// <summary>Copies the values into the array from its start, each converted (boxed or cast) to T.</summary>
            public static void py(T[] dest, IEnumerable<S> src)
            {
                int i = 0;
                foreach (S x in src)
                {
                    if (i >= dest.Length)
                        break;
                    dest[i++] = (T)(object)x;
                }
            }
        }
    }
}
