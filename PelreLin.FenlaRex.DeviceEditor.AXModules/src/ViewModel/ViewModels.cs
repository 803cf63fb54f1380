// Written for this build: the part's view models of the I/O configuration views (not shipped), from what the views and
// the module-specific view models (HC, PU) call: the pin layout of each channel, a filter row for pins that share a filter,
// and the pin selection dialog of a channel (which pin takes which function). Only the members their callers use.
namespace PelreLin.FenlaRex.DeviceEditor.AXModules.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using GalaSoft.MvvmLight;

    /// <summary>The view model of a module's I/O configuration: its pin model and the pin layout of its channels.</summary>
    public abstract class AbstractIOConfigVM : ViewModelBase, IDisposable
    {
        public abstract IAXModel Model { get; protected set; }

        /// <summary>The functions of the pins of each channel.</summary>
        public PinLayoutVM PinLayout { get; private set; }

        /// <summary>The model's description has no pin groups: no layout.</summary>
        protected virtual void InitializePins()
        {
            if (Model != null && Model.PinGroupCollection != null)
            {
                PinLayout = new PinLayoutVM(Model.PinGroupCollection);
            }
        }

        /// <summary>The stored settings read again from the device, and the rows built anew.</summary>
        public void Reload()
        {
            if (Model == null)
            {
                return;
            }

            Model.LoadConfiguration();
            ClearStatusData();
            InitializeConfigData();
        }

        protected virtual void InitializeConfigData()
        {
            PinLayout?.Reload(Model);
        }

        protected virtual void ClearStatusData()
        {
        }

        public void Dispose()
        {
            Cleanup();
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>A pin in the layout: its name, position in its channel and the name of its function.</summary>
    public class PinFunctionVMBase : ObservableObject
    {
        readonly IPin _pin;
        readonly IAXModel _model;

        public PinFunctionVMBase(IPin pin, int index, IAXModel model)
        {
            _pin = pin;
            _model = model;
            Index = index;
        }

        public string Name => _pin.Name;

        public int Index { get; }

        public int FunctionValue => _pin.FunctionValue;

        /// <summary>"None" for a general-purpose pin (no function), else the function's name from the object dictionary.</summary>
        public string FunctionName
        {
            get
            {
                if (_pin.FunctionValue == Constants.FUNCTION_NONE_INDEX)
                {
                    return Constants.GPI_FUNC_NAME;
                }

                return _model.DescriptionSource?.GetFunctionName(_pin.Description.IOType, _pin.FunctionValue) ?? Constants.NONE_FUNC_STR;
            }
        }
    }

    /// <summary>The filter setting of pins that share one filter object (their filter is set together).</summary>
    public class PinFilterVMBase : ObservableObject
    {
        readonly IAXModel _model;
        readonly IList<IPin> _pins;

        public PinFilterVMBase(IAXModel model, IList<IPin> pins)
        {
            _model = model;
            _pins = pins;
        }

        public IEnumerable<string> PinNames => _pins.Select(p => p.Name);

        /// <summary>The names of the filters the object dictionary offers for these pins.</summary>
        public IList<string> AvailableFilters =>
            _pins.First().Description.FilterDescription.AvailableFilters.Select(f => _model.DescriptionSource.GetFilterName(f)).ToList();

        /// <summary>The filter of the pins, by name; setting one writes it for every pin of the row.</summary>
        public string SelectedFilter
        {
            get { return _model.DescriptionSource.GetFilterName(_pins.First().FilterValue); }
            set
            {
                int filter = _model.DescriptionSource.GetFilterValue(value);
                foreach (IPin pin in _pins)
                {
                    pin.FilterValue = filter;
                    _model.UpdateFilterSDO(pin);
                }

                RaisePropertyChanged(nameof(SelectedFilter));
            }
        }
    }

    /// <summary>A function of a channel in the pin selection dialog: the pins that can take it and the one chosen.</summary>
    public class PinSelectionDataVM : ObservableObject, IPinSelectionDataVM
    {
        string _currentSelectedPin;

        public PinSelectionDataVM(int functionValue, string functionName, IList<string> availablePins, string currentSelectedPin)
        {
            FunctionValue = functionValue;
            FunctionName = functionName;
            AvailablePins = availablePins;
            _currentSelectedPin = currentSelectedPin;
        }

        public int FunctionValue { get; }

        public string FunctionName { get; }

        /// <summary>No pin (empty) first, then the pins that can take the function.</summary>
        public IList<string> AvailablePins { get; }

        public string CurrentSelectedPin
        {
            get { return _currentSelectedPin; }
            set { Set(ref _currentSelectedPin, value); }
        }
    }

    /// <summary>
    /// The pin selection dialog of a channel: each function the channel's pins offer, with the pin chosen for it (a pin
    /// takes one function at most: choosing it for one function takes it from another). Saving sets the pins' functions
    /// (the others become general-purpose pins) and writes them to the device. Pins whose function the PU axis page sets
    /// are left to that page.
    /// </summary>
    public class PinSelectionVMBase : IPinSelectionDataCollectionVM
    {
        readonly IAXModel _model;
        readonly List<IPin> _pins;

        public PinSelectionVMBase(IAXModel model, int channelIndex)
        {
            _model = model;
            _pins = model.PinCollection.Where(p => p.Description != null && p.Description.Channel == channelIndex
                && p.Description.FunctionDescription != null && !Utility.IsFunctionHandledInPUAxisPage(p)).ToList();
            var functions = _pins.SelectMany(p => p.Description.FunctionDescription.AvailableFunctions)
                .Where(f => f != Constants.FUNCTION_NONE_INDEX).Distinct().OrderBy(f => f);
            foreach (int function in functions)
            {
                var candidates = new List<string> { Constants.NONE_FUNC_STR };
                candidates.AddRange(_pins.Where(p => p.Description.FunctionDescription.AvailableFunctions.Contains(function)).Select(p => p.Name));
                IPin current = _pins.FirstOrDefault(p => p.FunctionValue == function);
                var data = new PinSelectionDataVM(function, _model.DescriptionSource?.GetFunctionName(_pins.First(p => candidates.Contains(p.Name)).Description.IOType, function),
                    candidates, current == null ? candidates[Constants.PIN_SELECTION_NONE_INDEX] : current.Name);
                data.PropertyChanged += OnPinSelectionDataChanged;
                Data.Add(data);
            }
        }

        public IList<IPinSelectionDataVM> Data { get; } = new ObservableCollection<IPinSelectionDataVM>();

        /// <summary>A pin chosen for a function is taken from any other function it was chosen for.</summary>
        public void OnPinSelectionDataChanged(object sender, PropertyChangedEventArgs e)
        {
            var changed = sender as IPinSelectionDataVM;
            if (changed == null || string.IsNullOrEmpty(changed.CurrentSelectedPin))
            {
                return;
            }

            foreach (IPinSelectionDataVM other in Data.Where(d => d != changed && d.CurrentSelectedPin == changed.CurrentSelectedPin))
            {
                other.CurrentSelectedPin = Constants.NONE_FUNC_STR;
            }
        }

        /// <summary>Each pin takes the function it was chosen for (none: a general-purpose pin); the functions are written to the device.</summary>
        public void Save()
        {
            foreach (IPin pin in _pins)
            {
                IPinSelectionDataVM chosen = Data.FirstOrDefault(d => d.CurrentSelectedPin == pin.Name);
                pin.FunctionValue = chosen == null ? Constants.FUNCTION_NONE_INDEX : chosen.FunctionValue;
            }

            _model.UpdatePinSelectionSDO();
        }
    }
}
