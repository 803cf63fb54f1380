/*
 * Lists four channel modes, with Disabled as the default value zero.
 */
namespace PelreLin.FenlaRex.Commission
{
    internal enum ChannelMode
    {
        Disabled,
        GrossWeight,
        NetWeight,
        RawData
    }
}
