// Stand-in of the host's test manager plug-in (type TestActionConfiguration): a plain replacement so the test drivers compile and run; not the real host.
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>The configuration entries of a test step, in the order they were added; names are unique.</summary>
    public class TestActionConfiguration : ITestActionConfiguration
    {
        private readonly List<ITestActionConfigurationEntry> _entries = new List<ITestActionConfigurationEntry>();

        public ITestActionConfigurationEntry this[string stName] => _entries.Find(e => e.Name == stName);

        public int Count => _entries.Count;

        public bool Contains(string stName) => this[stName] != null;

        public ITestActionConfigurationEntry Add(string stName)
        {
            ITestActionConfigurationEntry entry = this[stName];
            if (entry == null)
            {
                entry = new TestActionConfigurationEntry(stName, string.Empty);
                _entries.Add(entry);
            }
            return entry;
        }

        public void Remove(string stName) => _entries.RemoveAll(e => e.Name == stName);

        public IEnumerator<ITestActionConfigurationEntry> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
