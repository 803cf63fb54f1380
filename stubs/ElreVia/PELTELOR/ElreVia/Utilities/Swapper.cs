// Stand-in of the host (IDE core) type Swapper: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Turns numbers into a controller's byte order: swapped for a Motorola (big-endian) controller, else kept.</summary>
    public class Swapper
    {
        readonly bool _bSwap;

        public Swapper(bool bMotorolaByteOrder)
        {
            _bSwap = bMotorolaByteOrder;
        }

        public ushort Swap(ushort us)
        {
            return _bSwap ? BitHelper.Swap(us) : us;
        }

        public uint Swap(uint ui)
        {
            return _bSwap ? BitHelper.Swap(ui) : ui;
        }

        public int Swap(int n)
        {
            return _bSwap ? BitHelper.Swap(n) : n;
        }
    }
}
