/*
 * Retain memory modes, parsed from text by name or number.
 */
namespace PelreLin.FenlaRex.RetainSetting.ViewModel
{
    public enum RetainMode
    {
        RetainVar = 0,
        MDev = 1
    }
}
