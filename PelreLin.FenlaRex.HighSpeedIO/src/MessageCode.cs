// Written for this build (part 056's own missing code): the display level 056's validators give their messages.
namespace PelreLin.FenlaRex.HighSpeedIO
{
    internal enum MessageCode
    {
        /// <summary>An error of the high-speed IO plug-in's settings (this build's number).</summary>
        HIGH_SPEED_IO_PLUGIN_ERROR = 1
    }
}
