/*
 * Hosts a WPF auto-save configuration view, bound to a view model built for the trace's Guid,
 * inside the designer's element host, and keeps the owning form's OK button in step with it.
 * Whenever the view model reports a change, OK is enabled only if the model is valid and the
 * form's error provider, read through reflection, holds no error text. Clicking OK copies four
 * name/value/duration entries from private controls of the button's parent form into the view
 * model, then saves the configuration.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media;
using PelreLin.FenlaRex.Trace.Resources;
using PelreLin.FenlaRex.Trace.View;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PelreLin.FenlaRex.CommonUtilities;
using System.Collections;

namespace PelreLin.FenlaRex.Trace
{
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/automatically_save_traces.htm")]
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/automatically_save_traces.htm")]
    public partial class AutoSaveTraceConfigUserControl : UserControl
    {
        /// <summary>
        /// Padding is applied twice: a view 200 tall gives a host of 210 and a control of 220.
        /// </summary>
        const int HEIGHT_OFFSET = 10;
        public AutoSaveTraceConfigUserControl(Guid traceGuid, Button okBtn)
        {
            InitializeComponent();
            TraceGuid = traceGuid;
            OKBtn = okBtn;
            // The click handler later reads the button's Parent, so the button is expected to
            // already sit on the settings form.
            OKBtn.Click += OKBtnClicked;

            TraceConfigVM = new TraceAutoSaveConfigVM(TraceGuid);
            TraceAutoSaveConfigView = new TraceAutoSaveConfigView(TraceConfigVM);
       
            // WinForms and WPF use different colour types, so each ARGB channel is copied to give
            // the hosted view the same background as this control.
            TraceAutoSaveConfigView.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(this.BackColor.A, this.BackColor.R, this.BackColor.G, this.BackColor.B));
            TraceConfigVM.ValueChanged += OnValueChanged;
            customizedElementHost.Height = (int)TraceAutoSaveConfigView.Height + HEIGHT_OFFSET;
            this.Height = customizedElementHost.Height + HEIGHT_OFFSET;
            customizedElementHost.Child = TraceAutoSaveConfigView;

            // Sets OK's starting state before any ValueChanged event has fired.
            OKBtn.Enabled = TraceConfigVM.IsValid;
        }

        private Guid TraceGuid { get; }
        private Button OKBtn { get; }
        public TraceAutoSaveConfigVM TraceConfigVM { get; }
        private TraceAutoSaveConfigView TraceAutoSaveConfigView { get; }

        private void OnValueChanged(object sender, EventArgs e)
        {
            // An invalid model disables OK without looking at the form.
            if (!TraceConfigVM.IsValid)
            {
                OKBtn.Enabled = false;
                return;
            }
            try
            {
                // If the error table could be read, OK follows whether any error text exists; if
                // it could not, OK is enabled. On ArgumentNullException the button keeps its
                // previous state.
                if(TryGetErrorExist(OKBtn.Parent, out bool exist))
                {
                    OKBtn.Enabled = !exist;
                    return;
                }
                OKBtn.Enabled = true;
            }
            catch (ArgumentNullException)
            {

            }
        }

        // 判斷form內有沒有存在任何錯誤訊息
        private bool TryGetErrorExist(Control control, out bool exist)
        {
            // The return value says whether the error table was reached, and exist says whether
            // any entry in it holds error text. A missing field or an unexpected type at any step
            // returns false with exist false.
            exist = false;
            object errorProviderValue = Reflection.GetPrivateFieldValue(control, "m_errorProvider");
            if(errorProviderValue != null)
            {
                ErrorProvider ep = errorProviderValue as ErrorProvider;
                if(ep != null)
                {
                    object itemsValue = Reflection.GetPrivateFieldValue(ep, "items");
                    if (itemsValue != null)
                    {
                        Hashtable table = itemsValue as Hashtable;
                        if (table != null)
                        {
                            foreach(object item in table.Values)
                            {
                                object errorValue = Reflection.GetPrivateFieldValue(item, "error");
                                // An error made only of whitespace does not count.
                                if (errorValue != null && !string.IsNullOrWhiteSpace(errorValue.ToString()))
                                {
                                    exist = true;
                                    return true;
                                }
                            }
                            // The table was read but none of its entries holds an error, so this
                            // returns true with exist still false.
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void OKBtnClicked(object sender, EventArgs e)
        {
            if(sender is Button okBtn && okBtn.Parent != null)
            {
                Control autoSaveSettingForm = okBtn.Parent;
                // Settings are cleared first, then the four entries are added in this order. If
                // the sender is not a button with a parent, this block is skipped but SaveConfig
                // still runs.
                TraceConfigVM.ClearCDSAdvancedTraceSetting();

                AddEveryNthInfo(autoSaveSettingForm);
                AddRTSBufferSizeRecommendedInfo(autoSaveSettingForm);
                AddRTSBufferOverrideInfo(autoSaveSettingForm);
                AddTraceBufferSamplesInfo(autoSaveSettingForm);                
            }
            
            TraceConfigVM.SaveConfig();
        }

        // Buffer Size
        private void AddTraceBufferSamplesInfo(Control form)
        {
            string name = Resource.TRACE_AUTO_SAVE_EDITOR_BUFFER_SIZE;
            // Each Add method reads one input value and the duration label next to it by private
            // field name, then passes both to the view model under a resource-defined label.
            string value = (Reflection.GetPrivateFieldValue(form, "m_tbTraceBufferSamples") as TextBox).Text;
            string timeText = (Reflection.GetPrivateFieldValue(form, "m_lbBufDur") as Label).Text;
            TraceConfigVM.SetCDSAdvancedTraceSetting(name, value, timeText);
        }

        // RTS Buffer Override
        private void AddRTSBufferOverrideInfo(Control form)
        {
            string name = Resource.TRACE_AUTO_SAVE_OVERRIDE_RUNTIME_BUFFER_SIZE;
            string value = (Reflection.GetPrivateFieldValue(form, "m_tbRTSBufferOverride") as TextBox).Text;
            string timeText = (Reflection.GetPrivateFieldValue(form, "m_lbOverDur") as Label).Text;
            TraceConfigVM.SetCDSAdvancedTraceSetting(name, value, timeText);
        }

        // RTS Buffer Recommended
        private void AddRTSBufferSizeRecommendedInfo(Control form)
        {
            string name = Resource.TRACE_AUTO_SAVE_RUNTIME_BUFFER_SIZE;
            string value = (Reflection.GetPrivateFieldValue(form, "m_tbRTSBufferRecommended") as TextBox).Text;
            string timeText = (Reflection.GetPrivateFieldValue(form, "m_lbRecDur") as Label).Text;
            TraceConfigVM.SetCDSAdvancedTraceSetting(name, value, timeText);
        }

        // Cycle
        private void AddEveryNthInfo(Control form)
        {
            string name = Resource.TRACE_AUTO_SAVE_MEASURE_IN_EVERY_N_CYCLE;
            // The combo box's selected item text is used here, not a text box value.
            string value = (Reflection.GetPrivateFieldValue(form, "m_cbEveryNth") as ComboBox).SelectedItem.ToString();
            string timeText = (Reflection.GetPrivateFieldValue(form, "m_lbTimeBetweenSamples") as Label).Text;
            TraceConfigVM.SetCDSAdvancedTraceSetting(name, value, timeText);
        }

        /// <summary>
        /// Sets only width and position; the height stays as computed in the constructor.
        /// </summary>
        internal void InitUI(int width, int positionX, int positionY)
        {
            Width = width;
            Location = new Point(positionX, positionY);
        }
    }
}
