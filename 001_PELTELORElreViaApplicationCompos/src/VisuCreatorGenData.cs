/*
 * Persists a single visualisation guid for an alarm creator, serialized under the key gdVisu and
 * deep-duplicated with its owner.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Objects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    [TypeGuid("{B5CC7362-29F9-436E-BE88-A347B299E3BF}")]
    [StorageVersion("3.5.4.0")]
    public class VisuCreatorGenData : GenericObject2
    {
        #region Privates

        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("gdVisu")]
        [StorageVersion("3.5.4.0")]
        [StorageIgnorable]
        Guid m_gdVisu;

        #endregion

        #region Public

        public VisuCreatorGenData()
        {
            // Stays Guid.Empty until VisuGuid is set, so an empty value means no visualisation has
            // been recorded.
            m_gdVisu = Guid.Empty;
        }

        public Guid VisuGuid
        {
            get { return m_gdVisu; }
            set { m_gdVisu = value; }
        }
        #endregion

    }
}
