// Missing vendor code (Iec104.Common), written for this build with only the members that part 080 uses; not the
// vendor's own library.
using System.Collections.Generic;

namespace Iec104.Common
{
    /// <summary>
    /// Type identifications of the application service data units defined by IEC 60870-5-101 and used by
    /// IEC 60870-5-104 (standard numbering).
    /// </summary>
    public static class Iec104Types
    {
        /// <summary>
        /// Every type identification of the standard: process information in monitor direction (1-21, 30-40),
        /// in control direction (45-51, 58-64), system information in monitor direction (70), in control
        /// direction (100-107), parameters in control direction (110-113) and file transfer (120-127).
        /// </summary>
        public static IReadOnlyList<int> AllTypes { get; } = new[]
            {
                1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21,
                30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40,
                45, 46, 47, 48, 49, 50, 51,
                58, 59, 60, 61, 62, 63, 64,
                70,
                100, 101, 102, 103, 104, 105, 106, 107,
                110, 111, 112, 113,
                120, 121, 122, 123, 124, 125, 126, 127
            };
    }
}
