/*
 * Packs a position made of a part, a 24-bit id and a 15-bit column into one long, and unpacks it
 * again. CreatePos puts a form indicator in bit 0, the part in bits 1 to 8 and the id in bits 9 to
 * 32. The regular form hands the column as a short to PositionHelper.CombinePosition, while the LM
 * form sets the indicator and puts the column in bits 33 to 47. FromPosition reverses this, and
 * Compare orders positions by part, then id, then column.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
    using System;
    using PelreLin.FenlaRex.AxisGroup.Itf;
    using PELTELOR.ElreVia.Utilities;

    [System.Diagnostics.DebuggerDisplay("Part {Part} Id {Id} Col {Column}")]
    internal class AxisGroupPosition : IDiaAxisGroupPosition
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public AxisGroupPosition(AxisGroupPositionPart part, uint id, uint column)
        {
            // These limits match the 24-bit id and 15-bit column fields in CreatePos, and a 15-bit
            // column also stays non-negative when cast to short.
            if (id >= (1 << 24))
            {
                throw new ArgumentOutOfRangeException(nameof(id));
            }
            if (column >= (1 << 15))
            {
                throw new ArgumentOutOfRangeException(nameof(column));
            }

            this.Part = part;
            this.Id = id;
            this.Column = column;
        }

        public AxisGroupPositionPart Part { get; private set; }
        public uint Id { get; private set; }
        public uint Column { get; private set; }

        public long PositionRegular
        {
            get { return CreatePos(true); }
        }

        public long PositionLM
        {
            get { return CreatePos(false); }
        }

        /// <summary>
        /// Worked example with part value 2, id 5 and column 3: the regular form combines 4 | 2560
        /// = 2564 with column 3 passed separately, and the LM form combines 1 | 4 | 2560 | (3
        /// &lt;&lt; 33) with column 0 passed separately.
        /// </summary>
        private long CreatePos(bool bRegular)
        {
            long lIndicator = !bRegular ? 1 : 0;
            var byPart = ((ulong)Part & 0xFF) << 1;
            var DW1 = (Id & 0xFFFFFFUL) << 9;
            var DW2 = bRegular ? 0UL : (Column & 0x7FFFUL) << 33;
            var wColumn = bRegular ? (short)Column : (short)0;
            return PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(lIndicator | (long)byPart | (long)DW1 | (long)DW2, wColumn);
        }

        public static AxisGroupPosition FromPosition(long lPosition)
        {
            // Minus one means no position and yields null.
            if (lPosition == -1)
            {
                return null;
            }

            long lPos;
            short wCol;
            PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(lPosition, out lPos, out wCol);
            unchecked
            {
                var pos = lPos;
                ulong indicator = (ulong)(pos & 0x1);
                var part = (ulong)((pos >> 1) & 0xFF);
                var id = (ulong)((pos >> 9) & 0xFFFFFF);
                var col = (ulong)((pos >> 33) & 0x7FFF);

                // An undefined part value yields null rather than an exception.
                if (!Enum.IsDefined(typeof(AxisGroupPositionPart), (int)part))
                {
                    return null;
                }

                return new AxisGroupPosition(
                    (AxisGroupPositionPart)(int)part,
                    (uint)id,
                    indicator == 0 ? (uint)wCol : (uint)col);
            }
        }

        /// <summary>
        /// Nulls sort before any position, and two nulls are equal.
        /// </summary>
        public static int Compare(IDiaAxisGroupPosition p1, IDiaAxisGroupPosition p2)
        {
            if (p1 == null && p2 == null)
            {
                return 0;
            }
            if (p1 == null)
            {
                return -1;
            }
            if (p2 == null)
            {
                return 1;
            }

            var diff = p1.Part.CompareTo(p2.Part);
            if (diff != 0)
            {
                return diff;
            }

            diff = p1.Id.CompareTo(p2.Id);
            if (diff != 0)
            {
                return diff;
            }

            return p1.Column.CompareTo(p2.Column);
        }
    }
}
