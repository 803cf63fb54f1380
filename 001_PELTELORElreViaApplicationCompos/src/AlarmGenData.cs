/*
 * Persists alarm data per creator as a map from guid to AlarmCreatorGenData, serialized under the
 * key CreatorData and deep-duplicated with the object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Objects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    [TypeGuid("{D458F1B7-CE63-400E-B098-4D1FA8D5ACA0}")]
    [StorageVersion("3.5.4.0")]
    public class AlarmGenData : GenericObject2
    {
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("CreatorData")]
        [StorageVersion("3.5.4.0")]
        [StorageIgnorable]
        Dictionary<Guid, AlarmCreatorGenData> m_CreatorData;

        public AlarmGenData()
        {
            m_CreatorData = new Dictionary<Guid, AlarmCreatorGenData>();
        }

        public IDictionary<Guid, AlarmCreatorGenData> CreatorData
        {
            // Hands out the live dictionary, so entries that callers add become part of the stored
            // object.
            get { return m_CreatorData; }
        }
    }
}
