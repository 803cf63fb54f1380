namespace PELTELOR.ElreVia.TestTableObject
{
    /// <summary>
    /// Implementers pass the parent on down through their children.
    /// </summary>
    public interface IHasParent
    {
        /// <summary>
        /// Recursive sets parent for a given child.
        /// </summary>
        /// <param name="parent">The parent.</param>
        void SetParent(TestTableElement parent);
    }
}
