// Written for this build: the EtherCAT plug-in's small collection helper (Enumerable.ToLList, as its CoE online page calls it).
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    internal static class Enumerable
    {
        /// <summary>The items in a list of their own (in their order).</summary>
        public static LList<T> ToLList<T>(IEnumerable<T> items)
        {
            return new LList<T>(items);
        }
    }
}
