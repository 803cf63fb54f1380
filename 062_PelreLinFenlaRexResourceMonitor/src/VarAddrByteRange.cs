/*
 * Holds an inclusive byte address range. For example, MinAddress 10 and MaxAddress 13 give a
 * length of 4.
 */
namespace PelreLin.FenlaRex.ResourceMonitor
{
    class VarAddrByteRange
    {
        public int MaxAddress { get; set; }

        public int MinAddress { get; set; }

        public int GetAddrLen()
        {
            return MaxAddress - MinAddress + 1;
        }
    }
}
