// Missing vendor code (CodeBaseUI.Loader), written for this build from its caller (014's form parameter loader); not the
// vendor's own file. Compiled into 014_CodeBaseUI.
using System;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBaseUI.Controls;
using iptb;
using UtilityUI.Controls;

namespace CodeBaseUI.Loader
{
    /// <summary>
    /// One bound property of a form: its control (with the handler for the control's kind: a numeric box, an IP box or a
    /// mapping-variable box), its label and its position id; the loader reloads, validates and selects through it.
    /// </summary>
    internal class ParameterArgs
    {
        private readonly FormParameterLoader loader;
        private readonly PropertyDescription propertyDescription;
        private HandleControl handler;
        private Label label;
        private int validationSuspended;

        public ParameterArgs(FormParameterLoader loader, PropertyDescription propertyDescription)
        {
            this.loader = loader;
            this.propertyDescription = propertyDescription;
            PositionId = loader.Adapter.GetPositionId(loader.DeviceBinding, propertyDescription.PropertyName);
        }

        public event EventHandler<PropertyEventArgs> PropertyValueChanged;

        public event EventHandler<PropertyEventArgs> Validated;

        public event EventHandler<PropertyEventArgs> Reloaded;

        /// <summary>The position id of the property (null when it has none).</summary>
        public PositionIdAttribute PositionId { get; }

        /// <summary>Attaches the control (and its label); the handler is chosen by the control's kind.</summary>
        public void LoadControl(Control control, Label controlLabel)
        {
            label = controlLabel;
            switch (control)
            {
                case NumericUpDownExtended numeric:
                    handler = new NumericUpDownControl(loader, propertyDescription, numeric);
                    break;
                case IPTextBox ip:
                    handler = new IPTextBoxControl(loader, propertyDescription, ip);
                    break;
                case SingleLineMappingVariableControl mapping:
                    handler = new MappingVariableControl(loader, propertyDescription, mapping);
                    break;
                default:
                    throw new NotSupportedException("No handler binds a " + control.GetType().Name + " to a device parameter.");
            }

            handler.PropertyValueChanged += (s, e) => PropertyValueChanged?.Invoke(this, e);
            handler.Validated += (s, e) => Validated?.Invoke(this, e);
            handler.Reloaded += (s, e) => Reloaded?.Invoke(this, e);
        }

        public void Reload()
        {
            handler.Reload();
        }

        /// <summary>Validates the property, unless its validation is suspended.</summary>
        public void Validate()
        {
            if (validationSuspended == 0)
            {
                handler.Validate();
            }
        }

        public void SuspendValidation()
        {
            validationSuspended++;
            handler.MustValidate = false;
        }

        public void ResumeValidation()
        {
            if (validationSuspended > 0 && --validationSuspended == 0)
            {
                handler.MustValidate = true;
            }
        }

        public void SetVisible(bool isVisible)
        {
            handler.Visible = isVisible;
            if (label != null)
            {
                label.Visible = isVisible;
            }
        }

        public void SetLabelText(string text)
        {
            if (label != null)
            {
                label.Text = text;
            }
        }

        public void Select()
        {
            handler.Select();
        }
    }
}
