/*
 * A storable object that carries a set of localization entries, persisted as one array field named
 * "Entries".
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    [TypeGuid("{19701F2E-B90C-48B8-99A5-E4AD12F8B6A2}")]
    [StorageVersion("3.5.0.0")]
    public class ClipboardLocalizations : GenericObject2
    {
        public ClipboardLocalizations()
        {
        }

        public ClipboardLocalizations(IEnumerable<ClipboardLocalizationEntry> entries)
        {
            // ToArr turns the sequence into the array that gets stored. After the parameterless
            // constructor that array is null, and so is Entries.
            _entries = entries.ToArr();
        }

        public IEnumerable<ClipboardLocalizationEntry> Entries
        {
            get
            {
                return _entries;
            }
        }

        [DefaultSerialization("Entries")]
        [StorageVersion("3.5.0.0")]
        ClipboardLocalizationEntry[] _entries;
    }
}
