// Missing code of part 247 (not shipped with it), written for this build: the search kinds of the message check, named as
// the step stores them (TestActionCheckDeviceMessage.SEARCH_TYPE_*).
namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    internal enum SearchType
    {
        Exact,
        Substring,
        MessageGlob,
        Regex,
        ID,
    }
}
