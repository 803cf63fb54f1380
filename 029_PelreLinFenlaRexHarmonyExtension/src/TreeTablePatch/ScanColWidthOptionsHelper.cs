/*
 * Persists dialog layout data under a fixed sub key of the options root: column widths, and a
 * control's size and position. Each named entry holds a string-to-int dictionary. Column widths
 * are keyed by header text, while size and position use the four keys Height, Width, X and Y
 * through SizePoint. Every access to ScanDialogOptionKey calls CreateSubKey on the root key again.
 */
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using System.Drawing;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    internal static class ScanColWidthOptionsHelper
    {
        public const string SUB_KEY = "{06EBCB1A-1764-44B4-A611-6F0474B4AB99}";
        private static IOptionKey ScanDialogOptionKey => GetOptionKey(SUB_KEY);

        private static IOptionKey GetOptionKey(string key)
        {
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.OptionsRoot).CreateSubKey(key);
        }

        /// <summary>
        /// Converts between Size and Point values and the four-key dictionary form kept in option
        /// storage. In the dictionary constructor, a missing key throws KeyNotFoundException.
        /// </summary>
        public class SizePoint
        {
            public SizePoint(Dictionary<string, int> dict)
            {
                Height = dict["Height"];
                Width = dict["Width"];
                X = dict["X"];
                Y = dict["Y"];
            }

            public SizePoint(Size size, Point point)
            {
                Height = size.Height;
                Width = size.Width;
                X = point.X;
                Y = point.Y;
            }

            public int Height { get; set; }
            public int Width { get; set; }
            public int X { get; set; }
            public int Y { get; set; }

            internal Dictionary<string, int> GetDict()
            {
                return new Dictionary<string, int>()
                {
                    ["Height"] = Height,
                    ["Width"] = Width,
                    ["X"] = X,
                    ["Y"] = Y,
                };
            }
        }

        /// <summary>
        /// Stores an empty dictionary the first time a name is requested, so a first call returns
        /// an empty dictionary to fill rather than nothing.
        /// </summary>
        internal static IDictionary<string, int> GetColWidthDict(string name)
        {
            if (!ScanDialogOptionKey.HasValue(name, typeof(IDictionary<string, int>)))
            {
                ScanDialogOptionKey[name] = new Dictionary<string, int>();
            }
            return ScanDialogOptionKey[name] as IDictionary<string, int>;
        }

        /// <summary>
        /// Widths are keyed by column header text, so two columns with the same text share one
        /// entry and the later column's width wins.
        /// </summary>
        internal static void SaveColumnsWidth(string name, IEnumerable<System.Windows.Forms.ColumnHeader> columns)
        {
            var dict = GetColWidthDict(name);
            foreach (System.Windows.Forms.ColumnHeader column in columns)
            {
                if (!dict.ContainsKey(column.Text))
                {
                    dict.Add(column.Text, column.Width);
                }
                else
                {
                    dict[column.Text] = column.Width;
                }
            }
        }

        /// <summary>
        /// Columns without a stored width keep their current width.
        /// </summary>
        internal static void ReSizeColumnsWidth(string name, IEnumerable<System.Windows.Forms.ColumnHeader> columns)
        {
            var dict = GetColWidthDict(name);
            foreach (System.Windows.Forms.ColumnHeader column in columns)
            {
                if (dict.ContainsKey(column.Text))
                {
                    column.Width = dict[column.Text];
                }
            }
        }

        internal static SizePoint GetControlSizeWithPosition(string name)
        {
            if (!ScanDialogOptionKey.HasValue(name, typeof(IDictionary<string, int>)))
            {
                ScanDialogOptionKey[name] = new Dictionary<string, int>();
            }
            var dict = ScanDialogOptionKey[name] as Dictionary<string, int>;
            // Only an entry with exactly four keys yields a SizePoint; a freshly created empty
            // entry, for example, returns null.
            if (dict.Keys.Count == 4)
            {
                return new SizePoint(dict);
            }
            return null;
        }

        /// <summary>
        /// Replaces the whole entry with a new four-key dictionary, which
        /// GetControlSizeWithPosition can read back.
        /// </summary>
        internal static void SetControlSizeWithPosition(string name, Size size, Point position)
        {
            var sizePoint = new SizePoint(size, position);
            ScanDialogOptionKey[name] = sizePoint.GetDict();
        }
    }
}
