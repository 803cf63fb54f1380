/*
 * Defines observable gateway items, each a name plus a Guid. SelectGateWayViewModel copies a given
 * sequence of these items into an observable collection and preselects the first one, so a view
 * can show the list and bind its selected item.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.ControlLib
{
    public class GateWayItem : ValidatableObservableObject
    {
        private string _name;
        private Guid _gateWayGuid;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                Set(ref _name, value);
            }
        }
        public Guid GateWayGuid
        {
            get
            {
                return _gateWayGuid;
            }
            set
            {
                Set(ref _gateWayGuid, value);
            }
        }

        /// <summary>
        /// Fields are set directly, so construction raises no change notifications.
        /// </summary>
        public GateWayItem(string name, Guid gateWayGuid)
        {
            _name = name;
            _gateWayGuid = gateWayGuid;
        }
    }

    public class SelectGateWayViewModel : ValidatableViewModelBase
    {

        public ObservableCollection<GateWayItem> GateWayItems { get; set; } = new ObservableCollection<GateWayItem>();

        private GateWayItem _selectedGateWay;

        public GateWayItem SelectedGateWay
        {
            get => _selectedGateWay;
            set
            {
                Set(ref _selectedGateWay, value);
            }
        }

        /// <summary>
        /// The input is enumerated once. An empty sequence leaves SelectedGateWay null, since
        /// FirstOrDefault returns null.
        /// </summary>
        public SelectGateWayViewModel(IEnumerable<GateWayItem> gateWays)
        {
            foreach (GateWayItem gate in gateWays)
            {
                GateWayItems.Add(gate);
            }
            SelectedGateWay = GateWayItems.FirstOrDefault();
        }
    }
}
