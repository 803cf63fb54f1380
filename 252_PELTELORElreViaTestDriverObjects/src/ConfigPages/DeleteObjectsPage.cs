/*
 * Edits the configuration of a delete-objects test action, which here is only a list of object
 * paths stored as NumObjects plus ObjectPath_0 upward through ITestDataAccess. Reload loads the
 * list into the list control, Save writes it back and drops entries past the new count, and
 * Validate shows the action's validation messages on that same control. SaveAndValidate runs Save
 * and then Validate, so validation always sees the current list.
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
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_objects_deleteobjects.htm")]
	public partial class DeleteObjectsPage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ISelectObjectsAddCustomPathControl _selectObjectsControl;
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;

		/// <summary>
		/// InitializeComponent runs first so the page exists before the list control is added; the
		/// control fills the whole page and takes its label from the Strings resource.
		/// </summary>
		public DeleteObjectsPage(ITestAction action)
		{
			InitializeComponent();
			_selectObjectsControl = ComponentManager.Singleton.CreateInstance<ISelectObjectsAddCustomPathControl>(Guids.SelectObjectsAddCustomPathControl);
			_selectObjectsControl.ObjectsLabel = Strings.Action_DeleteObjects_ObjectsLabel;
			_selectObjectsControl.Control.Dock = DockStyle.Fill;
			Controls.Add(_selectObjectsControl.Control);

			_action = action;
			// The accessor is bound to the given action, so every read and write on this page goes
			// to that action's configuration.
			_dataAccess = Helpers.CreateTestDataAccess(_action);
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
		/// A missing count reads as zero and gives an empty list.
		/// </summary>
		public void Reload()
		{
			var n = _dataAccess.ReadInt("NumObjects", 0);
			String[] plist = new String[n];
			for (int i = 0; i < n; i++)
			{
				plist[i] = _dataAccess.ReadString(String.Format("ObjectPath_{0}", i));
			}
			this._selectObjectsControl.ObjectPaths = plist;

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

			// Save must come first, because Validate checks the action's stored configuration
			// rather than the control.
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
			// should check it first.
			throw new InvalidOperationException("Not supported");
		}

		public void Save()
		{
			String[] plist = this._selectObjectsControl.ObjectPaths;
			// The -1 default means no earlier count, so nothing is removed on a first save. With 3
			// stored paths and 1 in the list, ObjectPath_1 and ObjectPath_2 are removed and the
			// count becomes 1.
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
		}

		public bool CanSave
		{
			get { return true; }
		}

		/// <summary>
		/// NumObjects and ObjectPath_ messages both target the list control; the first one found
		/// sets stMessage and failedControl. Returns true when neither kind is present, even if
		/// other messages exist.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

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
				messages = TestActionDeleteObjects.ValidateConfiguration(_action);
			}
			if ((messages == null) || (messages.Count == 0))
				return true;

			// Per-path texts are gathered and set on the list control after the loop, joined one
			// per line.
			List<String> plist = new List<String>();
			foreach (IMessage message in messages)
			{
				IConfigurationMessage configurationMessage = message as IConfigurationMessage;
				if (configurationMessage == null) continue;
				if (configurationMessage.Name == "NumObjects")
				{
					if (failedControl == null)
					{
						stMessage = configurationMessage.Text;
						failedControl = _selectObjectsControl.Control;
					}
					_selectObjectsControl.SetError(configurationMessage.Text);
				}
				else
					if (configurationMessage.Name.StartsWith("ObjectPath_"))
					{
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _selectObjectsControl.Control;
						}
						plist.Add(configurationMessage.Text);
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
