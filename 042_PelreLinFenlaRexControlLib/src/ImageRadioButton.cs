using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// A radio button whose image comes from ImageResource.
    /// </summary>
    public class ImageRadioButton : RadioButton
    {
        #region Dependency Properties

        /// <summary>
        /// ImageResourceProperty Dependency Property.
        /// </summary>
        public static readonly DependencyProperty ImageResourceProperty = DependencyProperty.Register("ImageResource",
                       typeof(ImageSource),
                       typeof(ImageRadioButton),
                       new FrameworkPropertyMetadata(null));

          /// <summary>
        /// Gets or sets the ImageResource property.Updates the Image displayed.
        /// </summary>
        public ImageSource ImageResource
        {
            get { return (ImageSource)GetValue(ImageResourceProperty); }
            set { SetValue(ImageResourceProperty, value); }
        }

        /// <summary>
        /// Static Constructor.
        /// Generic lookup for the control
        /// </summary>
        static ImageRadioButton()
        {
            // Without this override the control would take the RadioButton default style instead
            // of one keyed to ImageRadioButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageRadioButton), new FrameworkPropertyMetadata(typeof(ImageRadioButton)));
        }
        #region CheckRadioButton available

        public static readonly DependencyProperty IsCheckRadioButtonProperty = DependencyProperty.Register("IsCheckRadioButton",
                       typeof(bool),
                       typeof(ImageRadioButton),
                       new FrameworkPropertyMetadata(false));

        public bool IsCheckRadioButton
        {
            get { return (bool)GetValue(IsCheckRadioButtonProperty); }
            set { SetValue(IsCheckRadioButtonProperty, value); }
        }
        #endregion
        #endregion

        #region Automation
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new RadioButtonAutomationPeer(this);
        }
        #endregion
    }

    /// <summary>
    /// Automation peer that reports AutomationProperties values set on the owner, and otherwise
    /// falls back to the base peer.
    /// </summary>
    public class ImageRadioButtonAutomationPeer : FrameworkElementAutomationPeer
    {
        public ImageRadioButtonAutomationPeer(FrameworkElement owner) : base(owner)
        {
        }

        protected override string GetNameCore()
        {
            string name = null;
            bool autoPropertySet;
            object autoPropertyValueObject = TryGetAutomationPropertyValue(AutomationProperties.NameProperty, out autoPropertySet); // get the automationProperty Value

            // A Name counted as set is returned as it is, even when it is empty. Only an unset
            // Name falls back to the base.
            if (autoPropertySet)
            {
                name = (string)autoPropertyValueObject;
            }
            else
            {
                name = base.GetNameCore();
            }
            return name;
        }

        protected override string GetItemTypeCore()
        {
            var bSuccess = false;
            var autoPropertyValueObject = TryGetAutomationPropertyValue(
                        AutomationProperties.ItemTypeProperty, out bSuccess); // get the automationProperty Value

            if (bSuccess)
            {
                return (string)autoPropertyValueObject;
            }
            else
            {
                return base.GetItemTypeCore();
            }
        }

        #region Extension for automation properties based on UserControl name
        /// <summary>
        /// Returns the class name of the UserControl (or Control) - not the base class name
        /// </summary>
        /// 
        /// <returns>
        /// The "class" name.
        /// </returns>
        protected override string GetClassNameCore()
        {
            if (this.Owner != null)
            {
                // Reports the owner's concrete type name without its namespace, so a derived
                // control reports its own class name.
                return this.Owner.GetType().Name;
            }
            else
            {
                return base.GetClassNameCore();
            }
        }

        /// <summary>
        /// Gets the localized name of the control type for use by UI Automation and for purposes such as
        ///  accessibility.  This should be the full class name without the namespace.
        /// </summary>
        protected override string GetLocalizedControlTypeCore()
        {
            if (this.Owner != null)
            {
                // The localized control type repeats the class name, so automation clients see the
                // concrete type here as well.
                return GetClassNameCore();
            }
            else
            {
                return base.GetLocalizedControlTypeCore();
            }
        }

        /// <summary>
        /// If the AutomationProperties.AutomationId attached property has been set to a non-empty
        /// string, returns the attached property value. Otherwise, returns the result of the base
        /// class implementation, which walks the element tree looking for an element where
        /// the attached property is set to a non-empty string and returns the first one found, or if
        /// there are none, returns the result of walking the element tree to find the control type and
        /// then looking up that control type's AutomationId.
        /// </summary>
        protected override string GetAutomationIdCore()
        {
            bool bSuccess;
            object oAutomationId = TryGetAutomationPropertyValue(AutomationProperties.AutomationIdProperty, out bSuccess);

            if (bSuccess)
                return (string)oAutomationId;
            else
                return base.GetAutomationIdCore();
        }

        /// <summary>
        /// Retrieves the value of the attached property from the owner and indicates whether the value was explicitly set.
        /// <remarks>If the attached property is not set to a non-empty string, returns null so that the base class implementation can be used</remarks>
        /// </summary>
        /// <param name="attachedAutomationProperty">Attached property to get.</param>
        /// <param name="bSuccess">Tells whether the attached property was set by the application.</param>
        /// <returns>If the attached property has been set to a non-empty string, returns that string.</returns>
        private object TryGetAutomationPropertyValue(DependencyProperty attachedAutomationProperty, out bool bSuccess)
        {
            // The result is false and null when there is no owner or the property comes from its
            // default.
            bSuccess = false;
            if (this.Owner != null)
            {
                // Any value source other than the default counts as set, including a style or a
                // binding.
                if (DependencyPropertyHelper.GetValueSource(this.Owner, attachedAutomationProperty).BaseValueSource != BaseValueSource.Default)
                {
                    bSuccess = true;
                    // the value is set by application
                    return this.Owner.GetValue(attachedAutomationProperty);
                }
            }
            return null;
        }
        #endregion
    }
}
