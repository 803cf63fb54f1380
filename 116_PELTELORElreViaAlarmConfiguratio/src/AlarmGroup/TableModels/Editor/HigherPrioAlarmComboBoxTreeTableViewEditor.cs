using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor
{
	/// <summary>
	/// The specialized editor handling the higher prio alarm cells handled by the <see cref="AlarmTreeTableModel"/>
	/// </summary>
	internal sealed class HigherPrioAlarmComboBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		/// <summary>
		/// The table model
		/// </summary>
		private AlarmTreeTableModel _tableModel;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tableModel">The table model</param>
		internal HigherPrioAlarmComboBoxTreeTableViewEditor(AlarmTreeTableModel tableModel)
		{
			this._tableModel = tableModel;
		}

		/// <summary>
		/// Invoked when the combo drops down
		/// </summary>
		/// <param name="sender">The sender (combo)</param>
		/// <param name="e">Empty arguments</param>
		private void _cb_DropDown(object sender, EventArgs e)
		{
			TabularComboBox cb = (TabularComboBox)sender;

            // The widest ID plus the widest details, with 20 px on each side and a 4 px gap. For
            // example, 60 and 100 give a width of 204.
            cb.DropDownWidth = 20 + cb.GetMaxWithID(cb.Font) + 4 + 
                cb.GetMaxWithDetails(cb.Font) + 20;
		}

		/// <summary>
		/// Indicates if there is a reference from the passed alarm to the passed alarm
		/// </summary>
		/// <param name="references">The references between alarms ID represented by a key/value pair</param>
		/// <param name="stID">The ID to indicate a reference from</param>
		/// <param name="stReferenceID">The ID to indicate a reference to</param>
		/// <returns><c>true</c> if reference chain from <paramref name="stID"/> to <paramref name="stReferenceID"/>, <c>false</c> otherwise</returns>
		private bool HasReferenceTo(Dictionary<string, string> references, string stID, string stReferenceID)
		{
			if (string.IsNullOrEmpty(stID))
			{
				return false;
			}

			if (stID.Equals(stReferenceID))
			{
				return true;
			}

			string stNext = null;
			// The loop only ends on a match or a missing link. A cycle already stored in the data
			// would loop forever.
			while (references.TryGetValue(stID, out stNext))
			{
				if (stNext.Equals(stReferenceID))
				{
					return true;
				}
				stID = stNext;
			}
			return false;
		}

		/// <summary>
		/// <see cref="ITreeTableViewEditor.BeginEdit"/>
		/// </summary>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate,
			ref bool bEditComplete)
		{
			if (null != node)
			{
				string stOldValue = node.CellValues[nColumnIndex] as string;
				// Column 0 holds this row's own ID, which is the target that must not be
				// reachable.
				string stSelfID = node.CellValues[0] as string;

				int iCounter = 0;
				int iIndexToSelect = -1;


				AlarmTreeTableNode[] childNodes = this._tableModel.Nodes;
				TabularComboBox cb = new TabularComboBox();
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
				cb.DropDown += _cb_DropDown;
                cb.Font = new Font(FontFamily.GenericMonospace, 8, FontStyle.Regular);
				if (null != childNodes)
				{
					/* add all references */
					Dictionary<string, string> references = new Dictionary<string, string>();
					for (int i = 0; i < childNodes.Length; i++)
					{
						IAlarm higherAlarm = childNodes[i].Alarm;
						if (null != higherAlarm && false == string.IsNullOrEmpty(higherAlarm.HigherPrioAlarm))
						{
							// Add throws on a duplicate ID, so alarm IDs are assumed to be unique
							// across rows.
							references.Add(higherAlarm.ID, higherAlarm.HigherPrioAlarm);
						}
					}

					/* add empty */
					cb.Items.Add(new IconComboBoxItem(string.Empty, null, null));

					/* add at all but our selected ones and items which would introduce a recursion */
					for (int i = 0; i < childNodes.Length; i++)
					{
						// Skips this row and any alarm whose chain leads back to it, so picking
						// one cannot create a cycle.
						if (false == node.Equals(childNodes[i]))
						{
							IAlarm foundItem = childNodes[i].Alarm;
							if (null != foundItem)
							{
								if (false == this.HasReferenceTo(references, foundItem.ID, stSelfID))
								{
									Icon icon = AlarmTreeTableModel.DetermineIcon(foundItem.ObservationType);
									IconComboBoxItem item = new IconComboBoxItem(foundItem.ID, icon, foundItem);
									// iCounter starts at 0 to account for the empty item at index 0,
									// so the saved index matches the alarm's actual position.
									++iCounter;
									cb.Items.Add(item);
									if ((false == string.IsNullOrEmpty(stOldValue))
										&& (stOldValue.Equals(foundItem.ID)))
									{
										iIndexToSelect = iCounter;
									}
								}
							}
						}
					}
				}

				TreeTableView treeTableView = node.View;
				if (null != treeTableView)
				{
					cb.BackColor = treeTableView.BackColor;
					cb.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
					cb.Font = treeTableView.Font;
					cb.ForeColor = treeTableView.ForeColor;
					cb.IntegralHeight = true; /* don't have locigal item's truncated */

					// The selection is set only when the view exists; otherwise the combo opens
					// with nothing selected.
					if (0 <= iIndexToSelect)
					{
						cb.SelectedIndex = iIndexToSelect;
					}
				}

				return cb;
			}
			return null;
		}

		/// <summary>
		/// <see cref="ITreeTableViewEditor.AcceptEdit"/>
		/// </summary>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			object result = null;

			if (control is ComboBox)
			{
				ComboBox cb = (ComboBox)control;
				if (cb.SelectedItem is IconComboBoxItem)
				{
					// Returns the chosen IAlarm, or null for the empty entry or when nothing is
					// selected.
					result = ((IconComboBoxItem)cb.SelectedItem).Tag;
				}
			}

			return result;
		}

		/// <summary>
		/// <see cref="ITreeTableViewEditor.OneClickEdit"/>
		/// </summary>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}
}
