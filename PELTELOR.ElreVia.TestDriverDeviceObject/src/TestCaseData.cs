// Missing code of part 261 (not shipped with it), written for this build: the settings of a step as the models read and
// write them. Read for a run (with the test case's input arguments), a value's placeholders are filled in.
using System;
using System.Globalization;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    internal class TestCaseData
    {
        readonly ITestAction _action;
        readonly ITestCaseInputArguments _inputArgs;

        internal TestCaseData(ITestAction action)
            : this(action, null)
        {
        }

        internal TestCaseData(ITestAction action, ITestCaseInputArguments inputArgs)
        {
            _action = action ?? throw new ArgumentNullException("action");
            _inputArgs = inputArgs;
        }

        internal ITestAction Action => _action;

        internal bool Exists(string stKey) => _action.Configuration.Contains(stKey);

        internal string ReadString(string stKey) => ReadString(stKey, string.Empty);

        /// <summary>The value of the setting (its placeholders filled in for a run); <paramref name="stDefault"/> when it is not stored.</summary>
        internal string ReadString(string stKey, string stDefault)
        {
            if (!Exists(stKey))
                return stDefault;
            string stValue = _action.Configuration[stKey].Value;
            if (_inputArgs != null && stValue != null)
                stValue = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stValue, _inputArgs, stKey);
            return stValue;
        }

        internal bool ReadBool(string stKey, bool bDefault) => bool.TryParse(ReadString(stKey, null), out bool bValue) ? bValue : bDefault;

        internal int ReadInt(string stKey, int nDefault)
            => int.TryParse(ReadString(stKey, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int nValue) ? nValue : nDefault;

        /// <summary>Stores the value; null removes the setting.</summary>
        internal void UpdateString(string stKey, string stValue)
        {
            if (stValue == null)
            {
                Remove(stKey);
                return;
            }
            ITestActionConfigurationEntry entry = Exists(stKey) ? _action.Configuration[stKey] : _action.Configuration.Add(stKey);
            entry.Value = stValue;
        }

        internal void UpdateBool(string stKey, bool bValue) => UpdateString(stKey, bValue ? "true" : "false");

        internal void UpdateInt(string stKey, int nValue) => UpdateString(stKey, nValue.ToString(CultureInfo.InvariantCulture));

        internal void Remove(string stKey)
        {
            if (Exists(stKey))
                _action.Configuration.Remove(stKey);
        }
    }
}
