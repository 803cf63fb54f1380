/*
 * Holds a variable's lowest and highest bit addresses as doubles.
 */
namespace PelreLin.FenlaRex.ResourceMonitor
{
    class VarAddrBitRange
    {
        public double MaxAddress { get; set; }

        public double MinAddress { get; set; }
    }
}
