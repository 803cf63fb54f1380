// Part 185's own code that was not shipped, written for this build: one hunk of the diff engine's change script.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// A hunk of differences between the right list ("file 0") and the left list ("file 1"), linked to the next hunk
    /// in list order: at right index Line0 and left index Line1, Deleted right items stand against Inserted left items.
    /// </summary>
    internal class Change
    {
        internal Change(int nLine0, int nLine1, int nDeleted, int nInserted, Change link)
        {
            Line0 = nLine0;
            Line1 = nLine1;
            Deleted = nDeleted;
            Inserted = nInserted;
            Link = link;
        }

        /// <summary>Index of the hunk's first item in the right list.</summary>
        internal int Line0 { get; }

        /// <summary>Index of the hunk's first item in the left list.</summary>
        internal int Line1 { get; }

        /// <summary>Number of items of the right list in the hunk.</summary>
        internal int Deleted { get; }

        /// <summary>Number of items of the left list in the hunk.</summary>
        internal int Inserted { get; }

        /// <summary>The next hunk, or null.</summary>
        internal Change Link { get; set; }
    }
}
