// Stand-in of the host's test manager plug-in (type TestDataAccess): a plain replacement so the test drivers compile and run; not the real host.
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Reads and writes the configuration entries of one test step (<see cref="TestAction"/>) as text, numbers
    /// (invariant culture) and "true"/"false"; reading a missing entry gives the default.
    /// </summary>
    [TypeGuid("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
    public class TestDataAccess : ITestDataAccess
    {
        public ITestAction TestAction { get; set; }

        public bool Exists(string paramID) => TestAction.Configuration.Contains(paramID);

        public void Remove(string paramID)
        {
            if (Exists(paramID))
                TestAction.Configuration.Remove(paramID);
        }

        public string ReadString(string paramID) => ReadString(paramID, string.Empty);

        public string ReadString(string paramID, string stDefault) => Exists(paramID) ? TestAction.Configuration[paramID].Value : stDefault;

        public int ReadInt(string paramID) => ReadInt(paramID, 0);

        public int ReadInt(string paramID, int nDefault)
            => int.TryParse(ReadString(paramID, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int nValue) ? nValue : nDefault;

        public bool ReadBool(string paramID) => ReadBool(paramID, false);

        public bool ReadBool(string paramID, bool bDefault)
            => bool.TryParse(ReadString(paramID, null), out bool bValue) ? bValue : bDefault;

        public void UpdateString(string paramID, string value)
        {
            ITestActionConfigurationEntry entry = Exists(paramID) ? TestAction.Configuration[paramID] : TestAction.Configuration.Add(paramID);
            entry.Value = value;
        }

        public void UpdateInt(string paramID, int value) => UpdateString(paramID, value.ToString(CultureInfo.InvariantCulture));

        public void UpdateBool(string paramID, bool value) => UpdateString(paramID, value ? "true" : "false");
    }
}
