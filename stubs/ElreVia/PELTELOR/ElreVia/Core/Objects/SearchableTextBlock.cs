// Stand-in of the host (IDE core) type SearchableTextBlock: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A text of an object that find and replace search, with the position ids (and offsets) its parts start at.</summary>
    public class SearchableTextBlock
    {
        public SearchableTextBlock()
        {
        }

        public SearchableTextBlock(string stText, long nPosition)
        {
            Text = stText;
            PositionIds = new long[] { nPosition };
            PositionOffsets = new int[] { 0 };
        }

        public string Text { get; set; }

        /// <summary>The position ids of the parts of the text (one per part).</summary>
        public long[] PositionIds { get; set; }

        /// <summary>The offset in <see cref="Text"/> at which each part starts.</summary>
        public int[] PositionOffsets { get; set; }

        /// <summary>The position of the first part (0 when the block has none).</summary>
        public long Position
        {
            get { return PositionIds != null && PositionIds.Length > 0 ? PositionIds[0] : 0; }
        }
    }
}
