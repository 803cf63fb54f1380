// 283's own code that was not shipped, written for this build.
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.VisualStyles
{
    static class Utilities
    {
        /// <summary>
        /// The name itself when it is not taken, else the name with the first free number appended:
        /// "Key" with "Key" and "Key_1" taken gives "Key_2".
        /// </summary>
        internal static string UniquifyName(string name, ICollection<string> existingNames)
        {
            if (!existingNames.Contains(name))
            {
                return name;
            }
            for (int i = 1; ; i++)
            {
                string candidate = name + "_" + i.ToString(CultureInfo.InvariantCulture);
                if (!existingNames.Contains(candidate))
                {
                    return candidate;
                }
            }
        }
    }
}
