/*
 * A templated status light whose Text and Status dependency properties are pushed into a TextBlock
 * named "text" and an Ellipse named "indicator" taken from the control template. The
 * property-change callbacks update these parts only when they exist, and OnApplyTemplate copies
 * the current values once the parts are found, so values set before the template loads still show.
 * Status selects a fixed fill colour and blur for the ellipse, and the control supplies its own
 * automation peer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace PelreLin.FenlaRex.ControlLib
{
    public class StatusIndicator : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
                "Text", typeof(string),
                typeof(StatusIndicator),
                new PropertyMetadata(string.Empty, TextChangedCallback));

        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(
                "Status", typeof(IndicatorStatus),
                typeof(StatusIndicator),
                new PropertyMetadata(IndicatorStatus.Idle, StatusChangedCallback));

        private TextBlock text;
        private Ellipse indicator;

        public StatusIndicator()
        {
            // The template comes from the style keyed by this type; it should contain the two
            // named parts, though missing ones are tolerated.
            DefaultStyleKey = typeof(StatusIndicator);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Either part may be absent; the matching property then simply isn't shown.
            text = GetTemplateChild("text") as TextBlock;
            if (text != null)
            {
                UpdateText(this, Text);
            }

            indicator = GetTemplateChild("indicator") as Ellipse;
            if (indicator != null)
            {
                UpdateIndicator(this, Status);
            }

        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static void TextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as StatusIndicator;
            // A null new value reaches the TextBlock as null.
            var text = e.NewValue as string;
            UpdateText(control, text);
        }

        private static void UpdateText(StatusIndicator control, string text)
        {
            // Before OnApplyTemplate has found the part, the value lives only in the property and
            // is applied later.
            if (control != null && control.text != null)
            {
                control.text.Text = text;
            }
        }

        public IndicatorStatus Status
        {
            get { return (IndicatorStatus)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        /// <summary>
        /// Refresh the shape color.
        /// </summary>
        public static void StatusChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as StatusIndicator;
            // Checked here because UpdateIndicator dereferences indicator without a test of its
            // own.
            if (control != null && control.indicator != null)
            {
                var status = (IndicatorStatus)e.NewValue;
                UpdateIndicator(control, status);
            }
        }

        private static void UpdateIndicator(StatusIndicator control, IndicatorStatus status)
        {
            // Colours are fixed in code; Normal and Abnormal also add a radius-1 blur, and a
            // status not listed leaves the ellipse unchanged.
            switch (status)
            {
                case IndicatorStatus.Idle:
                    control.indicator.Fill = new System.Windows.Media.SolidColorBrush(
                        System.Windows.Media.Color.FromRgb(0xD2, 0xD0, 0xCE));
                    break;
                case IndicatorStatus.Normal:
                    control.indicator.Fill = new System.Windows.Media.SolidColorBrush(
                        System.Windows.Media.Color.FromRgb(0x00, 0xAD, 0x56));
                    control.indicator.Effect = new BlurEffect() { Radius = 1 };
                    break;
                case IndicatorStatus.Abnormal:
                    control.indicator.Fill = new System.Windows.Media.SolidColorBrush(
                        System.Windows.Media.Color.FromRgb(0xD1, 0x34, 0x38));
                    control.indicator.Effect = new BlurEffect() { Radius = 1 };
                    break;
                default:
                    break;
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new StatusIndicatorAutomationPeer(this);
        }
    }
}
