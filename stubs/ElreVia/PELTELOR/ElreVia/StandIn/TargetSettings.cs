// Stand-in of the host (IDE core) type TargetSettings: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The target settings of one device description: values by setting path (section names and the setting's name, joined by '\').</summary>
    public class TargetSettings : ITargetSettings
    {
        readonly Dictionary<string, Setting> _settings = new Dictionary<string, Setting>(StringComparer.OrdinalIgnoreCase);

        public void SetValue(string stPath, string stValue)
        {
            Setting setting;
            if (_settings.TryGetValue(stPath, out setting))
                setting.Value = stValue;
            else
                _settings[stPath] = new Setting(stPath.Substring(stPath.LastIndexOf('\\') + 1), stValue);
        }

        public bool TryGetValue(string stPath, out string stValue)
        {
            Setting setting;
            stValue = _settings.TryGetValue(stPath, out setting) ? setting.Text : null;
            return setting != null;
        }

        /// <summary>The value at the path, or <paramref name="stDefault"/>.</summary>
        public string GetStringValue(string stPath, string stDefault)
        {
            string stValue;
            return stPath != null && TryGetValue(stPath, out stValue) ? stValue : stDefault;
        }

        public bool GetBoolValue(string stPath, bool bDefault)
        {
            bool bValue;
            return bool.TryParse(GetStringValue(stPath, null), out bValue) ? bValue : bDefault;
        }

        /// <summary>The sections the set values' paths name.</summary>
        public ITargetSectionList Sections
        {
            get { return new SectionList(this, string.Empty); }
        }

        /// <summary>The sections below a path prefix ("" for the top).</summary>
        class SectionList : ITargetSectionList
        {
            readonly TargetSettings _owner;
            readonly string _stPrefix;

            internal SectionList(TargetSettings owner, string stPrefix)
            {
                _owner = owner;
                _stPrefix = stPrefix;
            }

            public ITargetSection this[string stName]
            {
                get
                {
                    string stPrefix = _stPrefix + stName + "\\";
                    foreach (string stPath in _owner._settings.Keys)
                    {
                        if (stPath.StartsWith(stPrefix, StringComparison.OrdinalIgnoreCase))
                            return new Section(_owner, stName, stPrefix);
                    }
                    return null;
                }
            }
        }

        /// <summary>A section: the values whose path starts with its prefix.</summary>
        class Section : ITargetSection
        {
            readonly TargetSettings _owner;
            readonly string _stPrefix;

            internal Section(TargetSettings owner, string stName, string stPrefix)
            {
                _owner = owner;
                Name = stName;
                _stPrefix = stPrefix;
            }

            public string Name { get; }

            public ITargetSectionList SubSections
            {
                get { return new SectionList(_owner, _stPrefix); }
            }

            /// <summary>The settings directly in the section (the same objects each time: a changed value stays).</summary>
            public ITargetSettingList Settings
            {
                get
                {
                    return new SettingList(_owner._settings
                        .Where(s => s.Key.StartsWith(_stPrefix, StringComparison.OrdinalIgnoreCase) && s.Key.Length > _stPrefix.Length && s.Key.IndexOf('\\', _stPrefix.Length) < 0)
                        .Select(s => s.Value)
                        .ToList());
                }
            }
        }

        class SettingList : ITargetSettingList
        {
            readonly List<Setting> _settings;

            internal SettingList(List<Setting> settings)
            {
                _settings = settings;
            }

            public int Count
            {
                get { return _settings.Count; }
            }

            public ITargetSetting this[string stName]
            {
                get { return _settings.FirstOrDefault(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase)); }
            }

            public IEnumerator<ITargetSetting> GetEnumerator()
            {
                return _settings.Cast<ITargetSetting>().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>A setting: the value the description gives, and its current value.</summary>
        class Setting : ITargetSetting
        {
            object _objValue;

            internal Setting(string stName, object defaultValue)
            {
                Name = stName;
                DefaultValue = defaultValue;
                _objValue = defaultValue;
            }

            public string Name { get; }

            public object DefaultValue { get; }

            public object Value
            {
                get { return _objValue; }
                set { _objValue = value; }
            }

            internal string Text
            {
                get { return Convert.ToString(_objValue, CultureInfo.InvariantCulture); }
            }
        }
    }
}
