/*
 * Provides two editor-side helpers. SignalMultiSelectGroup offers one shared conversion switch for
 * several selected signals. It builds its property container on first access and shows the common
 * value when all signals agree. Any edit is pushed back into each signal's own property with the
 * same key. TransmissionSettings stores a destination byte, a mode and a cycle factor, maps the
 * mode to and from display strings, and copies itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors;
using PELTELOR.ElreVia.DeviceEditorJ1939.Util;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class SignalMultiSelectGroup
    {
        /// <summary>
        /// The caller's list is kept by reference, so changes made to it before the first property
        /// access, or before an edit, are seen then.
        /// </summary>
        private List<PELTELOR.ElreVia.DeviceEditorJ1939.ConfigSignal> SignalList;

        public SignalMultiSelectGroup(List<PELTELOR.ElreVia.DeviceEditorJ1939.ConfigSignal> Signals)
        {
            this.SignalList = Signals;
        }

        /// <summary>
        /// This key identifies the combined property, and the change handler also uses it to look
        /// up the matching entry in each signal's own property list.
        /// </summary>
        public const uint ENABLECONV_ID = 0x0009;

        private PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper.PropertyContainer _PropertyList;
        public PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper.PropertyContainer PropertyList
        {
            get
            {
                // The container is built on the first get, so the value it shows reflects the
                // signals as they are at that moment, not at construction.
                if (_PropertyList == null)
                {
                    InitializeProperties();
                }
                return _PropertyList;
            }
        }

        private void InitializeProperties()
        {
            _PropertyList = new PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper.PropertyContainer();
            _PropertyList.PropertyValueChanged += new PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper.PropertyValueChangedHandler(PropertyList_PropertyValueChanged);

            PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper.StringCustomProperty EnableConvProp;

            bool EnableConvCompare = false, EnableConvVarious = true; ;
            // The first signal's flag is the reference value; with an empty list it stays false.
            if (this.SignalList.Count > 0)
            {
                EnableConvCompare = this.SignalList[0].EnableConversion;
            }
            // The second flag stays true only while every signal matches the first. For example,
            // True, True, False clears it at the third signal and the loop stops there.
            foreach (ConfigSignal Signal in this.SignalList)
            {
                if (EnableConvCompare != Signal.EnableConversion)
                {
                    EnableConvVarious = false;
                    break;
                }
            }

            // When all signals agree, the cell shows the shared flag as True or False; when they
            // differ, it is left blank. An empty list shows False.
            EnableConvProp = new StringCustomProperty(ENABLECONV_ID, Strings.EnableConv, Strings.EnableConvDescription, Strings.ConversionCategory, (EnableConvVarious) ? EnableConvCompare.ToString() : "");
            // The drop-down offers only the two boolean strings.
            EnableConvProp.SetDropDownStyle(new string[] { bool.TrueString, bool.FalseString }, false);
            this._PropertyList.Add(EnableConvProp);
        }

        private void PropertyList_PropertyValueChanged(object sender, PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper.PropertyValueChangedEventArgs e)
        {
            PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper.CustomProperty CProperty = e.ChangedProperty;
            switch (CProperty.Key)
            {
                case ENABLECONV_ID:
                    // The new value is copied to each signal, except those whose own conversion
                    // property is read-only; those keep their current value.
                    foreach (ConfigSignal Signal in this.SignalList)
                    {
                        if (!Signal.PropertyList[ENABLECONV_ID].IsReadOnly)
                        {
                            Signal.PropertyList[ENABLECONV_ID].Value = CProperty.Value;
                        }
                    }
                    break;

                default:
                    break;
            }
        }

    }

    /// <summary>
    /// Encapsulates the settings related to the transmission mode.
    /// </summary>
    [Serializable]
    public class TransmissionSettings
    {
        public byte byDestination { get; set; }

        public string TransmissionModeString
        {
            get
            {
                // A mode outside the four listed cases yields an empty string.
                switch (this.Mode)
                {
                    case TransmissionMode.CHANGE_OF_STATE:
                        return Strings.TransmissionModeCoS;
                    case TransmissionMode.APPLICATION_TRIGGERED:
                        return Strings.TransmissionModeTriggered;
                    case TransmissionMode.CYCLIC:
                        return Strings.TransmissionModeCyclic;
                    case TransmissionMode.ON_REQUEST:
                        return Strings.TransmissionModeOnRequest;
                    default:
                        return string.Empty;
                }
            }

            set
            {
                // A string that matches none of the four display texts leaves Mode unchanged. A
                // null value throws on the Equals call.
                if (value.Equals(Strings.TransmissionModeCoS))
                {
                    this.Mode = TransmissionMode.CHANGE_OF_STATE;
                }
                else if (value.Equals(Strings.TransmissionModeCyclic))
                {
                    this.Mode = TransmissionMode.CYCLIC;
                }
                else if (value.Equals(Strings.TransmissionModeOnRequest))
                {
                    this.Mode = TransmissionMode.ON_REQUEST;
                }
                else if (value.Equals(Strings.TransmissionModeTriggered))
                {
                    this.Mode = TransmissionMode.APPLICATION_TRIGGERED;
                }
            }
        }

        public TransmissionMode Mode { get; set; }

        public uint CycleTimeFactor { get; set; }

        public TransmissionSettings DeepCopy()
        {
            // A memberwise copy gives an independent object here, because every stored member is a
            // byte, an enum or a uint.
            return (TransmissionSettings)this.MemberwiseClone();
        }
    }
}
