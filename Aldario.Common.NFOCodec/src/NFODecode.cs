// Missing vendor code (Aldario.Common.NFOCodec), written for part 086: the customer registration file.
namespace Aldario.Common.NFOCodec
{
    /// <summary>
    /// Reads the registered customer from a registration file. The file's encoding is the vendor's
    /// and is not known here, so no file gives a registered customer: the registration stays
    /// unconfirmed, as every licence and registration check of this build.
    /// </summary>
    public static class NFODecode
    {
        /// <summary>The customer name registered in the file: always empty (no registration is confirmed).</summary>
        public static string DecodeNfo(string path)
        {
            return string.Empty;
        }
    }
}
