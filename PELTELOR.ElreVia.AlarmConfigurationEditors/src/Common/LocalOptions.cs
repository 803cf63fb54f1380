// Written for this build: part of 116's own code that was not shipped: the options of this computer's user that its views keep (the splitter positions).
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    internal sealed class LocalOptions
    {
        const string SUB_KEY = "{A3F1C2D4-7E58-4B69-9C0A-1D2E3F405162}";
        const string ALARMCLASS_LOWER_SPLITTER = "AlarmClassLowerSplitterPosition";
        const string ALARMCLASS_UPPER_SPLITTER = "AlarmClassUpperSplitterPosition";

        internal static LocalOptions Instance { get; } = new LocalOptions();

        LocalOptions()
        {
        }

        static IOptionKey Key
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.UserProfile).CreateSubKey(SUB_KEY); }
        }

        static int Get(string stName, int nDefault)
        {
            IOptionKey key = Key;
            return key.HasValue(stName, typeof(int)) ? (int)key[stName] : nDefault;
        }

        internal int GetAlarmClassLowerSplitterPosition(int nDefault) { return Get(ALARMCLASS_LOWER_SPLITTER, nDefault); }

        internal void SetAlarmClassLowerSplitterPosition(int nPosition) { Key[ALARMCLASS_LOWER_SPLITTER] = nPosition; }

        internal int GetAlarmClassUpperSplitterPosition(int nDefault) { return Get(ALARMCLASS_UPPER_SPLITTER, nDefault); }

        internal void SetAlarmClassUpperSplitterPosition(int nPosition) { Key[ALARMCLASS_UPPER_SPLITTER] = nPosition; }
    }
}
