// Written for this build: part of 116's own code that was not shipped: the editor of the observation type column.
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor
{
    /// <summary>Chooses one of the observation types (the item's tag is the type's empty instance).</summary>
    internal sealed class ObservationTypeComboBoxTreeTableViewEditor : IconComboBoxTreeTableViewEditor
    {
        internal ObservationTypeComboBoxTreeTableViewEditor(List<IconComboBoxItem> comboBoxItems)
            : base(comboBoxItems)
        {
        }

        public override int GetIndexToSelect(object value)
        {
            IObservationType observation = value as IObservationType;
            if (observation == null || Items == null)
                return -1;
            for (int i = 0; i < Items.Length; i++)
            {
                IObservationType candidate = Items[i].Tag as IObservationType;
                if (candidate != null && candidate.Type == observation.Type)
                    return i;
            }
            return -1;
        }
    }
}
