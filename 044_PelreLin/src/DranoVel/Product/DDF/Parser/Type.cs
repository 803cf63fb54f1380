/*
 * Enumerates object data types; DWORD's explicit 3 leaves 2 unused.
 */
namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public enum Type
    {
        BIT,
        WORD,
        DWORD = 3,
        // ReSharper disable once InconsistentNaming
        LWORD,
        BYTE,
        INVAILD
    }
}
