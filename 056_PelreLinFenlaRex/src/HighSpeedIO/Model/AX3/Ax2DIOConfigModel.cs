/*
 * Builds the filter and polarity view models for two axis-module digital IO pages and defines the
 * selector models used for DO select and DI function type settings. Both page models derive from
 * DIOConfigModelBase. They run InitializeFilter and InitializePolarity in their constructors and
 * rerun them after the base Reinitialize; each initializer clears a base collection and refills it
 * from the digital IO config settings. The AX2 model splits input polarities into a collection of
 * its own and appends one encoder entry at the end, taken from the settings or built for IX2_1.
 * The AX332 model renames entries from their channel names. Each selector model turns a chosen
 * option name into an index stored on its config.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
    using PelreLin.FenlaRex.ControlLib;
    using PelreLin.FenlaRex.ControlLib.ViewModel;
    using GalaSoft.MvvmLight.Command;
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Resources;
    using System.Windows;

    public class Ax2DIOConfigModel : DIOConfigModelBase
    {
        /// <summary>
        /// Substring looked for in each polarity's DDF name to pick out the encoder entry.
        /// </summary>
        private readonly static string ENCODER = "Encoder";
        private ObservableCollection<PolarityModel> _inputPolarityCollec;

        public ObservableCollection<PolarityModel> InputPolarityCollec
        {
            get { return _inputPolarityCollec; }
            private set { this.Set(ref this._inputPolarityCollec, value, "InputPolarityCollec"); }
        }

        public Ax2DIOConfigModel(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
            : base(highSpeedIOConfig, digitalIO)
        {
            // Created before InitializePolarity runs, because that method clears this collection.
            this.InputPolarityCollec = new ObservableCollection<PolarityModel>();
            this.InitializeFilter();
            this.InitializePolarity();
        }

        public override void Reinitialize()
        {
            // Base state is reset first, then filters and polarities are rebuilt from the current
            // settings.
            base.Reinitialize();
            this.InitializeFilter();
            this.InitializePolarity();
        }

        private void InitializePolarity()
        {
            this.PolarityCollec.Clear();
            this.InputPolarityCollec.Clear();
            // Holds the encoder entry aside so it can be appended after all other inputs; if
            // several DDF names contain Encoder, only the last one is kept.
            PolarityModel encoderPolarity = null;
            foreach (IPolarityConfig item in this._digitalIO.PolaritySettings)
            {
                if (item.VisibleNamefromDDF.Contains(ENCODER))
                {
                    encoderPolarity = new PolarityModel(item)
                    {
                        GroupName = item.VisibleNamefromDDF,
                        Name = item.VisibleNamefromDDF
                    };
                    continue;
                }

                PolarityModel newPolarity = new PolarityModel(item)
                {
                    GroupName = item.VisibleNamefromDDF,
                    Name = item.VisibleNamefromDDF
                };

                // Output channels go to the base PolarityCollec; every other channel type goes to
                // InputPolarityCollec.
                if (item.ChannelType == IOType.Output)
                {
                    this.PolarityCollec.Add(newPolarity);
                }
                else
                {
                    this.InputPolarityCollec.Add(newPolarity);
                }
            }

            if (encoderPolarity != null)
            {
                this.InputPolarityCollec.Add(encoderPolarity);
            }
            else
            {
                // make sure every axis has an encoder polariry config, because
                // DDF always gets parsed as servo axis only
                this.InputPolarityCollec.Add(this.GetEncoderZ1Polarity());
            }
        }

        /// <summary>
        /// Builds a polarity config for channel IX2_1 on the digital IO connector's input polarity
        /// parameter. It wraps that config in a model only when LoadConfigData reports success, and
        /// otherwise returns null.
        /// </summary>
        private PolarityModel GetEncoderZ1Polarity()
        {
            PolarityConfig encoderZ1PolarityConfig = new PolarityConfig(
                this._digitalIO,
                "HSIO_DigitalIOCfg",
                DigitalIoCfgBase.DIO_CONNECTOR_ID,
                DigitalIoCfg3.PARAM_ID_IO_POLARITY_INPUT,
                "IX2_1");

            if (encoderZ1PolarityConfig.LoadConfigData())
            {
                return new PolarityModel(encoderZ1PolarityConfig)
                {
                    GroupName = encoderZ1PolarityConfig.VisibleNamefromDDF,
                    Name = encoderZ1PolarityConfig.VisibleNamefromDDF
                };
            }

            return null;
        }

        private void InitializeFilter()
        {
            this.FilterCollec.Clear();
            ObservableCollection<FilterModel> list = new ObservableCollection<FilterModel>();
            foreach (IFilterConfig item in this._digitalIO.FilterSettings)
            {
                FilterModel filter = new FilterModel(item)
                {
                    Name = item.VisibleNamefromDDF
                };
                list.Add(filter);
            }

            // The sort uses the filter's VisibleName, not the DDF name assigned to Name. The key
            // reads single digits at positions 2 and 4, e.g. IX1.2 gives 1*10+2 = 12 and IX0.3
            // gives 3, so IX0 entries come before IX1 entries. Blank names get int.MaxValue and go
            // last. OrderBy is stable, so equal keys keep settings order. Shorter names or
            // non-digits at those positions make int.Parse throw.
            foreach (var item in list != null ? list.OrderBy((filter) =>
            {
                return string.IsNullOrWhiteSpace(filter.VisibleName) ? int.MaxValue : (int.Parse(filter.VisibleName.Substring(2, 1), CultureInfo.InvariantCulture) * 10) + int.Parse(filter.VisibleName.Substring(4, 1), CultureInfo.InvariantCulture);
            }) : null)
            {
                this.FilterCollec.Add(item);
            }
        }
    }

    /// <summary>
    /// Unlike the AX2 model, this model keeps all polarities in the single base PolarityCollec and
    /// shows converted names such as IN 5, OUT 1 or Encoder Z1 instead of raw DDF names.
    /// </summary>
    public class Ax332DIOConfigModel : DIOConfigModelBase
    {
        public Ax332DIOConfigModel(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
            : base(highSpeedIOConfig, digitalIO)
        {
            this.InitializeFilter();
            this.InitializePolarity();
        }

        public override void Reinitialize()
        {
            base.Reinitialize();
            this.InitializeFilter();
            this.InitializePolarity();
        }

        private void InitializePolarity()
        {
            this.PolarityCollec.Clear();
            ObservableCollection<PolarityModel> list = new ObservableCollection<PolarityModel>();
            foreach (IPolarityConfig item in this._digitalIO.PolaritySettings)
            {
                // Encoder entries keep their DDF name as group name, so they group apart from
                // renamed channels. Name is always the converted channel name, which is empty for
                // names matching neither QX0 nor IX0.
                PolarityModel polarity = new PolarityModel(item)
                {
                    GroupName = item.VisibleNamefromDDF.Contains(ENCODER) ? item.VisibleNamefromDDF : this.ConvertPolarityName(item.VisibleName),
                    Name = this.ConvertPolarityName(item.VisibleName)
                };
                list.Add(polarity);
            }
            
            // Entries are copied in settings order; polarities are not sorted.
            foreach (var item in list)
            {
                this.PolarityCollec.Add(item);
            }
        }

        private void InitializeFilter()
        {
            this.FilterCollec.Clear();
            ObservableCollection<FilterModel> list = new ObservableCollection<FilterModel>();
            foreach (IFilterConfig item in this._digitalIO.FilterSettings)
            {
                // Only FilterConfig2 entries with a blank name get their config's VisibleName
                // overwritten, here with "Pulse Encoder", which the sort below places last.
                if (string.IsNullOrWhiteSpace(item.VisibleName) && item is FilterConfig2)
                {
                    item.VisibleName = this.ConvertFilterName(item.VisibleName);
                }

                // Name goes through ConvertFilterName again, so a blank name that was not
                // rewritten above still displays as Pulse Encoder.
                FilterModel filter = new FilterModel(item)
                {
                    Name = this.ConvertFilterName(item.VisibleName)
                };
                list.Add(filter);
            }

            foreach (var item in list != null ? list.OrderBy((filter) =>
            {
                // Same sort key as the AX2 model but parsed with the current culture; "Pulse
                // Encoder" sorts last like a blank name.
                return string.IsNullOrWhiteSpace(filter.VisibleName) || filter.VisibleName == PULSE_ENCODER ? int.MaxValue : (int.Parse(filter.VisibleName.Substring(2, 1)) * 10) + int.Parse(filter.VisibleName.Substring(4, 1));
            }) : null)
            {
                this.FilterCollec.Add(item);
            }
        }

        // IX0.x  Qx0.x
        private readonly static string PULSE_ENCODER = "Pulse Encoder";
        private readonly static string QX0 = "QX0";
        private readonly static string OUT = "OUT";
        private readonly static string IN = "IN";
        private readonly static string IX0 = "IX0";
        private readonly static string ENCODER = "Encoder";
        private readonly static string Z = "Z";
        /// <summary>
        /// Pins per encoder group, used by ConvertPolarityName: remainder 0 marks the Z input and
        /// quotient 0 marks group 1.
        /// </summary>
        private readonly static int IDENTIFIER_NUM_OFFSET = 4;

        /// <summary>
        /// Blank names become Pulse Encoder. Names containing IX0 become IN plus the text after the
        /// first dot, e.g. IX0.5 gives IN 5. All others go to the base ConvertName.
        /// </summary>
        private string ConvertFilterName(string componentName)
        {
            if (string.IsNullOrWhiteSpace(componentName))
            {
                return PULSE_ENCODER;
            }

            if (componentName.Contains("IX0"))
            {
                return string.Format("{0} {1}", IN, componentName.Split('.')[1]);
            }

            return ConvertName(componentName);
        }

        /// <summary>
        /// QX0 is checked before IX0, and QX0.1 gives OUT 1. For IX0 names the number after the dot
        /// is split by IDENTIFIER_NUM_OFFSET: IX0.0 gives Encoder Z1, IX0.2 gives Encoder 1, IX0.4
        /// gives Encoder Z0 and IX0.5 gives Encoder 0, since only quotient 0 yields group 1. Other
        /// names give an empty string.
        /// </summary>
        private string ConvertPolarityName(string componentName)
        {
            if (componentName.Contains(QX0))
            {
                return string.Format("{0} {1}", OUT, componentName.Split('.')[1]);
            }

            if (componentName.Contains(IX0))
            {
                string znum = string.Empty;
                int groupNum = 0;
                int num = int.Parse(componentName.Split('.')[1]);
                if (num % IDENTIFIER_NUM_OFFSET == 0)
                {
                    znum = Z;
                }

                if (num / IDENTIFIER_NUM_OFFSET == 0)
                {
                    groupNum = 1;
                }

                return string.Format("{0} {1}{2}", ENCODER, znum, groupNum);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Wraps one DO select config: the owner fills DOSelectTypeValue with option names, and
    /// choosing a name stores that name's list position as the config's Value.
    /// </summary>
    public class DOSelectModel : EditableConfigModel
    {
        private string _selectedDOSelectType;
        private string _visibleName;
        private string _groupName;

        public IDOSelectConfig DOSelectConfig { get; }

        public DOSelectModel(IDOSelectConfig doSelectConfig)
        {
            this.DOSelectTypeValue = new ObservableCollection<string>();
            this.DOSelectConfig = doSelectConfig;
        }

        /// <summary>
        /// Getter-only, so the option list instance is fixed at construction and callers add
        /// options to it. The selected-name setter depends on the list's order.
        /// </summary>
        public ObservableCollection<string> DOSelectTypeValue { get; }

        public string SelectedDOSelectType
        {
            get
            {
                return this._selectedDOSelectType;
            }

            // The field is updated and the change notified first; then the config gets the name's
            // index, and a name not in the list stores -1.
            set
            {
                this.Set(ref this._selectedDOSelectType, value, "SelectedDOSelectType");
                this.DOSelectConfig.Value = this.DOSelectTypeValue.IndexOf(value);
            }
        }

        public string VisibleName
        {
            get { return this._visibleName; }

            set
            {
                this.Set(ref this._visibleName, value, "VisibleName");
            }
        }

        public string GroupName
        {
            get { return this._groupName; }

            set
            {
                this.Set(ref this._groupName, value, "GroupName");
            }
        }

        public string Name { get; internal set; }
    }

    /// <summary>
    /// Same pattern as DOSelectModel for a DI function type config: the selected option name is
    /// stored back as its index in DIFunctionTypeValue, or -1 when the name is absent.
    /// </summary>
    public class DIFuncTypeModel : EditableConfigModel
    {
        private string _selectedDIFunctionType;
        private string _visibleName;
        private string _groupName;

        public IDIFuncTypeConfig DIFuncTypeConfig { get; }

        public DIFuncTypeModel(IDIFuncTypeConfig diFuncTypeConfig)
        {
            this.DIFunctionTypeValue = new ObservableCollection<string>();
            this.DIFuncTypeConfig = diFuncTypeConfig;
        }

        public ObservableCollection<string> DIFunctionTypeValue { get; }

        public string SelectedDIFunctionType
        {
            get
            {
                return this._selectedDIFunctionType;
            }

            set
            {
                this.Set(ref this._selectedDIFunctionType, value, "SelectedDIFunctionType");
                this.DIFuncTypeConfig.Value = this.DIFunctionTypeValue.IndexOf(value);
            }
        }

        public string VisibleName
        {
            get { return this._visibleName; }

            set
            {
                this.Set(ref this._visibleName, value, "VisibleName");
            }
        }

        public string GroupName
        {
            get { return this._groupName; }

            set
            {
                this.Set(ref this._groupName, value, "GroupName");
            }
        }

        public string Name { get; internal set; }
    }
}
