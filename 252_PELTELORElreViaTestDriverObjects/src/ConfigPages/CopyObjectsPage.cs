/*
 * Edits the configuration of a copy-objects test action: a parent object path, an ordered list of
 * object paths and a navigator-mode flag. The values live in the action's data store, reached
 * through ITestDataAccess under the keys ObjectParent, NumObjects, ObjectPath_0 upward and
 * NavigatorMode. Reload copies the store into the controls, Save writes the controls back, and
 * Validate runs the action's validation and routes each configuration message to the control whose
 * key it names. Leaving either picker control saves and revalidates at once, through its
 * Validating event, so the store follows the screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_f_test_driver_objects.htm")]
	public partial class CopyObjectsPage : UserControl, ITestCaseConfiguratorPage2
	{
		/// <summary>
		/// Single-object picker for the parent path, placed in the layout table beside the parent
		/// label.
		/// </summary>
		private readonly ISelectObjectControl _selectObjectControl;
		/// <summary>
		/// Multi-path list control whose contents are stored as NumObjects plus one ObjectPath_n
		/// entry per path.
		/// </summary>
		private readonly ISelectObjectsAddCustomPathControl _selectObjectsControl;
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;

		/// <summary>
		/// InitializeComponent has to run first, because the layout table and panel it creates
		/// receive the two picker controls built here. The list control fills its panel, and the
		/// label above its list is the caller's objectsLabel.
		/// </summary>
		public CopyObjectsPage(ITestAction action, String objectsLabel)
		{
			InitializeComponent();

			_selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
			_selectObjectControl.AllowedObjectCallback = ObjectValidators.IsParentObject;
			_selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_mainTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);

			_selectObjectsControl = ComponentManager.Singleton.CreateInstance<ISelectObjectsAddCustomPathControl>(Guids.SelectObjectsAddCustomPathControl);
			_selectObjectsControl.ObjectsLabel = objectsLabel;
			_selectObjectsControl.Control.Dock = DockStyle.Fill;
			_selectObjectsPanel.Controls.Add(_selectObjectsControl.Control);
			_selectObjectsPanel.AutoSize = true;
			_selectObjectsPanel.Dock = DockStyle.Fill;

			_action = action;
			// The accessor is bound to the given action, so every read and write on this page goes
			// to that action's configuration.
			_dataAccess = Helpers.CreateTestDataAccess(_action);

			// Neither handler sets Cancel, so focus is never held on a control that shows an
			// error.
			_selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
			_selectObjectsControl.Control.Validating += OnValidating_SaveAndValidate;
		}

		public String PageName
		{
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// A missing parent reads as empty, a missing count as zero paths and a missing flag as
		/// unchecked.
		/// </summary>
		public void Reload()
		{
			this._selectObjectControl.ObjectPath = _dataAccess.ReadString("ObjectParent", String.Empty);

			var n = _dataAccess.ReadInt("NumObjects", 0);
			String[] plist = new String[n];
			for (int i = 0; i < n; i++)
			{
				plist[i] = _dataAccess.ReadString(String.Format("ObjectPath_{0}", i));
			}
			this._selectObjectsControl.ObjectPaths = plist;
			this._navigatorModeCheckBox.Checked = _dataAccess.ReadBool("NavigatorMode", false);

			// Init data for unchanged page
			if (_action.Configuration.Count == 0)
				Save();

			String stMessage;
			Control failedControl;
			// The result is discarded; the call only makes error marks appear as soon as the page
			// loads.
			Validate(out stMessage, out failedControl);
		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Save must come first, because Validate checks the action's stored configuration and
			// not the controls; without it, stale values would be checked.
			Save();
			return Validate(out stMessage, out failedControl);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// Always throws; CanExecuteStandardCommand returns false for every command, so callers
			// are expected to check it first.
			throw new InvalidOperationException("Not supported");
		}

		public void Save()
		{
			// An empty parent path removes the key instead of storing an empty string.
			if (!String.IsNullOrEmpty(_selectObjectControl.ObjectPath))
				_dataAccess.UpdateString("ObjectParent", _selectObjectControl.ObjectPath);
			else
				_dataAccess.Remove("ObjectParent");

			String[] plist = this._selectObjectsControl.ObjectPaths;
			// The -1 default means no earlier count, so nothing is removed on a first save. With 5
			// stored paths and 2 in the list, ObjectPath_2 to ObjectPath_4 are removed, the count
			// becomes 2, and indices 0 and 1 are overwritten.
			var oldnum = _dataAccess.ReadInt("NumObjects", (-1));
			if (oldnum > plist.Length)
			{
				for (int i = plist.Length; i < oldnum; i++)
				{
					_dataAccess.Remove(String.Format("ObjectPath_{0}", i));
				}
			}
			_dataAccess.UpdateInt("NumObjects", plist.Length);
			for (int n = 0; n < plist.Length; n++)
			{
				_dataAccess.UpdateString(String.Format("ObjectPath_{0}", n), plist[n]);
			}

			// An unchecked box writes false only when the key already exists, so a configuration
			// that never had the flag stays without it.
			if (this._navigatorModeCheckBox.Checked)
				_dataAccess.UpdateBool("NavigatorMode", true);
			else
			{
				if (_dataAccess.Exists("NavigatorMode"))
					_dataAccess.UpdateBool("NavigatorMode", false);
			}
		}

		public bool CanSave
		{
			get { return true; }
		}

		/// <summary>
		/// Returns true when no configuration message names a key of this page; other message kinds
		/// and names are skipped and do not fail it. stMessage and failedControl report the first
		/// matching message in collection order.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			_selectObjectControl.SetError("");
			_selectObjectsControl.SetError("");

			ICollection<IMessage> messages;
#pragma warning disable 612
			var validateableObject = _action as IValidateableObject;
#pragma warning restore 612
			if (validateableObject != null)
			{
				validateableObject.Validate();
				messages = validateableObject.ValidationMessages;
			}
			else
			{
				messages = TestActionCopyObjects.ValidateConfiguration(_action);
			}
			if ((messages == null) || (messages.Count == 0))
				return true;

			// Per-path messages are collected here and, after the loop, set on the list control
			// together, one per line.
			List<String> plist = new List<String>();
			foreach (IMessage message in messages)
			{
				IConfigurationMessage configurationMessage = message as IConfigurationMessage;
				if (configurationMessage == null) continue;
				switch (configurationMessage.Name)
				{
					case "ObjectParent":
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _selectObjectControl.Control;
						}
						_selectObjectControl.SetError(configurationMessage.Text);
						break;
					case "NumObjects":
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _selectObjectsControl.Control;
						}
						_selectObjectsControl.SetError(configurationMessage.Text);
						break;
					default:
						if (configurationMessage.Name.StartsWith("ObjectPath_"))
						{
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _selectObjectsControl.Control;
							}
							plist.Add(configurationMessage.Text);
						}
						break;
				}
			}

			if (plist.Count > 0)
			{
				_selectObjectsControl.SetError(String.Join("\n", plist));
			}

			return failedControl == null;
		}

		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			String stMessage;
			Control failedControl;
			SaveAndValidate(out stMessage, out failedControl);
		}
	}
}
