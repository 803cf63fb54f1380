/*
 * Wraps one physical channel for display, reading its name, id, occupancy, type and group straight
 * from the model and adding highlight and tooltip state. On construction it subscribes to
 * binding-change and mouse-over messages: a binding change clears the highlight and refreshes the
 * logical name and occupancy, while a mouse-over message highlights the channel when the hovered
 * logical channel is one of its owners. Dispose removes both subscriptions;
 * PhysicalChannelSelectionVM calls it when it rebuilds its list or is disposed.
 */
using GalaSoft.MvvmLight;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    internal class PhysicalChannelVM : ViewModelBase, IPhysicalChannleVM, IDisposable
    {
        internal IPhysicalChannel Model { get; set; }

        internal PhysicalChannelVM(IPhysicalChannel model, IEventMessenger eventMessenger)
        {
            Model = model;
            _eventMessenger = eventMessenger;
            // Subscriptions start here and last until Dispose; a null eventMessenger throws at
            // this line.
            _eventMessenger.Register<ILogicalFunction>(this, _eventMessenger.LogicalFunctionBindingChanged, OnLogicalFunctionBindingChanged);
            _eventMessenger.Register<LogicalFunctionMouseOverEventArgs>(this, _eventMessenger.LogicalFunctionMouseOverChanged, OnLogicalFunctionMouseOverChanged);
        }

        private readonly IEventMessenger _eventMessenger;
        private bool _isLogicalFunctionMouseOver = false;
        private string _tooltips;

        public string LogicalName
        {
            get
            {
                return this.Model.LogicalName;
            }
        }

        public string Name
        {
            get
            {
                return this.Model.Name;
            }
        }

        public int ChannelId
        {
            get
            {
                return this.Model.ChannelId;
            }
        }

        public bool IsOccupied
        {
            get
            {
                return this.Model.IsOccupied;
            }
        }

        public bool IsLogicalFunctionMouseOver
        {
            get
            {
                return _isLogicalFunctionMouseOver;
            }
            set
            {
                // The false argument tells the MvvmLight Set overload not to broadcast a
                // PropertyChangedMessage, so only PropertyChanged is raised.
                Set(ref _isLogicalFunctionMouseOver, value, false);
            }
        }

        public string ToolTips
        {
            get
            {
                // Rebuilt from Model.Owner on every read: only Capture and Compare owners of an
                // occupied channel contribute, one logical name per line, so owners A and B give
                // "A\r\nB" and no match gives null.
                string toltips = null;
                if (Model.IsOccupied)
                {
                    foreach (var logicalChannel in Model.Owner)
                    {
                        if (logicalChannel.Type.Equals(LogicalChannelType.Capture) || logicalChannel.Type.Equals(LogicalChannelType.Compare))
                            toltips += string.IsNullOrEmpty(toltips) ? logicalChannel.LogicalName : "\r\n" + logicalChannel.LogicalName;
                    }
                }
                // The cached field is overwritten on each read, so a value assigned through the
                // setter lasts only until the next get.
                _tooltips = toltips;
                return _tooltips;
            }
            set
            {
                Set(ref _tooltips, value, false);
            }
        }

        public bool ShowToolTips
        {
            get
            {
                // Reads ToolTips, so this is true only while an occupied channel has at least one
                // Capture or Compare owner.
                return !string.IsNullOrEmpty(ToolTips);
            }
        }

        public IOType ChannelType => Model.ChannelType;

        public int GroupId
        {
            get { return this.Model.GroupId; }
        }

        private void OnLogicalFunctionBindingChanged(ILogicalFunction obj)
        {
            // ToolTips and ShowToolTips are not raised here, so bound views see their new values
            // only when they read them again.
            IsLogicalFunctionMouseOver = false;
            RaisePropertyChanged("LogicalName");
            RaisePropertyChanged("IsOccupied");
        }

        private void OnLogicalFunctionMouseOverChanged(LogicalFunctionMouseOverEventArgs eventArgs)
        {
            // Every owner is checked; a match sets the highlight to the message's IsMouseOver
            // value, and no match leaves it unchanged.
            foreach (var logicalChannel in this.Model.Owner)
            {
                if (logicalChannel == eventArgs.LogicalChannle)
                {
                    IsLogicalFunctionMouseOver = eventArgs.IsMouseOver;
                }
            }
        }

        private bool _disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes repeat calls do nothing, so both subscriptions are removed
            // only once.
            if (_disposed)
                return;
            if (disposing)
            {
                _eventMessenger.Unregister<ILogicalFunction>(this, _eventMessenger.LogicalFunctionBindingChanged);
                _eventMessenger.Unregister<LogicalFunctionMouseOverEventArgs>(this, _eventMessenger.LogicalFunctionMouseOverChanged);
            }
            _disposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
