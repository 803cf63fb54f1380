// Written for this build: the PROFINET IO plug-in's spin box of a device's watchdog (data hold factor) on its parameters page.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>Shows the watchdog factor of the page's model (1 up to the model's largest) and writes an edit into it.</summary>
    internal class WatchdogUpDown : NumericUpDown
    {
        SlaveParameterModel _slaveModel;
        bool _showing;

        public WatchdogUpDown()
        {
            Minimum = 1;
            Maximum = 255;
        }

        internal SlaveParameterModel SlaveModel
        {
            get { return _slaveModel; }
            set
            {
                _slaveModel = value;
                Show(value);
            }
        }

        void Show(SlaveParameterModel model)
        {
            if (model == null)
                return;
            _showing = true;
            Maximum = Math.Max(Minimum, model.MaxDataholdFactor);
            Value = Math.Min(Maximum, Math.Max(Minimum, model.WatchdogInterval));
            _showing = false;
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            if (!_showing && _slaveModel != null)
            {
                _slaveModel.WatchdogInterval = (ushort)Value;
                Show(_slaveModel);
            }
        }
    }
}
