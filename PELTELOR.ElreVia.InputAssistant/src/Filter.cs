// Written for this build: the input assistant's own filter setting of a category (not shipped).
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The filter the input assistant keeps per category (stored in the options by the category's type guid).</summary>
    internal enum Filter
    {
        /// <summary>No filter: all items of the category are shown.</summary>
        none
    }
}
