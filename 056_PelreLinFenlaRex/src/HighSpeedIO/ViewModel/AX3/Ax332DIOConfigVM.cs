/*
 * Backs the digital IO configuration screen for one device kind. The constructor builds the
 * device-specific configuration model and decides whether the pulse-encoder filter section is
 * shown. Each Binding method points a WPF ItemsControl at the model's polarity collection or at a
 * filtered view of its filter collection. Filter entries are split by whether their name contains
 * the input-port marker or the pulse-encoder-port marker.
 */
using System;
using System.Linq;
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using GalaSoft.MvvmLight;
using PelreLin.FenlaRex.HighSpeedIO.Model;
using System.Windows.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class Ax332DIOConfigVM : DIOConfigVMBase
    {
        private bool _isInputDataFilterVisible;

        public Ax332DIOConfigVM(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
        {
            _dioConfigModel = new Ax332DIOConfigModel(highSpeedIOConfig, digitalIO);
            // True when at least one filter entry names the pulse encoder port. An empty
            // collection gives false and hides the section.
            IsInputDataFilterVisible = _dioConfigModel.FilterCollec.Any(f => f.Name.Contains(PULSE_ENCODER_PORT));
        }

        internal void BindingPolarityPort(ItemsControl listItemsPolarityPort)
        {
            listItemsPolarityPort.ItemsSource = DIOConfigModel.PolarityCollec;
        }

        internal override void BindingPort(ItemsControl listItemsPort)
        {
            // Where returns a lazily evaluated query, not an observable collection. The control
            // therefore sees the entries that exist when it enumerates the query.
            listItemsPort.ItemsSource = DIOConfigModel.FilterCollec.Where(f => f.Name.Contains(IN_PORT));
        }

        internal override void BindingFilter(ItemsControl listItemsFilterFunc)
        {
            listItemsFilterFunc.ItemsSource = DIOConfigModel.FilterCollec.Where(f => f.Name.Contains(IN_PORT));
        }
        internal void BindingPulsePort(ItemsControl listItemsPort)
        {
            listItemsPort.ItemsSource = DIOConfigModel.FilterCollec.Where(f => f.Name.Contains(PULSE_ENCODER_PORT));
        }
        internal void BindingInputDataFilter(ItemsControl listItemsFilterFunc)
        {
            listItemsFilterFunc.ItemsSource = DIOConfigModel.FilterCollec.Where(f => f.Name.Contains(PULSE_ENCODER_PORT));
        }

        internal override void BindingINControl(ItemsControl listItemsINControl)
        {
            listItemsINControl.ItemsSource = DIOConfigModel.FilterCollec.Where(f => f.Name.Contains(IN_PORT));
        }

        public bool IsInputDataFilterVisible 
        {
            get { return _isInputDataFilterVisible; }
            set 
            { 
                _isInputDataFilterVisible = value; 
                RaisePropertyChanged(() => IsInputDataFilterVisible);
            }
        }
    }
}
