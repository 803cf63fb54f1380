// Written for this build: 082's sequence of the chosen items of a select_many prompt (not shipped).
namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>The items whose flag is set, in their order; no flags (a cancelled prompt) give no items.</summary>
    class SelectedElementsSequence : IEnumerable<object>
    {
        readonly object[] _items;
        readonly bool[] _isSelected;

        internal SelectedElementsSequence(object[] items, bool[] isSelected)
        {
            _items = items;
            _isSelected = isSelected;
        }

        public IEnumerator<object> GetEnumerator()
        {
            if (_isSelected == null)
                yield break;
            for (int i = 0; i < _items.Length && i < _isSelected.Length; i++)
            {
                if (_isSelected[i])
                    yield return _items[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
