// Missing code of part 267 (not shipped), written for this build with only the members its callers use.
using System.Diagnostics;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
    /// <summary>
    /// An entry of the counter list of PerformanceCounterSelectionControl. Two entries are equal when their
    /// counter names are, so an entry made from a stored name selects the listed counter.
    /// </summary>
    internal class CounterComboBoxItem
    {
        public CounterComboBoxItem(PerformanceCounter counter)
        {
            Counter = counter;
            Name = counter.CounterName;
        }

        public CounterComboBoxItem(string stName)
        {
            Name = stName;
        }

        public PerformanceCounter Counter { get; }

        public string Name { get; }

        public override bool Equals(object obj) => obj is CounterComboBoxItem other && other.Name == Name;

        public override int GetHashCode() => Name != null ? Name.GetHashCode() : 0;

        public override string ToString() => Name;
    }
}
