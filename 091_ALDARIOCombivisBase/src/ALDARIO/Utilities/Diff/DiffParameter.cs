using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.ParameterList.Editor;
using ALDARIO.Combivis.Base.ParameterList.Compare.Diff;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ALDARIO.Utilities.Diff
{
    /// <summary>
    /// Class for storing the parameter entries for compare editor.
    /// </summary>
    public class DiffParameter : IComparable<DiffParameter>
    {
        #region Fields
        /// <summary> The diff-Options, used for compare </summary>
        private ParameterListDiffOptions _diffOptions;
        /// <summary> The entry, to which use this DiffParameter object </summary>
        private IParameterListEntry _entry;
        /// <summary> If <c>true</c>, the field _hash is valid or if <c>false</c>, the field _hash is down. </summary>
        private bool _hashValid = false;
        /// <summary> Saves the hash-code, that is uses for the sorting the list. </summary>
        private int _hash;
        #endregion

        #region construction

        /// <summary>
        /// Constructor of the class <c>DiffParametaer</c>
        /// </summary>
        /// <param name="entry">The parameter list entry, that uses this object</param>
        /// <param name="diffOptions">The diff-options, that uses to compare the parameter list entries</param>
        public DiffParameter(IParameterListEntry entry, ParameterListDiffOptions diffOptions)
        {
            _entry = entry;
            _diffOptions = diffOptions;
        }
        #endregion

        #region properties
        /// <summary>
        /// Getter-Property for the parameter list entry.
        /// </summary>
        public IParameterListEntry Entry
        {
            get { return _entry; }
        }
        #endregion

        #region methods
        /// <summary>
        /// Calculates the hash-code for the parameter list entry. The hash
        /// is calculated over a list of all members, that are used in the
        /// diff-options. This means, if a member only scan. Only this members
        /// are used, to calulate the has-code.
        /// </summary>
        /// <returns>The calculated hash-code.</returns>
        private int getHash()
        {
            // The hash is computed once and cached. If the entry's column content or the
            // diff-options change afterwards, the cached value is not recalculated.
            if (_hashValid == false)
            {
                _hash = 0;

                // Uses only the columns selected in the diff-options, so two entries that differ
                // only in unselected columns hash alike.
                foreach (string value in GetComparableValues(false))
                {
                    // XOR makes the hash independent of the column order, and two equal values
                    // cancel each other out: if Address and Set both hold the same text, their
                    // parts give zero together.
                    _hash = _hash ^ value.GetHashCode();
                }

                _hashValid = true;
            }

            return _hash;
        }

        /// <summary>
        /// Gets a list with all comparable values of this parameterListEntry.
        /// </summary>
        /// <param name="includeAll">If <c>true</c>, all column values are returned regardless of the diff-options.</param>
        /// <returns>List with the comparable values as strings.</returns>
        public List<string> GetComparableValues(bool includeAll)
        {
            // Copies the lazy sequence into a list, so the column contents are read once at the
            // time of the call.
            List<string> ret = new List<string>(enumerateComparableValues(includeAll));
            return ret;
        }

        /// <summary>
        /// Generates an enum with all comparable values as an enumerable.
        /// </summary>
        /// <param name="includeAll">If <c>true</c>, all column values are returned regardless of the diff-options.</param>
        /// <returns>Enum with all comparable values.</returns>
        private IEnumerable<string> enumerateComparableValues(bool includeAll)
        {
            // Each column is yielded only when all bits of its mask are set in CompareColumns. The
            // order of the yields fixes the order of the returned list.
            if (includeAll || (_diffOptions.CompareColumns & ParameterListColumnMask.DeviceRef)
                 == ParameterListColumnMask.DeviceRef)
                yield return Entry.GetColumnContent(ParameterListColumnIndex.Device);

            if (includeAll || (_diffOptions.CompareColumns & ParameterListColumnMask.Address)
                    == ParameterListColumnMask.Address)
                yield return Entry.GetColumnContent(ParameterListColumnIndex.Address);

            if (includeAll || (_diffOptions.CompareColumns & ParameterListColumnMask.SubIndex)
                    == ParameterListColumnMask.SubIndex)
                yield return Entry.GetColumnContent(ParameterListColumnIndex.Subindex);

            if (includeAll || (_diffOptions.CompareColumns & ParameterListColumnMask.Set)
                    == ParameterListColumnMask.Set)
                yield return Entry.GetColumnContent(ParameterListColumnIndex.Set);

            if (includeAll || (_diffOptions.CompareColumns & ParameterListColumnMask.RW)
                    == ParameterListColumnMask.RW)
                yield return Entry.GetColumnContent(ParameterListColumnIndex.RW);

            // Name has no mask check, so it is returned only when includeAll is set and never
            // takes part in the hash.
            if (includeAll)
                yield return Entry.GetColumnContent(ParameterListColumnIndex.Name);

            if (includeAll || (_diffOptions.CompareColumns & ParameterListColumnMask.OfflineValue)
                    == ParameterListColumnMask.OfflineValue)
                yield return Entry.GetColumnContent(ParameterListColumnIndex.OfflineValue);
        }

        /// <summary>
        /// Provides the CompareTo-Interface, to use the sort-function of the
        /// List. This means, that the list can be sorted with different
        /// DiffParameter objects that have different entries or parameterlists.
        /// </summary>
        /// <param name="other">The other <c>DiffParameter</c>-Object, that should be compared to the current one.</param>
        /// <returns>The result of the compare operation. The result of int.CompareTo</returns>
        public int CompareTo(DiffParameter other)
        {
            // Orders by the combined hash only, not by the column text, so the order has no
            // meaning beyond placing equal-hash entries next to each other. Entries from different
            // lists with the same chosen column values always get the same hash and end up
            // together after sorting. Two different entries can still share a hash.
            return getHash().CompareTo(other.getHash());
        }
        #endregion
    }
}
