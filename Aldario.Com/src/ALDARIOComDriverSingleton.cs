// Missing vendor code (Aldario.Com), written for part 086: the one driver of the program.
using Aldario.Com.DIN66019II;

namespace Aldario.Com
{
    /// <summary>The DIN 66019 II driver of the program (one for all channels).</summary>
    public static class ALDARIOComDriverSingleton
    {
        static readonly Services s_driver = new Services();

        public static Services ALDARIOComDriver
        {
            get { return s_driver; }
        }
    }
}
