// Written for this build: the entry of the memory view's "number of columns" drop-down (the part is a fragment of the memory view plug-in).
namespace PELTELOR.ElreVia.MemoryView
{
    internal class ColumnOption
    {
        public string Name { get; set; }

        /// <summary>The number of columns, or MemoryViewModel.AUTO_COLUMNS_VALUE for as many as fit the window.</summary>
        public int Value { get; set; }
    }
}
