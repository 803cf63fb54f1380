/*
 * Lists the internal kinds of text list update: add, remove and rename.
 */
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// The values are implicitly 0, 1 and 2, in declared order.
    /// </summary>
    internal enum UpdateType { AddTextList, RemoveTextList, Rename };
}
