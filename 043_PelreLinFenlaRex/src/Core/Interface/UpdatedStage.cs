/*
 * Marks a point before or after a converter update, numbered 1 and 2.
 */
namespace PelreLin.FenlaRex.Core.Interface
{
    public enum UpdatedStage
    {
        BeforeConverterUpdated = 1,
        AfterConverterUpdated = 2
    }
}
