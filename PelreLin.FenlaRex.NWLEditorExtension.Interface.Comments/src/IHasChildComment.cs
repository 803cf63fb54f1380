// Written for this build: the family's IEC comment that holds its children's comments (not shipped; the array and
// structure comments of part 059), with the member its callers use.
using System.Collections.Generic;

namespace PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments
{
    public interface IHasChildComment
    {
        /// <summary>The children's comments by their expression (element index or member name).</summary>
        Dictionary<string, string> GetChildren();
    }
}
