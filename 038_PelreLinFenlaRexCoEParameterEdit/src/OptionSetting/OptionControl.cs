/*
 * Backs one options setting with a checkbox whose state is read from OptionsHelper at
 * construction. Save compares the checkbox with the stored value and, only when they differ,
 * closes open editor views for devices of type 65 or 68 before writing the new value. Save always
 * returns true and never assigns its ref parameters.
 */
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PELTELOR.ElreVia.Core;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.CoEParameterEditor.OptionSetting
{
    public partial class OptionControl : UserControl
    {
        /// <summary>
        /// Compared with DeviceIdentificationNoSimulation.Type of each open editor's device.
        /// </summary>
        private const int SlaveDeviceType = 65;
        private const int MasterDeviceType = 68;

        #region "Constructor/Dispose"

        public OptionControl()
        {
            InitializeComponent();
            DoInitialization();
        }

        private void DoInitialization()
        {
            // Loads the stored value before the texts are set, so the checkbox opens showing the
            // current setting.
            this.ShowCoEParamsByCateCheckBox.Checked = OptionsHelper.ShowCoEParamsByCateConfig;
            this.ShowCoEParamsByCateCheckBox.Text = Resource.OPTION_EDITOR_SHOWCOEPARAM_CHECKBOX_NAME;
            this.ShowCoEParamsByCateDesLabel.Text = Resource.OPTION_EDITOR_SHOWCOEPARAM_DES;
        }

        public bool Save(ref string stMessage, ref Control failedControl)
        {
            if (ShowCoEParamsByCateConfigChange(OptionsHelper.ShowCoEParamsByCateConfig, this.ShowCoEParamsByCateCheckBox.Checked))
            {
                // Views are closed while OptionsHelper still holds the old value, and only when
                // the setting actually changes.
                CloseEtherCATSlaveEditorViews();

                OptionsHelper.ShowCoEParamsByCateConfig = this.ShowCoEParamsByCateCheckBox.Checked;
            }
            return true;
        }
        private void CloseEtherCATSlaveEditorViews()
        {
            foreach (PELTELOR.ElreVia.Core.Views.IEditorView item in APEnvironment.Engine.Frame.GetEditorViews())
            {
                var openedObjectGuid = item.Editor.ObjectGuid;
                var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(openedObjectGuid) as PELTELOR.ElreVia.DeviceObject.IDeviceObject5;
                // Views whose object is not an IDeviceObject5 stay open.
                if (deviceObject == null)
                    continue;

                // GM-29321: 關閉目前開啟的ECAT slave和master editor
                if (deviceObject.DeviceIdentificationNoSimulation.Type == SlaveDeviceType ||
                    deviceObject.DeviceIdentificationNoSimulation.Type == MasterDeviceType)
                {
                    APEnvironment.Engine.Frame.CloseView(item);
                }
            }
        }

        /// <summary>
        /// Returns true only when the values differ, e.g. false to true.
        /// </summary>
        private bool ShowCoEParamsByCateConfigChange(bool originalValue, bool newValue)
        {
            if (originalValue == newValue)
                return false;

            return true;
        }

        #endregion

    }
}
