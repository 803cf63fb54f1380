/*
 * Copies an int-to-text map for a drop-down and remembers the text whose key equals the given
 * index, which ToString then shows as the current selection.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Enum Data Source
    /// </summary>
    public class EnumDataSource
    {
        private readonly string _selectedItem;
        private readonly int _selectedIndex;

        /// <summary>
        /// 下拉框的数据 key: 枚举型变量值 value：枚举型变量名
        /// </summary>
        public Dictionary<int, string> DataSource => _dataSource;
        private readonly Dictionary<int, string> _dataSource = new Dictionary<int, string>();

        public int SelectedIndex => _selectedIndex;

        /// <summary>
        /// A null map leaves DataSource empty and the selected text empty; SelectedIndex keeps the
        /// passed index either way, even when no key matches it.
        /// </summary>
        public EnumDataSource(IDictionary<int, string> EnumTexts, int index = -1)
        {
            _selectedIndex = index;
            _selectedItem = string.Empty;

            if (EnumTexts != null)
            {
                foreach (KeyValuePair<int, string> item in EnumTexts)
                {
                    DataSource.Add(item.Key, item.Value);
                    // With the default -1 and no key -1, the selected text stays empty.
                    if (item.Key == index)
                    {
                        _selectedItem = item.Value;
                    }
                }
            }
        }

        /// <summary>
        /// 显示当前选中的值
        /// </summary>
        /// <returns>当前枚举值名</returns>
        public override string ToString() => _selectedItem;
    }
}
