// Written for this build: part of 003's own code that was not shipped (the page of the generator's settings).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
    /// <summary>
    /// The settings page of the device diagnosis generator (in the composer's generator configuration): a list per
    /// visualization template (the diagnosis page from the model's possible pages, the others from its possible
    /// templates; a path may also be typed), the page size and the spacing. It edits a copy of the settings through
    /// <see cref="GenSettingsModel"/> and shows what the model reports.
    /// </summary>
    internal class GenSettingsEditor : UserControl, IGeneratorSettingsEditor
    {
        readonly IGenSettingsModel _model = new GenSettingsModel();
        readonly ComboBox _cbDDGVisu = new ComboBox { Name = "_cbDDGVisu" };
        readonly ComboBox _cbPLCTemp = new ComboBox { Name = "_cbPLCTemp" };
        readonly ComboBox _cbBusTemp = new ComboBox { Name = "_cbBusTemp" };
        readonly ComboBox _cbStackTemp = new ComboBox { Name = "_cbStackTemp" };
        readonly ComboBox _cbParentDevTemp = new ComboBox { Name = "_cbParentDevTemp" };
        readonly ComboBox _cbChildDevTemp = new ComboBox { Name = "_cbChildDevTemp" };
        readonly ComboBox _cbDetailsTemp = new ComboBox { Name = "_cbDetailsTemp" };
        readonly NumericUpDown _nudWidth = new NumericUpDown { Name = "_nudWidth", Maximum = 100000 };
        readonly NumericUpDown _nudHeight = new NumericUpDown { Name = "_nudHeight", Maximum = 100000 };
        readonly NumericUpDown _nudSpacing = new NumericUpDown { Name = "_nudSpacing", Maximum = 1000 };
        bool _bUpdating;

        public GenSettingsEditor()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            AddRow(layout, Strings.Settings_DDGVisu, _cbDDGVisu, _model.PossibleDDGVisus, v => _model.ViewDDGVisu(v));
            AddRow(layout, Strings.Settings_PLCTemp, _cbPLCTemp, _model.PossibleTemps, v => _model.ViewPLCTemp(v));
            AddRow(layout, Strings.Settings_BusTemp, _cbBusTemp, _model.PossibleTemps, v => _model.ViewBusTemp(v));
            AddRow(layout, Strings.Settings_StackTemp, _cbStackTemp, _model.PossibleTemps, v => _model.ViewStackTemp(v));
            AddRow(layout, Strings.Settings_ParentDevTemp, _cbParentDevTemp, _model.PossibleTemps, v => _model.ViewParentDevTemp(v));
            AddRow(layout, Strings.Settings_ChildDevTemp, _cbChildDevTemp, _model.PossibleTemps, v => _model.ViewChildDevTemp(v));
            AddRow(layout, Strings.Settings_DetailsTemp, _cbDetailsTemp, _model.PossibleTemps, v => _model.ViewDetailsTemp(v));
            AddRow(layout, Strings.Settings_Width, _nudWidth, () => _model.ViewVisuWidth((int)_nudWidth.Value));
            AddRow(layout, Strings.Settings_Height, _nudHeight, () => _model.ViewVisuHeight((int)_nudHeight.Value));
            AddRow(layout, Strings.Settings_Spacing, _nudSpacing, () => _model.ViewVisuSpacing((int)_nudSpacing.Value));
            Controls.Add(layout);

            _model.DDGVisuChanged += (s, e) => Show(_cbDDGVisu, e.Value);
            _model.PLCTempChanged += (s, e) => Show(_cbPLCTemp, e.Value);
            _model.BusTempChanged += (s, e) => Show(_cbBusTemp, e.Value);
            _model.StackTempChanged += (s, e) => Show(_cbStackTemp, e.Value);
            _model.ParentDevTempChanged += (s, e) => Show(_cbParentDevTemp, e.Value);
            _model.ChildDevTempChanged += (s, e) => Show(_cbChildDevTemp, e.Value);
            _model.DetailsTempChanged += (s, e) => Show(_cbDetailsTemp, e.Value);
            _model.VisuSizeChanged += (s, e) => { Show(_nudWidth, e.Value.Width); Show(_nudHeight, e.Value.Height); };
            _model.VisuSpacingChanged += (s, e) => Show(_nudSpacing, e.Value);
        }

        void AddRow(TableLayoutPanel layout, string stLabel, ComboBox comboBox, IList<string> items, Action<string> view)
        {
            foreach (string stItem in items)
                comboBox.Items.Add(stItem);
            comboBox.TextChanged += (s, e) =>
            {
                if (!_bUpdating)
                {
                    view(comboBox.Text);
                    RaiseValidity();
                }
            };
            AddRow(layout, stLabel, comboBox);
        }

        void AddRow(TableLayoutPanel layout, string stLabel, NumericUpDown numeric, Action view)
        {
            numeric.ValueChanged += (s, e) =>
            {
                if (!_bUpdating)
                {
                    view();
                    RaiseValidity();
                }
            };
            AddRow(layout, stLabel, (Control)numeric);
        }

        static void AddRow(TableLayoutPanel layout, string stLabel, Control control)
        {
            layout.Controls.Add(new Label { Text = stLabel, AutoSize = true });
            control.Dock = DockStyle.Fill;
            layout.Controls.Add(control);
        }

        void Show(ComboBox comboBox, string stValue)
        {
            _bUpdating = true;
            comboBox.Text = stValue ?? string.Empty;
            _bUpdating = false;
        }

        void Show(NumericUpDown numeric, int nValue)
        {
            _bUpdating = true;
            numeric.Value = Math.Max(numeric.Minimum, Math.Min(numeric.Maximum, nValue));
            _bUpdating = false;
        }

        void RaiseValidity()
        {
            OnValidityChanged?.Invoke(this, new EventArgsT<bool>(CheckIfValid()));
        }

        public Control Control
        {
            get { return this; }
        }

        public event EventHandler<EventArgsT<bool>> OnValidityChanged;

        /// <summary>Valid with a diagnosis page and a page and spacing of a size.</summary>
        public bool CheckIfValid()
        {
            var settings = _model.GeneratorSettings as IGenSettings;
            return settings != null && !string.IsNullOrWhiteSpace(settings.DDGVisuTemp) && settings.WidthVisu > 0 && settings.HeightVisu > 0 && settings.Spacing > 0;
        }

        /// <summary>Edits a copy of the settings.</summary>
        public void Initialize(IGeneratorSettings settings)
        {
            var genSettings = settings as GenSettings;
            if (genSettings == null)
                throw new ArgumentException("The settings are no settings of the device diagnosis generator.", "settings");
            _model.Initialize((GenSettings)genSettings.Clone());
            RaiseValidity();
        }

        /// <summary>A copy of the settings as edited.</summary>
        public IGeneratorSettings Save()
        {
            return (IGeneratorSettings)((GenSettings)_model.GeneratorSettings).Clone();
        }
    }
}
