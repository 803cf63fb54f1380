using System.Collections.Generic;

using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor
{
	/// <summary>
	/// The specialized combo box editor handling the alarm class cells handled by the <see cref="AlarmTreeTableModel"/>
	/// </summary>
	internal sealed class AlarmClassComboBoxTreeTableViewEditor : IconComboBoxTreeTableViewEditor
	{
		/// <summary>
		/// The combo box items
		/// </summary>
		private List<string> _lstComboItems;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="comboBoxItems">The initial combo box items</param>
		internal AlarmClassComboBoxTreeTableViewEditor(List<IconComboBoxItem> comboBoxItems)
			: base(comboBoxItems)
		{
		}

		/// <summary>
		/// Initializes the combobox with the alarm classes
		/// </summary>
		/// <param name="alarmClasses">The available alarm classes</param>
		internal void SetAlarmClasses(IAlarmClassObject[] alarmClasses)
		{
			// The names list is built in step with Items, so an index found by name selects the
			// matching entry.
			this._lstComboItems = new List<string>();
			if (null != alarmClasses)
			{
				this.Items = new IconComboBoxItem[alarmClasses.Length];
				for (int i = 0; i < alarmClasses.Length; i++)
				{
					// Assumes each class has a resolved MetaObject, since its name is read
					// directly.
					IconComboBoxItem item = new IconComboBoxItem(
						alarmClasses[i].MetaObject.Name, 
						AlarmTreeTableModel.DetermineIcon(alarmClasses[i]), 
						alarmClasses[i]);
					this.Items[i] = item;

					this._lstComboItems.Add(item.Text);
				}
			}
		}

		/// <summary>
		/// <see cref="IconComboBoxTreeTableViewEditor.GetIndexToSelect"/>
		/// </summary>
		public override int GetIndexToSelect(object value)
		{
            int iResult = -1;
            if (null != value && value is IAlarmClassAdapter && null != this._lstComboItems)
            {
                int i = 0;
                bool bAreWeDone = false;
                string stValue = ((IAlarmClassAdapter) value).Name;
                while ((i < this._lstComboItems.Count) && (false == bAreWeDone))
                {
                    if (stValue.Equals(this._lstComboItems[i]))
                    {
                        bAreWeDone = true;
                        iResult = i;
                    }
                    else
                    {
                        ++i;
                    }
                }
            }

			return iResult;
		}
	}
}
