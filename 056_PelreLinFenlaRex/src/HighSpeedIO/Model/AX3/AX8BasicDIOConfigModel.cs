/*
 * Builds the editable lists behind the AX8 basic digital IO page: interrupt entries from the base
 * class, DI function-type selectors and DO select selectors. The constructor keeps connector 0 of
 * the digital IO device object. Both selector builders look up each setting's parameter in that
 * connector's host parameter set and fill the model's option names from an enumeration sub
 * element. Reinitialize replaces all three collections with new instances before filling them.
 * Each model's selection is picked by index from its config's Value, and the model's setter writes
 * the chosen index back to that config.
 */
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    class AX8BasicDIOConfigModel : DIOConfigModel
    {
        private ObservableCollection<DOSelectModel> _doSelectCollec;
        private ObservableCollection<DIFuncTypeModel> _diFuncTypeCollec;
        /// <summary>
        /// Connector 0 of the device object read from the digital IO config; its host parameter set
        /// supplies the enumeration options for both selector lists.
        /// </summary>
        private readonly IConnector dioConnector;

        public AX8BasicDIOConfigModel(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO) : base(highSpeedIOConfig, digitalIO)
        {
            IDeviceObject hsioDevObj = this._digitalIO.GetDeviceObjectToRead(String.Empty);
            this.dioConnector = APEnvironment.DeviceObjectHelper.GetConnector(hsioDevObj, 0);
        }

        public ObservableCollection<DOSelectModel> DOSelectCollec
        {
            get { return this._doSelectCollec; }
            private set { this.Set(ref this._doSelectCollec, value, "DOSelectCollec"); }
        }

        public ObservableCollection<DIFuncTypeModel> DIFuncTypeCollec
        {
            get { return this._diFuncTypeCollec; }
            private set { this.Set(ref this._diFuncTypeCollec, value, "DIFuncTypeCollec"); }
        }

        public override void Reinitialize()
        {
            // New instances are assigned through the property setters, so bound views get a change
            // notification and the fresh lists; the Clear calls inside the builders then act on
            // already empty collections.
            this.InterruptCollec = new ObservableCollection<InterruptModel>();
            this.DOSelectCollec = new ObservableCollection<DOSelectModel>();
            this.DIFuncTypeCollec = new ObservableCollection<DIFuncTypeModel>();
            this.InitializeInterrupt();
            this.InitializeDIFuncTypeCollec();
            this.InitializeDOSelectCollec();
        }

        private void InitializeDIFuncTypeCollec()
        {
            this.DIFuncTypeCollec.Clear();
            foreach (IDIFuncTypeConfig diFuncType in this._digitalIO.DIFuncTypeSettings)
            {
                DIFuncTypeModel dIFuncTypemodel = new DIFuncTypeModel(diFuncType);
                dIFuncTypemodel.VisibleName = this.ConvertName(diFuncType.VisibleName);
                dIFuncTypemodel.GroupName = dIFuncTypemodel.VisibleName;
                // The parameter is found by the config's parameter id. Option names come from its
                // first sub element when that is an enumeration; otherwise the model keeps an
                // empty option list and no selection.
                IParameter param = this.dioConnector.HostParameterSet.GetParameter(diFuncType.ParameterProvider.ParameterId);
                if(param.HasSubElements)
                {
                    IEnumerationDataElement sub = param.SubElements[0] as IEnumerationDataElement;
                    if(sub != null)
                    {
                        foreach (IEnumerationValue item in sub.EnumerationValues)
                        {
                            dIFuncTypemodel.DIFunctionTypeValue.Add(item.VisibleName);
                        }
                        // Picks the option at the config's stored index. Assigning it runs the
                        // model's setter, which writes IndexOf of that name back to the config's
                        // Value, normally the same index. A Value outside the option list makes
                        // the indexer throw.
                        dIFuncTypemodel.SelectedDIFunctionType = dIFuncTypemodel.DIFunctionTypeValue[diFuncType.Value];
                    }
                }
                this.DIFuncTypeCollec.Add(dIFuncTypemodel);
            }
        }

        private void InitializeDOSelectCollec()
        {
            this.DOSelectCollec.Clear();
            foreach (IDOSelectConfig dOtemp in this._digitalIO.DOSelectSettings)
            {
                DOSelectModel dOSelect = new DOSelectModel(dOtemp);
                dOSelect.VisibleName = this.ConvertOuputName(dOtemp.VisibleName);
                dOSelect.GroupName = dOSelect.VisibleName;
                IParameter param = this.dioConnector.HostParameterSet.GetParameter(dOtemp.ParameterProvider.ParameterId);
                // DO options live in the second sub element, so parameters with fewer than two sub
                // elements yield no options.
                if (param.SubElements.Count > 1)
                {
                    IEnumerationDataElement sub = param.SubElements[1] as IEnumerationDataElement;
                    if(sub != null)
                    {
                        foreach (IEnumerationValue item in sub.EnumerationValues)
                        {
                            dOSelect.DOSelectTypeValue.Add(item.VisibleName);
                        }
                        dOSelect.SelectedDOSelectType = dOSelect.DOSelectTypeValue[dOtemp.Value];
                    }
                }

                // Every entry after the first takes the first entry's selected name, so all DO
                // selects follow the first one. The setter stores that name's index within this
                // entry's own option list, or -1 if the name is not in it.
                if(this.DOSelectCollec.Count > 0)
                {
                    dOSelect.SelectedDOSelectType = this.DOSelectCollec.First().SelectedDOSelectType;
                }
                
                this.DOSelectCollec.Add(dOSelect);
            }
        }

        /// <summary>
        /// Maps input names by the text after the first dot. A name containing IX0 keeps the
        /// number, e.g. IX0.3 gives I3, and one containing IX1 adds 8, e.g. IX1.2 gives 2 + 8 =
        /// I10. Null, empty or any other name gives an empty string.
        /// </summary>
        protected override string ConvertName(string componentName)
        {
            string IN = string.Empty;
            if (string.IsNullOrEmpty(componentName))
            {
                return IN;
            }
            if (componentName.Contains("IX0"))
            {
                IN = string.Format(CultureInfo.InvariantCulture, "{0}{1}", "I", componentName.Split('.')[1]);
            }
            else if (componentName.Contains("IX1"))
            {
                IN = string.Format(CultureInfo.InvariantCulture, "{0}{1}", "I", int.Parse(componentName.Split('.')[1], CultureInfo.InvariantCulture) + 8);
            }

            return IN;
        }

        /// <summary>
        /// A name containing QX0 becomes Q plus the text after its first dot, e.g. QX0.1 gives Q1;
        /// any other name gives an empty string.
        /// </summary>
        private string ConvertOuputName(string componentName)
        {
            if (componentName.Contains("QX0"))
            {
                return string.Format("{0}{1}", "Q", componentName.Split('.')[1]);
            }

            return string.Empty;
        }
    }
}
