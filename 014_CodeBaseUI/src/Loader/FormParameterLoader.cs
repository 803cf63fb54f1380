namespace CodeBaseUI.Loader
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Forms;
    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.Verifiers;
    using CodeBase.ThreeS.Utilities;
    using iptb;
    using NetExtensions;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Objects;
    using UtilityUI.Controls;

    /// <summary>
    ///     It loads the DevDesc controls and their properties from the binding for the edit.
    /// </summary>
    public class FormParameterLoader
    {
        /// <summary>
        /// Each loaded parameter is stored twice, once by property name and once by its control, so
        /// lookups work from either side; loading the same name or control again replaces the
        /// earlier entry.
        /// </summary>
        private readonly Dictionary<Control, ParameterArgs> _parametersByControl = new Dictionary<Control, ParameterArgs>();
        private readonly Dictionary<string, ParameterArgs> _parameters = new Dictionary<string, ParameterArgs>();
        /// <summary>
        /// Maps a watched property to the properties that must be revalidated when it is validated;
        /// the HashSet keeps a dependent from being added twice.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> dependenciesByProperty = new Dictionary<string, HashSet<string>>(); // key = PropertyName, value = dependendices
        /// <summary>
        /// Non-null only while a Reload, ValidateAll or dependency pass runs, so every parameter
        /// validated in that pass reuses one verification result instead of verifying the whole
        /// device again.
        /// </summary>
        private Dictionary<string, string> currentPropertiesMessages; // to avoid checking repeatedly.

        /// <summary>
        ///     Constructor of FormParametersLoader.
        /// </summary>
        /// <param name="deviceAdapter">The adapter where the binding come from.</param>
        /// <param name="editor">The visualization editor.</param>
        /// <param name="errorProvider">Optional param needed to set a label which show the error message.</param>
        /// <param name="groupId">The group identifier of the device.</param>
        /// <param name="isDialog">
        ///     True indicate if the controls are in a dialog. (i.e. Controls nodes)
        ///     False indicate if the controls are direct load in the form. (i.e. Device editors)
        /// </param>
        /// <param name="isSaveOnEndOnly">Indicate if must save only on end (By default is false).</param>
        public FormParameterLoader(DeviceAdapter deviceAdapter, IEditor editor, ErrorProvider errorProvider = null, int? groupId = null, bool isDialog = false, bool isSaveOnEndOnly = false)
        {
            Adapter = deviceAdapter;
            Editor = editor;
            ErrProvider = errorProvider;
            GroupId = groupId;
            IsDialog = isDialog;
            IsSaveOnEndOnly = isSaveOnEndOnly;
            // The binding must exist before any LoadControl call, because DeviceBindingType is
            // read when each handler resolves its PropertyInfo.
            LoadDeviceBinding();
        }

        public event EventHandler<PropertyEventArgs> PropertyValueChanged;

        public event EventHandler<PropertyEventArgs> ControlReloaded;

        public event EventHandler Reloaded;

        public ErrorProvider ErrProvider { get; private set; }

        public DeviceAdapter Adapter { get; private set; }

        public Type DeviceBindingType { get; private set; }

        public IEditor Editor { get; private set; }

        public bool ExistsObject => AP.ObjectMgr.ExistsObject(Editor.ProjectHandle, Editor.ObjectGuid);

        public IDeviceBinding DeviceBinding { get; private set; }

        /// <summary>
        /// Gets a value indicating whether a reload is already in progress.
        /// </summary>
        /// <remarks>A reload can lead to constantly repeated Validation.ValidationEvent invocation and synchronisition failure.</remarks>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public bool IsReloading { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the evaluating of the Changed events of the Controls is suspended.
        /// </summary>
        /// <remarks>Intended to enable multiple synchronous changes of the Values of the Controls which change the _PayloadData.
        /// The SaveValueFromControl() methode is the corresponding method in this SuspendValueChangedEvents is evaluated.</remarks>
        public bool IsSuspendValueChangedEvents { get; set; }

        internal int? GroupId { get; private set; }

        internal bool IsDialog { get; private set; }

        internal bool IsChanged { get; set; }

        internal bool IsSaveOnEndOnly { get; private set; }

        /// <summary>
        /// True when at least one control is visible; an empty sequence gives false.
        /// </summary>
        public static bool HasOneVisible(IEnumerable<Control> controls) => controls.Aggregate(false, (visible, c) => visible || c.Visible);

        public static bool HasOneVisible(Control.ControlCollection controls) => FormParameterLoader.HasOneVisible(controls.Cast<Control>());

        public void SetVisible(string propertyName, bool isVisible)
        {
            this.GetParameterArgs(propertyName)?.SetVisible(isVisible);
        }

        public void SetLabelText(string propertyName, string text)
        {
            this.GetParameterArgs(propertyName)?.SetLabelText(text);
        }

        /// <summary>
        /// Load the parameter in the control store in the dictionary.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="control">Control which show the parameter.</param>
        /// <param name="label">Label which show the error message.</param>
        /// <param name="watchedProperties">Other Properties to watch, property changes of the watched property will validate the given control.</param>
        public void LoadControl(string propertyName, Control control, Label label = null, string[] watchedProperties = null)
        {
            // A property that the description does not define, or that has no data element in the
            // object, is hidden rather than loaded, so forms can list parameters that only some
            // devices have.
            var propertyDescription = this.Adapter.GetPropertyDescription(this.DeviceBinding, propertyName);
            if (this.VerifyParameterExists(propertyDescription))
            {
                var parmeterArgs = new ParameterArgs(this, propertyDescription);
                this._parameters[propertyName] = parmeterArgs;
                this._parametersByControl[control] = parmeterArgs;

                // The control must be attached before Reload, since Reload writes the bound value
                // into it.
                parmeterArgs.LoadControl(control, label);

                parmeterArgs.Reload();
                watchedProperties = watchedProperties ?? Array.Empty<string>();

                foreach (var watchedProperty in watchedProperties)
                {
                    // A property watching itself would revalidate itself from its own Validated
                    // event.
                    if (watchedProperty == propertyName)
                    {
                        throw new InvalidOperationException("Can not watch the same property.");
                    }

                    this.dependenciesByProperty.GetValueOrNew(watchedProperty).Add(propertyName);
                }

                // Handlers are attached after the first Reload, so the initial load raises no
                // change or dependency events through the loader.
                parmeterArgs.PropertyValueChanged += (s, e) => this.PropertyValueChanged?.Invoke(s, e);
                parmeterArgs.Validated += this.OnParameterValidated;

                parmeterArgs.Reloaded += (s, e) => this.ControlReloaded?.Invoke(this, e);
            }
            else
            {
                // The label is hidden together with the control so that no caption is left beside
                // an empty space.
                control.Visible = false;
                if (label != null)
                {
                    label.Visible = false;
                }
            }
        }

        /// <summary>
        ///     Verify specific device property and return its message.
        /// </summary>
        public string VerifyDeviceProperty(string propertyName)
        {
            // Outside a validation pass, this verifies the whole device on each call.
            var currentPropertiesMessage = this.currentPropertiesMessages ?? this.VerifyDeviceProperties();
            return currentPropertiesMessage?.GetValueOrDefault(propertyName);
        }

        public void Reload()
        {
            try
            {
                this.IsReloading = true;
                // The binding is replaced by a freshly loaded one, so any unsaved edits in the old
                // binding object are dropped.
                this.LoadDeviceBinding();
                // Messages are computed once, from the reloaded binding, before the per-parameter
                // reloads; the finally block clears them, so later single validations compute
                // fresh results.
                this.currentPropertiesMessages = this.VerifyDeviceProperties();

                foreach (var par in this._parameters.Values)
                {
                    par.Reload();
                }
            }
            finally
            {
                this.currentPropertiesMessages = null;
                this.IsReloading = false;
            }

            // Raised only after IsReloading is reset, and not raised when the reload throws.
            this.Reloaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Save the device and the editor if they are modified.
        /// </summary>
        /// <param name="saveEditor">True: Save the Document and the Device; False: Save only the Device.</param>
        /// <param name="forceSave">True: force save.</param>
        public void Save(bool saveEditor = false, bool forceSave = false)
        {
            // Saves only when there is something to save (IsChanged, or forceSave overrides it),
            // and when the object can be modified. No separate editor save happens here.
            if ((this.IsChanged || forceSave) && this.Editor.GetObjectToModify() != null)
            {
                this.Adapter.SaveDevice(this.DeviceBinding, SaveMode.SaveOnlyOnDemand, this.GroupId);
            }
        }

        public bool CanSelect(long position)
        {
            return this.GetParameterArgs(position) != null;
        }

        public void Select(long position)
        {
            this.GetParameterArgs(position)?.Select();
        }

        /// <summary>
        ///     Verify all parameters loaded.
        /// </summary>
        public void ValidateAll()
        {
            // When the edited object no longer exists in the project, validation is skipped,
            // because verifying it could fail.
            if (!this.ExistsObject)
            {
                return;
            }

            try
            {
                this.currentPropertiesMessages = this.VerifyDeviceProperties();
                foreach (var parameter in this._parameters.Values)
                {
                    parameter.Validate();
                }
            }
            finally
            {
                this.currentPropertiesMessages = null;
            }
        }

        public void ValidateControl(string propertyName)
        {
            if (!this.ExistsObject)
            {
                return;
            }

            // Unknown property names are ignored.
            this._parameters.FirstOrDefault(p => p.Key == propertyName).Value?.Validate();
        }

        public void ValidateControl(Control control)
        {
            if (!this.ExistsObject)
            {
                return;
            }

            if (this._parametersByControl.TryGetValue(control, out var parameter))
            {
                parameter.Validate();
            }
        }

        /// <summary>
        /// Suspends the validation of an specific Control.
        /// </summary>
        /// <param name="control">The specific Control of which the Validation is suspended.</param>
        /// <remarks>Calling a Validation in an suspended Validation silently returns without evaluating.</remarks>
        public void SuspendValidation(Control control)
        {
            if (this._parametersByControl.TryGetValue(control, out var parameter))
            {
                parameter.SuspendValidation();
            }
        }

        public void ResumeValidation(Control control)
        {
            if (this._parametersByControl.TryGetValue(control, out var parameter))
            {
                parameter.ResumeValidation();
            }
        }

        /// <summary>
        ///     Suspends the validation of all register Controls.
        /// </summary>
        /// <remarks>
        /// Calling a Validation in an suspended Validation silently returns without evaluating.
        /// </remarks>
        public void SuspendAllValidation()
        {
            foreach (var parameter in this._parameters.Values)
            {
                parameter.SuspendValidation();
            }
        }

        /// <summary>
        /// Resumes the validation of all register Controls.
        /// </summary>
        /// <remarks>Resume the Validation in the same way the Validation was saved--it doesn't force a reevaluation.</remarks>
        public void ResumeAllValidation()
        {
            foreach (var parameter in this._parameters.Values)
            {
                parameter.ResumeValidation();
            }
        }

        /// <summary>
        /// Recreate device binding.
        /// </summary>
        internal void RestoreDeviceBinding()
        {
            // Recreate device binding
            this.Adapter.ReloadDevice(this.DeviceBinding);
            // After reloading, the binding matches the stored device again, so there is nothing
            // left to save.
            this.IsChanged = false;
        }

        /// <summary>
        /// Load device binding.
        /// </summary>
        private void LoadDeviceBinding()
        {
            // Only the first binding returned for the object is used; its runtime type drives the
            // reflection lookups in HandleControl.
            var editBinding = this.Adapter.LoadDevices(this.Editor.GetObjectToRead()).FirstOrDefault();
            this.DeviceBindingType = editBinding.GetType();
            this.DeviceBinding = editBinding;
        }

        private ParameterArgs GetParameterArgs(string propertyName)
        {
            return this._parameters.GetValueOrDefault(propertyName);
        }

        private ParameterArgs GetParameterArgs(long position)
        {
            // The position packs a main position and a short offset. A parameter with no offset
            // matches any offset at its main position, and the first match in dictionary order
            // wins.
            PositionHelperWrapper.SplitPosition(position, out long firstValue, out short secondValue);
            foreach (var pair in this._parameters)
            {
                var parameter = pair.Value;
                var positionId = parameter.PositionId;
                if (positionId != null && positionId.Position == firstValue && (!positionId.Offset.HasValue || positionId.Offset.Value == secondValue))
                {
                    return parameter;
                }
            }

            return null;
        }

        private Dictionary<string, string> VerifyDeviceProperties()
        {
            var deviceBinding = this.DeviceBinding;
            var verifiedProperties =
                this.Adapter.VerifyDeviceProperties(deviceBinding)
                    .Select(devbindMessage => new { devbindMessage, propertyName = devbindMessage.PropertyName })
                    .Select(c => new { c, message = c.devbindMessage.FullMessage });
            // When a property has several messages, only the first is kept, so each property shows
            // one error.
            return verifiedProperties.GroupBy(c => c.c.propertyName, c => c.message).ToDictionary(g => g.Key, g => g.FirstOrDefault());
        }

        private bool VerifyParameterExists(PropertyDescription propertyDescription)
        {
            if (propertyDescription == null)
            {
                return false;
            }

            var p = this.Adapter.GetDataElement(this.DeviceBindingType, this.Editor.GetObjectToRead(), propertyDescription);
            return p != null;
        }

        /// <summary>
        /// After a watched property validates, its dependents are revalidated against one shared
        /// verification result.
        /// </summary>
        private void OnParameterValidated(object sender, PropertyEventArgs e) // Handels Dependencies between Parameters
        {
            var propertyName = e.PropertyName;

            var watchedBy = this.dependenciesByProperty.GetValueOrDefault(propertyName);

            if (watchedBy == null)
            {
                return; // "No other property is watchiing this property"
            }

            try
            {
                this.currentPropertiesMessages = this.VerifyDeviceProperties();
                foreach (var dependendProperty in watchedBy)
                {
                    // A dependent that was registered but never loaded (because its parameter does
                    // not exist) is skipped.
                    if (this._parameters.TryGetValue(dependendProperty, out var dependedParameter))
                    {
                        dependedParameter.Validate();
                    }
                }
            }
            finally
            {
                this.currentPropertiesMessages = null;
            }
        }
    }
}
