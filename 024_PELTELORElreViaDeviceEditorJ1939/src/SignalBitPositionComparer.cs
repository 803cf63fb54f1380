/*
 * Orders ConfigSignalNode objects by their signal's bit position; any other pair of objects
 * compares as equal.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class SignalBitPositionComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if (x is ConfigSignalNode && y is ConfigSignalNode)
                return ((ConfigSignalNode)x).ItemData.Link.BitPos.CompareTo(((ConfigSignalNode)y).ItemData.Link.BitPos);

            return 0;
        }
    }
}
