/*
 * - This class is an abstract class, it is implemented for every control type: (TextBox, ComboBox, etc.)
 */

namespace CodeBaseUI.Loader
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Forms;

    using CodeBase.DeviceBinding;
    using NetExtensions;
    using PELTELOR.ElreVia;

    /// <summary>
    /// Stores information about a specific control.
    /// </summary>
    internal abstract class HandleControl
    {
        private readonly FormParameterLoader _loader;
        private readonly PropertyInfo _propertyInfo;
        private TabPage _tabPage;
        private bool _needSelectControl;
        private bool _isReloading;

        /// <summary>
        /// Initializes a new instance of the <see cref="HandleControl" /> class.
        /// </summary>
        /// <param name="loader">The FormParameterLoader that stores the base parameter information.</param>
        /// <param name="propertyDescription">The property description.</param>
        /// <param name="control">The control that display and edit the value.</param>
        protected HandleControl(FormParameterLoader loader, PropertyDescription propertyDescription, Control control)
        {
            Contracts.RequireArgNotNull(control, "control");
            this.PropertyDescription = propertyDescription;
            this._loader = loader;
            // Looked up on the runtime binding type; the lookup gives null when that type has no
            // property with this name.
            this._propertyInfo = this._loader.DeviceBindingType.GetProperty(this.PropertyDescription.PropertyName);

            this.Control = control;
            // Enabling or showing a control revalidates it, so hidden controls drop their error
            // marks and reappearing ones regain them.
            this.Control.EnabledChanged += this.Control_EnabledChanged;
            this.Control.VisibleChanged += this.Control_VisibleChanged;
            this.MustValidate = true;
        }

        /// <summary>
        /// Raised when the PropertyValue is changed.
        /// </summary>
        public event EventHandler<PropertyEventArgs> PropertyValueChanged;

        /// <summary>
        /// Raised when the PropertyValue is Validated.
        /// </summary>
        public event EventHandler<PropertyEventArgs> Validated;

        /// <summary>
        /// Raised when the PropertyValue is Reloaded.
        /// </summary>
        public event EventHandler<PropertyEventArgs> Reloaded;

        /// <summary>
        /// Gets the TabPage that contains this Control.
        /// </summary>
        public TabPage ParentTabPage
        {
            get
            {
                if (this._tabPage == null)
                {
                    // Searched once and cached. The walk up the parents gives null when no TabPage
                    // exists above the control.
                    this._tabPage = HandleControl.FindParentTabControl(this.Control);
                }

                return this._tabPage;
            }
        }

        /// <summary>
        /// Gets the TabControl the Tabpage of this Control is in.
        /// </summary>
        public TabControl ParentTabControl => this.ParentTabPage?.Parent as TabControl;

        /// <summary>
        /// Gets or sets a value indicating whether the current property must be validated.
        /// </summary>
        public bool MustValidate { get; set; }

        internal bool Visible
        {
            get => this.Control.Visible;
            set => this.Control.Visible = value;
        }

        /// <summary>
        /// Gets the property description.
        /// </summary>
        protected PropertyDescription PropertyDescription { get; private set; }

        /// <summary>
        /// Gets the control.
        /// </summary>
        protected Control Control { get; private set; }

        /// <summary>
        /// Gets the name of the current property.
        /// </summary>
        protected string PropertyName => this.PropertyDescription.PropertyName;

        /// <summary>
        /// Gets or sets the parameter value.
        /// </summary>
        /// <value>The parameter value.</value>
        private string ParameterValue
        {
            get
            {
                var value = this.PropertyValue;
                // Enum values are turned into their numeric form through GetHashCode, and the
                // setter parses that number back with Enum.Parse. For example, a member with value
                // 2 becomes "2".
                if (this.PropertyDescription.PropInfo.PropertyType.IsEnum)
                {
                    return value.GetHashCode().ToString(CultureInfo.InvariantCulture);
                }

                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            set
            {
                var propType = this.PropertyDescription.PropInfo.PropertyType;

                object objValue = null;
                if (propType.IsEnum)
                {
                    objValue = Enum.Parse(propType, value, true);
                }
                else
                {
                    objValue = Convert.ChangeType(value, propType, CultureInfo.InvariantCulture);
                }

                // Writes and saves only when the converted value actually differs, which avoids
                // redundant saves and change events.
                if (!object.Equals(this.PropertyValue, objValue))
                {
                    this.PropertyValue = objValue;

                    // Dialogs keep their edits in the binding until the caller saves them, while
                    // editors save each change right away unless saving is deferred to the end.
                    if (!this._loader.IsDialog) // Save only in a Editor.
                    {
                        if (this._loader.Editor.GetObjectToModify() != null)
                        {
                            if (!this._loader.IsSaveOnEndOnly)
                            {
                                this._loader.Adapter.SaveDevice(this._loader.DeviceBinding, SaveMode.SaveOnlyOnDemand, this._loader.GroupId);
                            }
                        }
                        else
                        {
                            // When the object cannot be modified, the edit is undone by reloading
                            // the device, and the control shows the stored value again.
                            this._loader.RestoreDeviceBinding();
                            this.Reload();
                        }
                    }
                }

                this.Validate(); // In the end to have the eventual builds without any problem.
            }
        }

        /// <summary>
        /// Gets and sets the property value.
        /// </summary>
        /// <value>The property value.</value>
        private object PropertyValue
        {
            get => this._propertyInfo.GetValue(this._loader.DeviceBinding, null);
            set
            {
                this._propertyInfo.SetValue(this._loader.DeviceBinding, value, null);
                // Marks the loader as dirty so that a later Save(true) will persist the edit.
                this._loader.IsChanged = true;
                this.PropertyValueChanged?.Invoke(this, new PropertyEventArgs(this.PropertyName));
            }
        }

        /// <summary>
        /// Recharge the GUI from the Connection.
        /// </summary>
        internal void Reload()
        {
            try
            {
                // The flag stops the control's change event, fired while the value is loaded, from
                // writing that same value back.
                this._isReloading = true;
                this.LoadValueToControl(this.ParameterValue);
                this.Reloaded?.Invoke(this, new PropertyEventArgs(this.PropertyName));
            }
            finally
            {
                this._isReloading = false;
            }
        }

        /// <summary>
        /// Set the error message in the ErrorProvider if exist.
        /// </summary>
        /// <param name="message">The message.</param>
        internal void SetErrorProvider(string message)
        {
            this._loader.ErrProvider?.SetError(this.Control, message);
        }

        /// <summary>
        /// Verifies the value of the current property. The message is inform in the ErrorProvider and PropertyValidation..
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        internal void Validate()
        {
            if (!this._loader.ExistsObject)
            {
                return;
            }

            var currentPropertyName = this.PropertyName;

            if (this._loader.ErrProvider != null)
            {
                try
                {
                    // Hidden controls and those that opt out of validation have their error mark
                    // cleared instead of set.
                    if (this.Control.Visible && this.MustValidate)
                    {
                        // In most cases, this is equivalent to adapter.VerifyDeviceProperty(), except a Validator is registered for the propertyName
                        var message = this._loader.Adapter.Verifier(this._loader.DeviceBinding, currentPropertyName)?.Text
                                      ?? this._loader.VerifyDeviceProperty(currentPropertyName);

                        this.SetErrorProvider(message);
                    }
                    else
                    {
                        this.SetErrorProvider(null);
                    }
                }
                catch (Exception)
                {
                    // Any failure while verifying is shown as a generic invalid-value message, so
                    // the form stays usable.
                    this.SetErrorProvider(Strings.HandleControl_InvalidValue);
                }
            }

            // Raised even when no ErrorProvider exists, so dependent properties are still
            // revalidated.
            this.Validated?.Invoke(this, new PropertyEventArgs(currentPropertyName));
        }

        /// <summary>
        /// Set the selection of the control.
        /// </summary>
        internal void Select()
        {
            if (this.Control.CanFocus)
            {
                this.Control.Select();
                return;
            }

            // A control on an unselected tab cannot take focus; selection is delayed until the tab
            // changes, and the handler detaches itself after firing once.
            if (this.ParentTabControl == null)
            {
                return;
            }

            this.ParentTabControl.SelectedIndexChanged += this.TabControl_SelectedIndexChanged;
            this._needSelectControl = true;
        }

        /// <summary>
        /// Loads the value to the control.
        /// </summary>
        /// <param name="parameterValue">The parameter value.</param>
        protected abstract void LoadValueToControl(string parameterValue);

        /// <summary>
        /// Saves the value from the control.
        /// Must call in the Changed Event of the Control.
        /// </summary>
        protected void SaveValueFromControl()
        {
            // Ignores the change events that the loader causes itself, and bulk edits made while
            // IsSuspendValueChangedEvents is set.
            if (this._isReloading || this._loader.IsSuspendValueChangedEvents)
            {
                return;
            }

            string newParameterValue = this.GetControlValue();
            var current = this.ParameterValue;

            // Values are compared as strings in invariant format, so reformatting that does not
            // change the value writes nothing.
            if (!StringComparer.Ordinal.Equals(current, newParameterValue))
            {
                this.ParameterValue = newParameterValue;
            }
        }

        /// <summary>
        /// Gets the control value as string.
        /// </summary>
        /// <returns>The value as string.</returns>
        protected abstract string GetControlValue();

        /// <summary>
        /// Recursive find the TabPage that contains the control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns>The search TabPage</returns>
        private static TabPage FindParentTabControl(Control control)
        {
            if (control.Parent == null)
            {
                return null;
            }

            if (control.Parent is TabPage)
            {
                return control.Parent as TabPage;
            }

            return HandleControl.FindParentTabControl(control.Parent);
        }

        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ParentTabControl.SelectedIndexChanged -= this.TabControl_SelectedIndexChanged;

            if (this._needSelectControl)
            {
                this.Control.Select();
                this._needSelectControl = false;
            }
        }

        /// <summary>
        /// Called when for the control, the Visible value is changed. The check of all controls is make for the ErrorProvider.
        /// </summary>
        /// <param name="sender">The caller.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void Control_VisibleChanged(object sender, EventArgs e)
        {
            // Validation needs an open project; the events can fire before one exists, for example
            // while the form is being built.
            if (AP.Engine.Projects.PrimaryProject != null)
            {
                this.Validate();
            }
        }

        /// <summary>
        /// Called when for the control, the Enable value is changed. The check of all controls is make for the ErrorProvider.
        /// </summary>
        /// <param name="sender">The caller.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void Control_EnabledChanged(object sender, EventArgs e)
        {
            if (AP.Engine.Projects.PrimaryProject != null)
            {
                this.Validate();
            }
        }
    }
}
