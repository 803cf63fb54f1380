/*
 * A storable object that pairs one localization key with a map from language name to localized
 * text. The two fields are persisted as "Key" and "Localizations".
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    [TypeGuid("{6DDE2737-46BC-4561-8746-2DD38E8B47AD}")]
    [StorageVersion("3.5.0.0")]
    public class ClipboardLocalizationEntry : GenericObject2
    {
        public ClipboardLocalizationEntry()
        {
        }

        public ClipboardLocalizationEntry(string key, Dictionary<string, string> dictLang2Localization)
        {
            _key = key;
            // The caller's dictionary is kept by reference, so later changes to it show through
            // Language2Localizations. The parameterless constructor leaves both fields null.
            _dictLang2Localization = dictLang2Localization;
        }


        public string Key
        {
            get
            {
                return _key;
            }
        }

        public Dictionary<string, string> Language2Localizations
        {
            get
            {
                return _dictLang2Localization;
            }
        }

        [DefaultSerialization("Key")]
        [StorageVersion("3.5.0.0")]
        string _key;

        [DefaultSerialization("Localizations")]
        [StorageVersion("3.5.0.0")]
        Dictionary<string, string> _dictLang2Localization;
    }
}
