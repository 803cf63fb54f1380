/*
 * Configures a project information setter test action: a combo box picks one of the fixed
 * PROPERTIES names, a text box holds the value, and an optional title field, shown only when the
 * constructor asks for it, supplies CFG_PROJECT_INFO_TITLE. Reload creates any missing
 * configuration entries and fills the controls; SaveAndValidate expects those entries and writes
 * them back. Unlike the other configurators here, it calls neither the base Reload nor the base
 * SaveAndValidate.
 */
namespace PELTELOR.ElreVia.TMLibman.Configurator
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.TestManager.Storage;

    [DesignerCategory("UserControl")]
	partial class ProjectInformationSetterConfigurator : AbstractConfigurator
    {
		#region Data

		/// <summary>
		/// Set only by the two-argument constructor; the parameterless one leaves it false, so the
		/// title is neither loaded nor saved.
		/// </summary>
		private readonly bool _bShowProjectInformation;
		private static readonly string[] PROPERTIES = new string[] {
			"Author", "Company",
			"DefaultNamespace", "Description", "Released", "Title", "Version"
		};

		#endregion

		public ProjectInformationSetterConfigurator()
		{
			InitializeComponent();
		}

		public ProjectInformationSetterConfigurator(ITestAction action, bool bShowProjectInformation)
			: base(action)
		{
			InitializeComponent();
			_bShowProjectInformation = bShowProjectInformation;
			if (!bShowProjectInformation)
			{
				_tbProjectInformation.Visible = false;
				_lblProjectInformation.Visible = false;
			}
			_cmbProperty.Items.AddRange(PROPERTIES);
		}

		#region AbstractConfigurator

		public override void Reload()
		{
			ITestActionConfigurationEntry entry = _action.Configuration[LibmanTestDriver.CFG_PROPERTY];
			if (entry == null)
			{
				entry = _action.Configuration.Add(LibmanTestDriver.CFG_PROPERTY);
			}
			_cmbProperty.SelectedItem = entry.Value;

			entry = _action.Configuration[LibmanTestDriver.CFG_VALUE];
			if (entry == null)
			{
				entry = _action.Configuration.Add(LibmanTestDriver.CFG_VALUE);
			}
			_tbValue.Text = entry.Value;

			if (_bShowProjectInformation)
			{
				entry = _action.Configuration[LibmanTestDriver.CFG_PROJECT_INFO_TITLE];
				if (entry == null)
				{
					entry = _action.Configuration.Add(LibmanTestDriver.CFG_PROJECT_INFO_TITLE);
				}
				_tbProjectInformation.Text = entry.Value;
			}
		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			bool bOK = true;
			stMessage = string.Empty;
			failedControl = null;

			// The value is stored untrimmed and even when the property check below fails.
			string stValue = _tbValue.Text;
			ITestActionConfigurationEntry entry = _action.Configuration[LibmanTestDriver.CFG_VALUE];
			Debug.Assert(entry != null);
			entry.Value = stValue;

			string stProperty = null;
			if (_cmbProperty.SelectedItem != null)
			{
				stProperty = _cmbProperty.SelectedItem.ToString();
			}
			// With no selection the property entry keeps its old value and the method reports
			// failure, but the value and title are still written.
			if (string.IsNullOrEmpty(stProperty))
			{
				stMessage = Strings.NoPropertySpecifiedError;
				failedControl = _cmbProperty;
				bOK = false;
			}
			else
			{
				entry = _action.Configuration[LibmanTestDriver.CFG_PROPERTY];
				Debug.Assert(entry != null);
				entry.Value = stProperty;
			}

			if (_bShowProjectInformation)
			{
				// A blank or whitespace-only title is saved as "Project Information".
				string stTitle = _tbProjectInformation.Text.Trim();
				if (string.IsNullOrEmpty(stTitle))
				{
					stTitle = "Project Information";
				}
				entry = _action.Configuration[LibmanTestDriver.CFG_PROJECT_INFO_TITLE];
				Debug.Assert(entry != null);
				entry.Value = stTitle;
			}

			return bOK;
		}
		#endregion // AbstractConfigurator
	}
}
