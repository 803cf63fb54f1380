// Missing code of part 267 (not shipped), written for this build with only the members its callers use.
using System.Diagnostics;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
    /// <summary>
    /// An entry of the category list of PerformanceCounterSelectionControl. Two entries are equal when their
    /// category names are, so an entry made from a stored name selects the listed category.
    /// </summary>
    internal class CategoryComboBoxItem
    {
        public CategoryComboBoxItem(PerformanceCounterCategory category)
        {
            Category = category;
            Name = category.CategoryName;
        }

        public CategoryComboBoxItem(string stName)
        {
            Name = stName;
        }

        public PerformanceCounterCategory Category { get; }

        public string Name { get; }

        public override bool Equals(object obj) => obj is CategoryComboBoxItem other && other.Name == Name;

        public override int GetHashCode() => Name != null ? Name.GetHashCode() : 0;

        public override string ToString() => Name;
    }
}
