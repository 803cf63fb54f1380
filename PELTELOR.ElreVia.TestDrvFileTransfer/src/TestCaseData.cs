// Missing code of part 262 (not shipped), written for this build with only the members its callers use.
using System;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    /// <summary>
    /// Reads and writes the settings of a test action by name. A setting that is not stored reads as the given
    /// default; writing null removes it.
    /// </summary>
    internal class TestCaseData
    {
        private readonly ITestAction _action;

        internal TestCaseData(ITestAction action)
        {
            _action = action;
        }

        internal string ReadString(string stParamId, string stDefault)
        {
            ITestActionConfigurationEntry entry = _action.Configuration[stParamId];
            return entry != null ? entry.Value : stDefault;
        }

        internal bool ReadBool(string stParamId, bool bDefault)
        {
            bool bValue;
            return bool.TryParse(ReadString(stParamId, null), out bValue) ? bValue : bDefault;
        }

        internal int ReadInt(string stParamId, int nDefault)
        {
            int nValue;
            return int.TryParse(ReadString(stParamId, null), out nValue) ? nValue : nDefault;
        }

        internal void WriteString(string stParamId, string stValue)
        {
            if (stValue == null)
            {
                if (_action.Configuration.Contains(stParamId))
                    _action.Configuration.Remove(stParamId);
            }
            else
            {
                _action.Configuration.Add(stParamId).Value = stValue;
            }
        }

        internal void WriteBool(string stParamId, bool bValue)
        {
            WriteString(stParamId, bValue.ToString());
        }

        internal void WriteInt(string stParamId, int nValue)
        {
            WriteString(stParamId, nValue.ToString());
        }
    }
}
