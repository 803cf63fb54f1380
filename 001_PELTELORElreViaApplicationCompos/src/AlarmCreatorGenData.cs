/*
 * Holds the persisted state of one alarm creator: a map from name to guid for alarm classes, a
 * nested visualisation record and an alarm group guid. Each field is serialized under its listed
 * key and deep-duplicated with the object.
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
    [TypeGuid("{D601CE87-E74B-4286-8216-65C4EEDEE01C}")]
    [StorageVersion("3.5.4.0")]
    public class AlarmCreatorGenData :GenericObject2
    {
        #region Privates

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("gdClasses")]
        [StorageVersion("3.5.4.0")]
        [StorageIgnorable]
        Dictionary<string,Guid> m_gdClasses;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("VisuCreator")]
        [StorageVersion("3.5.4.0")]
        [StorageIgnorable]
        VisuCreatorGenData m_VisuCreatorData;

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("gdGroup")]
        [StorageVersion("3.5.4.0")]
        [StorageIgnorable]
        Guid m_gdGroup;

        #endregion

        #region Public
        public AlarmCreatorGenData()
        {
            // All three fields are filled here, so AlarmClasses and VisuCreatorData are non-null
            // on a freshly constructed object.
            m_gdClasses = new Dictionary<string, Guid>();
            m_VisuCreatorData = new VisuCreatorGenData();
            m_gdGroup = Guid.Empty;
        }

        public IDictionary<string,Guid> AlarmClasses
        {
            // Returns the stored dictionary itself, so callers add or change alarm classes in
            // place.
            get { return m_gdClasses; }
        }

        public VisuCreatorGenData VisuCreatorData
        {
            get { return m_VisuCreatorData; }
        }

        public Guid AlarmGroup
        {
            // Guid.Empty until a group is assigned.
            get { return m_gdGroup; }
            set { m_gdGroup = value; }
        }
        #endregion
    }
}
