// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
using Patagames.Pdf.Enums;

namespace Patagames.Pdf.Net
{
    public class PdfAction
    {
        internal PdfAction(ActionTypes actionType, string actionUrl, PdfDestination destination)
        {
            ActionType = actionType;
            ActionUrl = actionUrl;
            Destination = destination;
        }

        public ActionTypes ActionType { get; }
        /// <summary>
        /// The address of a Uri action; null for other actions.
        /// </summary>
        public string ActionUrl { get; }
        /// <summary>
        /// The target of a GoTo action; null for other actions.
        /// </summary>
        public PdfDestination Destination { get; }
    }
}
