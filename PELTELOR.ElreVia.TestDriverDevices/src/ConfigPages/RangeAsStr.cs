// Missing code of part 247 (not shipped with it), written for this build: the message ranges of the message check, named as
// the step stores them in "Range" (and "All" for every component).
namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    internal enum RangeAsStr
    {
        All,
        SinceMsgText,
        SinceMsgID,
        SinceTime,
    }
}
