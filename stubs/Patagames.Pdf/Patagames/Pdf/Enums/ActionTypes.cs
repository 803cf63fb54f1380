// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
namespace Patagames.Pdf.Enums
{
    public enum ActionTypes
    {
        Unknown = 0,
        GoTo = 1,
        Uri = 2,
    }
}
